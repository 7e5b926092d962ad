using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary> A static class for common functionalities used amongst editor tools.
/// </summary>
public static class MirevexToolsCommon
{
    private const string LOG_TAG = "[MirevexToolsCommon] ";

    /// <summary>
    /// The trailing slash makes menu items a submenu: this prefix plus "X" gives the path "Mirevex
    /// Tools/X".
    /// </summary>
    public const string TOOLS_MENU_PREFIX = "Mirevex Tools/";
}
