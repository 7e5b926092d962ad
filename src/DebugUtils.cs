using System;

/// <summary>
/// Checks for development: a failed assertion throws the given exception type.
/// </summary>
public static class DebugUtils
{
    private const string LOG_TAG = "[DebugUtils] ";

    public static void Assert<TException>(bool condition, string message) where TException : Exception
    {
        if (!condition)
        {
            throw (TException)Activator.CreateInstance(typeof(TException), message);
        }
    }
}
