using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// NEVER and NONE are 0, the default of any unset field of these types.
    /// </summary>
    public enum EDeactivateOptions
    {
        NEVER = 0,
        OUTSIDE_OF_CAMERA,
        TIME_OUT
    }
    
    public enum EFadeoutOptions
    {
        NONE = 0,
        FADE_OUT_ALPHA,
        SCALE_DOWN
    }
}
