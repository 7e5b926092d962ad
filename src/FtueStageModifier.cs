using UnityEngine;

/// <summary> A class to manipulate Ftue stage values while Ftue is in progress such as changing target position of arrows. </summary>
public class FtueStageModifier : MonoBehaviour
{
    #region Debugging

    private const string DEBUG_LOG_PREFIX = "[FtueStageModifier] ";

    #endregion

    // --------------------------------------------------------------------------- //
    // Public Enums
    // --------------------------------------------------------------------------- //

    public enum EFtueStageType
    {
        /// <summary>
        /// NONE is value 0, so an unset or default-initialised field reads as no stage rather than
        /// a real one.
        /// </summary>
        NONE,
        SAFEHAVEN,
        RESOURCE,
        TILES,
        WHEEL
    }
}
