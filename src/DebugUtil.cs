using UnityEngine;

/// <summary>
/// The screen framework's error log.
/// </summary>
public static class DebugUtil
{
    private const string LOG_TAG = "[DebugUtil] ";

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
