using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// The settings of one camera blend: how long it lasts, its easing, and what to call once it has
    /// run its course.
    /// </summary>
    [System.Serializable]
    public class CameraSetup
    {
        private const string LOG_TAG = "[CameraSetup] ";

        [SerializeField]
        private float _duration = 1f;
        public float _pDuration { get => _duration; set => _duration = value; }

        [SerializeField]
        private Easing.EaseType _easeType = Easing.EaseType.SINE_IN_OUT;
        public Easing.EaseType _pEaseType { get => _easeType; set => _easeType = value; }

        public System.Action _pOnComplete { get; set; }

        /// <summary>
        /// The settings that CameraBlend uses for its first target.
        /// </summary>
        public static CameraSetup _pDefault { get; } = new CameraSetup();
    }
}
