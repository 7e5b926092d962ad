using System;

/// <summary>
/// Debugging helpers.
/// </summary>
public static class DebugUtils
{
    /// <summary> Throws a TException with the message when the condition fails. </summary>
    public static void Assert<TException>(bool condition, string message) where TException : Exception
    {
        if (!condition)
            throw (TException)Activator.CreateInstance(typeof(TException), message);
    }
}
