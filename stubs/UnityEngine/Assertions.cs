// Stand-in for UnityEngine.Assertions: a failed assertion is logged as an assertion error.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { Debug.Assert(condition); }
    }
}
