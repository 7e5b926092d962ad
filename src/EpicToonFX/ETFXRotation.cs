/*
 * Spins the transform every frame by rotateVector, read as Euler degrees per second, around local
 * or world axes as rotateSpace picks.
 */
using UnityEngine;

namespace EpicToonFX {
    public class ETFXRotation : MonoBehaviour {
        public enum spaceEnum
        {
            Local,
            World
        }
        [Header("Rotate")]
        public Vector3 rotateVector;
        public spaceEnum rotateSpace = spaceEnum.Local;

        void Start() {
        }

        void Update() {
            if (rotateSpace == spaceEnum.Local)
            {
                // Multiplying by Time.deltaTime keeps the turn rate the same at any frame rate.
                transform.Rotate(rotateVector * Time.deltaTime, Space.Self);
            }
            else if (rotateSpace == spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }
        }
    }
}
