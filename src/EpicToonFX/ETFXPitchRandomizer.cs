/*
 * Scales the AudioSource's existing pitch once at start by a random factor; randomPercent 10 gives
 * a factor from 0.9 to 1.1.
 */
using UnityEngine;

namespace EpicToonFX {
    public class ETFXPitchRandomizer : MonoBehaviour {
        public float randomPercent = 10;//randomize pitch by this percent (maximum)

        void Start() {
            gameObject.GetComponent<AudioSource>().pitch *= 1 + Random.Range(-randomPercent / 100, randomPercent / 100);
        }
    }
}
