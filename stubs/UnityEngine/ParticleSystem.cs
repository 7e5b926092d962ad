// Stand-in for UnityEngine.ParticleSystem: shows nothing, keeps whether it plays. It plays for its duration
// (or until stopped when it loops) and starts by itself when its object becomes active (it plays on awake).
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _duration = 5f;
        private bool _loop = true;
        private bool _playing;
        private float _startTime;
        private bool _wasActive;

        public ParticleSystem()
        {
            EngineHost.FrameStarted -= PlayOnAwake;
            EngineHost.FrameStarted += PlayOnAwake;
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get { return _system._duration; } set { _system._duration = value; } }
            public bool loop { get { return _system._loop; } set { _system._loop = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return _playing && gameObject.activeInHierarchy && (_loop || Time.time - _startTime < _duration); } }

        private ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (!ps.isPlaying) ps._startTime = Time.time;
                ps._playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Family(withChildren)) ps._playing = false;
        }

        /// <summary>Removes the particles; with none drawn, there is nothing to remove.</summary>
        public void Clear(bool withChildren = true) { }

        private static void PlayOnAwake()
        {
            foreach (ParticleSystem ps in Object.FindObjectsOfType<ParticleSystem>(true))
            {
                bool active = ps.gameObject.activeInHierarchy;
                if (active && !ps._wasActive) ps.Play(false);
                ps._wasActive = active;
            }
        }
    }
}
