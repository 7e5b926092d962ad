// Stand-in for UnityEngine.Random: a seeded generator with the engine's ranges (int max exclusive, float max inclusive).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }

        public static float value { get { return (float)_rng.NextDouble(); } }

        /// <summary>
        /// NextDouble stays below 1, so this never returns max, and value never returns 1, while
        /// Unity's float Range and value can return their upper bound. Unity also uses a different
        /// generator, so the same InitState seed gives a different sequence here.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)_rng.NextDouble(); }

        public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
