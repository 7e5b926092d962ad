/*
 * Holds a snapshot of a camera's world position, rotation, near and far clip planes and field of
 * view, serialized so Unity can store it. A snapshot is filled from another state or from a live
 * Camera, written back onto a Camera with CopyTo, or set by Lerp to a blend of two states. Lerp
 * changes only the stored fields, so a camera shows the result only after CopyTo. The implicit
 * conversion lets a Camera be passed wherever a CameraState is expected.
 */
using UnityEngine;

namespace PrinoLix
{
    [System.Serializable]
    public class CameraState
    {
        private const string LOG_TAG = "[CameraState] ";
        [SerializeField]
        private Vector3 _position;
        public Vector3 _pPosition { get => _position; set => _position = value; }

        [SerializeField]
        private Quaternion _rotation;
        public Quaternion _pRotation { get => _rotation; set => _rotation = value; }

        [SerializeField]
        private float _nearClip;
        public float _pNearClip { get => _nearClip; set => _nearClip = value; }

        [SerializeField]
        private float _farClip;
        public float _pFarClip { get => _farClip; set => _farClip = value; }
        
        [SerializeField]
        private float _fieldOfView;
        public float _pFieldOfView { get => _fieldOfView; set => _fieldOfView = value; }

        public void CopyFrom(CameraState sourceState)
        {
            _position = sourceState._pPosition;
            _rotation = sourceState._pRotation;
            _nearClip = sourceState._pNearClip;
            _farClip = sourceState._pFarClip;
            _fieldOfView = sourceState._pFieldOfView;
        }

        public void CopyFrom(Camera sourceCamera)
        {
            var cameraTransform = sourceCamera.transform;

            _position = sourceCamera.transform.position;
            _rotation = cameraTransform.rotation;

            _nearClip = sourceCamera.nearClipPlane;
            _farClip = sourceCamera.farClipPlane;
            _fieldOfView = sourceCamera.fieldOfView;
        }

        /// <summary>
        /// Position and rotation are written in world space, matching what CopyFrom(Camera) reads,
        /// so a copy out and back in round-trips.
        /// </summary>
        public void CopyTo(Camera targetCamera)
        {
            targetCamera.transform.position = _position;
            targetCamera.transform.rotation = _rotation;
            targetCamera.nearClipPlane = _nearClip;
            targetCamera.farClipPlane = _farClip;
            targetCamera.fieldOfView = _fieldOfView;
        }

        /// <summary>
        /// Each field is blended on its own, and the Unity Lerp calls clamp t to 0..1. For example,
        /// t = 0.5 with near clips 0.1 and 0.3 gives 0.2.
        /// </summary>
        public void Lerp(CameraState startState, CameraState endState, float t)
        {
            _position = Vector3.Lerp(startState._pPosition, endState._pPosition, t);
            _rotation = Quaternion.Lerp(startState._pRotation, endState._pRotation, t);
            _nearClip = Mathf.Lerp(startState._pNearClip, endState._pNearClip, t);
            _farClip = Mathf.Lerp(startState._pFarClip, endState._pFarClip, t);
            _fieldOfView = Mathf.Lerp(startState._pFieldOfView, endState._pFieldOfView, t);
        }

        /// <summary>
        /// A new instance is made on every conversion and holds the camera's values at that moment,
        /// so later changes to the camera do not reach it.
        /// </summary>
        public static implicit operator CameraState(Camera camera)
        {
            var state = new CameraState();
            state.CopyFrom(camera);
            return state;
        }
    }
}
