// Stand-in for UnityEngine.Assertions.Assert: a failed assertion is logged as an assertion, as the
// engine does by default.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { Debug.Assert(condition, message ?? "Value was False"); }
        public static void IsNotNull(object value, string message = null) { IsTrue(value != null && !(value is Object o && !o), message ?? "Value was Null"); }
    }
}
