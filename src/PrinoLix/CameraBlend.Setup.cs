using UnityEngine;

namespace PrinoLix
{
    public partial class CameraBlend
    {
        private Camera _targetCamera;

        /// <summary>
        /// blendCamera is the camera that the blend moves; the targets only lend their settings.
        /// </summary>
        public CameraBlend(Camera blendCamera)
        {
            _blendCamera = blendCamera;
        }

        /// <summary>
        /// Starts a blend from the blend camera's current settings to the target state.
        /// </summary>
        public void Setup(CameraSetup setup)
        {
            _duration = setup._pDuration;
            _easeType = setup._pEaseType;
            _onComplete = setup._pOnComplete;
            _startState = _blendCamera;
            _blendState = new CameraState();
            _clock = 0f;
        }
    }
}
