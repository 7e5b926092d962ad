using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// NEVER and NONE are 0, the default of any unset field of these types.
    /// </summary>
    public enum EDeactivateOptions
    {
        NEVER = 0,
        OUTSIDE_OF_CAMERA,
        TIME_OUT
    }
    
    public enum EFadeoutOptions
    {
        NONE = 0,
        FADE_OUT_ALPHA,
        SCALE_DOWN
    }

    /// <summary>
    /// Explodes meshes into pooled fragments: the objects it is given, or else the explodable ones within
    /// its radius (tagged "Explodable", or holding a DestructionOption when tags are not used).
    /// Explosions wait in a queue and run one at a time over frames.
    /// </summary>
    public class DestructionController : Singleton<DestructionController>
    {
        public enum EThreadOptions
        {
            UseThreadedTriCut
        }

        public enum ECuttingStyleOption
        {
            CutWithoutCapping
        }

        /// <summary>
        /// Called when an explosion is done, with the milliseconds it took
        /// </summary>
        public delegate void OnExplosion(long ellapsedMS);

        public float _radius = 0.5f;
        public bool _useCubeRadius;
        public Vector3 _cubeRadius;
        public float _force = 500.0f;
        public bool _useForceVector;
        public Vector3 _forceVector;
        public float _frameBudget = 10.0f;
        public int _targetFragments = 100;
        public int _fragmentPoolSize = 500;
        public bool _dontUseTag;
        public bool _explodeSelf;
        public bool _hideSelf;
        public bool _destroyOriginalObject;
        public bool _splitMeshIslands;
        public bool _use2DCollision;
        public bool _disableRadiusScan;
        public bool _uniformFragmentDistribution;
        public FragmentOption _fragmentOptions = new FragmentOption();
        public FragmentDeactivation _fragmentDeactivation = new FragmentDeactivation();
        public FragmentSFX _fragmentSFX = new FragmentSFX();

        private Core _core;
        private DestructionQueue _queue;

        public override void Awake()
        {
            base.Awake();
            _core = new Core(gameObject);
            _queue = new DestructionQueue(_core);
        }

        private void Update()
        {
            _core.Update();
        }

        /// <summary>
        /// Explodes the targets, or with none the explodable objects in range
        /// </summary>
        public void Explode(OnExplosion callback, params GameObject[] targets)
        {
            _queue.Enqueue(this, callback, false, targets);
        }

        /// <summary>
        /// As Explode, but the fragments stay still where they were on their object
        /// </summary>
        public void Crack(OnExplosion callback, params GameObject[] targets)
        {
            _queue.Enqueue(this, callback, true, targets);
        }
    }
}
