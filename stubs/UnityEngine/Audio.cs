// Stand-in for UnityEngine.AudioClip and AudioSource: nothing is heard; a source keeps what is set on it and plays for its clip's length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip of the given samples at the given rate, as the host's assets would hold it.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }

        /// <summary>From Play until the clip has run its length at the source's pitch; a looping clip plays until stopped.</summary>
        public bool isPlaying
        {
            get { return _playing && (loop || Time.unscaledTime < _startTime + clip.length / Mathf.Abs(pitch)); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            _playing = clip != null;
            _startTime = Time.unscaledTime + delay;
        }

        public void Stop() { _playing = false; }
    }
}
