/*
 * Holds the settings for one explosion request. These are the radius, force, frame budget,
 * fragment counts and flag fields that DestructionController exposes, plus request data such as
 * position, hit position, shot direction, targets, callback and an id. The field initializers
 * repeat the controller's defaults, so a new instance starts with a force of 500, a budget of 10,
 * a radius of 0.5, 100 target fragments and a pool of 500.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// Sequential layout keeps the fields in declaration order, so reordering them changes the
    /// memory layout of the class.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DestructionParams
    {
        public Vector3                        _position;
        public Vector3                        _forceVector;
        public Vector3                        _cubeRadius;
        public Vector3                        _hitPosition;
        public Vector3                        _shotDir;
        public float                          _force                  = 500.0f;
        public float                          _frameBudget            = 10.0f;
        public float                          _radius                 = 0.5f;
        public float                          _bulletSize             = 0.1f;
        /// <summary>
        /// Stays at -1 until a request is given an id.
        /// </summary>
        public int                            _id                     = -1;
        public int                            _targetFragments        = 100;
        public int                            _fragmentPoolSize       = 500;
        /// <summary>
        /// This default is the only member its enum declares, and the cutting style default below
        /// is the same.
        /// </summary>
        public DestructionController.EThreadOptions _threadOptions  = DestructionController.EThreadOptions.UseThreadedTriCut;
        public DestructionController.OnExplosion    _callback;
        /// <summary>
        /// These three start as null here, while the controller creates its own instances with new.
        /// </summary>
        public FragmentOption                 _fragmentOptions  = null;
        public FragmentDeactivation           _fragmentDeactivation = null;
        public FragmentSFX                    _fragmentSFX = null;
        public DestructionController.ECuttingStyleOption _cuttingStyle = DestructionController.ECuttingStyleOption.CutWithoutCapping;
        /// <summary>
        /// Same array type that Explode and Crack receive as their params targets.
        /// </summary>
        public GameObject[]                   _targets;
        public GameObject                     _exploderGameObject;
        public bool                           _useCubeRadius                 = false;
        public bool                           _dontUseTag                    = false;
        public bool                           _useForceVector                = false;
        public bool                           _explodeSelf                   = false;
        public bool                           _hideSelf                      = false;
        public bool                           _destroyOriginalObject         = false;
        public bool                           _splitMeshIslands              = false;
        public bool                           _use2DCollision                = false;
        public bool                           _disableRadiusScan             = false;
        public bool                           _uniformFragmentDistribution   = false;
        public bool                           _disableTriangulation          = false;
        public bool                           _crack                         = false;
        public bool                           _processing                    = false;
    }
}
