using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks for development: a failed assertion throws the given exception type. Logs by flag: a
/// flag's logs are off unless the flag is turned on.
/// </summary>
public static class DebugUtils
{
    private const string LOG_TAG = "[DebugUtils] ";

    public enum Flag
    {
        Helper
    }

    /// <summary> The flags whose logs are shown; none is on until turned on here. </summary>
    public static HashSet<Flag> _pEnabledFlags { get; } = new HashSet<Flag>();

    public static void Assert<TException>(bool condition, string message) where TException : Exception
    {
        if (!condition)
        {
            throw (TException)Activator.CreateInstance(typeof(TException), message);
        }
    }

    /// <summary> Logs the message when any of its flags is turned on. </summary>
    public static void Log(Flag[] flags, string message)
    {
        if (Array.Exists(flags, _pEnabledFlags.Contains))
        {
            Debug.Log(message);
        }
    }
}
