// Stand-in for Cinemachine: virtual cameras keep Follow, LookAt, Priority and lens; each frame (or on
// ManualUpdate) the brain moves the following cameras with their targets and puts its camera where the
// live one is: the active virtual camera of highest priority, among equals the one whose priority was set
// (or that was enabled) most recently.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;

        public static LensSettings Default { get { return new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f }; } }
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        private static int _enables;
        internal int _enableOrder;
        private Transform _followed;
        private Vector3 _followOffset;

        public int m_Priority = 10;

        public int Priority { get { return m_Priority; } set { m_Priority = value; _enableOrder = ++_enables; } }
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        protected virtual void OnEnable() { _enableOrder = ++_enables; }

        // Keeps the offset to the follow target that it had when the target was set.
        internal void UpdateCameraState()
        {
            if (Follow != _followed)
            {
                _followed = Follow;
                if (Follow != null) _followOffset = transform.position - Follow.position;
            }
            if (Follow != null) transform.position = Follow.position + _followOffset;
            if (LookAt != null && LookAt.position != transform.position) transform.rotation = Quaternion.LookRotation(LookAt.position - transform.position);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase { return GetComponentInChildren<T>(true); }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        private void LateUpdate() { ManualUpdate(); }

        public void ManualUpdate()
        {
            foreach (CinemachineVirtualCameraBase vcam in FindObjectsOfType<CinemachineVirtualCameraBase>()) vcam.UpdateCameraState();
            CinemachineVirtualCameraBase live = FindObjectsOfType<CinemachineVirtualCameraBase>().Where(c => c.isActiveAndEnabled)
                .OrderByDescending(c => c.m_Priority).ThenByDescending(c => c._enableOrder).FirstOrDefault();
            Camera output = GetComponent<Camera>();
            if (live == null || output == null) return;
            output.transform.SetPositionAndRotation(live.transform.position, live.transform.rotation);
            if (live is CinemachineVirtualCamera v)
            {
                output.fieldOfView = v.m_Lens.FieldOfView;
                output.nearClipPlane = v.m_Lens.NearClipPlane;
                output.farClipPlane = v.m_Lens.FarClipPlane;
            }
        }
    }
}
