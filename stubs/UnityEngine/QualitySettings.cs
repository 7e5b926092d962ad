// Stand-in for UnityEngine.QualitySettings: the project's quality levels by name and the one in use
// (nothing is drawn, so a level changes nothing else).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level = 3;

        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = Mathf.Clamp(index, 0, names.Length - 1); }
    }
}
