/*
 * Fades the attached Light's intensity in a straight line to zero over life seconds, and can then
 * destroy the game object; without a Light the component disables itself so Update never runs.
 */
using UnityEngine;

namespace EpicToonFX {
    public class ETFXLightFade : MonoBehaviour {
        [Header("Light Intensity")]

        public float life = 1.0f;
        public bool killAfterLife = false;    //kill the effect after its "life" has expired?

        private Light li;
        private float initIntensity;

        void Start() {
            if (GetComponent<Light>()) {
                li = GetComponent<Light>();
                initIntensity = li.intensity;
            } else {
                enabled = false;
            }
        }

        void Update() {
            // The step is initIntensity/life per second, e.g. intensity 2 with life 0.5 loses 4
            // per second.
            li.intensity = Mathf.MoveTowards(li.intensity, 0, (Time.deltaTime * initIntensity) / life);
            if (killAfterLife && li.intensity == 0) {
                Destroy(gameObject);
            }
        }
    }
}
