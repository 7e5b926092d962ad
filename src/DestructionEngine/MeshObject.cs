/*
 * Holds the data for one mesh in a destruction job, such as its mesh, material, transform,
 * original object and pose, and lists the task stages a job can be in.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace DestructionEngine
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct MeshObject
    {
        public DestructionMesh        _mesh;
        public Material               _material;
        public DestructionTransform   _transform;
        public Transform              _parent;
        public Vector3                _position;
        public Quaternion             _rotation;
        public Vector3                _localScale;
        public GameObject             _original;
        public DestructionOption      _option;
        public GameObject             _skinnedOriginal;
        public GameObject             _bakeObject;
        public float                  _distanceRatio;
        public int                    _id;
    };
    
    public enum ETaskType
    {
        NONE = 0,
        PRE_PROCESS,
        PROCESS_CUTTER,
        ISOLATE_MESH_ISLANDS,
        POST_PROCESS_EXPLODE,
        POST_PROCESS_CRACK,
        /// <summary>
        /// Equals 6, the count of the members before it, so any new stage must go above it.
        /// </summary>
        NUM_TASKS,
    };
}
