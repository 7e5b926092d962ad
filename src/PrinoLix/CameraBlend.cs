using UnityEngine;

namespace PrinoLix
{
    public partial class CameraBlend
    {
        const string LOG_TAG = "[CameraBlend] ";

        private Camera _blendCamera;

        private float _duration;
        private Easing.EaseType _easeType;
        private System.Action _onComplete;

        private CameraState _startState;
        private CameraState _targetState;
        private CameraState _blendState;
        private float _clock;

        public void Update(Camera target, float dt)
        {
            // Construct a blend state if there is a new target
            if (_targetState == null)
            {
                // The implicit conversion snapshots the camera into a new CameraState. Later
                // changes to that camera are not reflected in the target.
                _targetState = target;
                _targetCamera = target;
                // A caller's own Setup made before the first target is kept.
                if (_blendState == null)
                    Setup(CameraSetup._pDefault);
            }

            // If the camera has changed, force complete the last blend and setup a new blend
            if (target != _targetCamera)
            {
                // Advances the current blend one step before restarting from the new camera.
                Update(dt);
                // The new blend starts from where the blend camera is now.
                _startState.CopyFrom(_blendCamera);
                _targetState = target;
                _targetCamera = target;
                _clock = 0f;
            }

            // Update the blend
            Update(dt);
        }

        public void Update(float dt)
        {
            // Move clock
            _clock += dt;

            // Blend camera params
            if (_duration > 0f)
            {
                // Blend
                _targetState.CopyTo(_blendCamera);
                // The blend fraction grows with the clock: with a duration of 2 and a clock of
                // 0.5, 0.25 goes to the easing. After the duration has passed, the fraction
                // exceeds 1.
                _blendState.Lerp(_startState, _targetState, Easing.Ease(_easeType, _clock / _duration));
               
                // Overwrites the target values copied onto the camera just above.
                _blendState.CopyTo(_blendCamera);
            }

            // Fires once, on the first call that finds the clock at the duration. With a zero
            // duration it fires on the first call.
            if (_clock >= _duration)
            {
                System.Action onComplete = _onComplete;
                _onComplete = null;
                onComplete?.Invoke();
            }
        }
    }
}
