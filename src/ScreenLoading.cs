using UnityEngine;
using UnityEngine.UI;

/// <summary> Manager class for the starter screen. </summary>
public class ScreenLoading : ScreenBase<ScreenLoading>
{
    #region Debugging

    /// <summary>
    /// The prefix matches the class name, so logs can be filtered by it.
    /// </summary>
    private const string DEBUG_LOG_PREFIX = "[ScreenLoading] ";

    #endregion

}
