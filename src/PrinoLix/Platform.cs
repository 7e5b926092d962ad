/// @file Platform.cs
/// @brief Define Platform in static class



namespace PrinoLix
{
    /// <summary>
    /// Target platform
    /// </summary>
    public enum ETargetPlatform
    {
        /// <summary>
        /// Zero is the default of an unset field, so NULL marks no platform chosen. The numbers are
        /// explicit; keep them fixed if values are stored.
        /// </summary>
        NULL = 0,

        /// All desktop platforms: Windows, Linux, MacOS
        STANDALONE = 1,

        /// Android
        ANDROID = 2,

        /// Apple iOS
        IOS = 3,

        /// Apple Safari Web Player
        WEBPLAYER = 4,

        /// Web GL
        WEBGL = 5,

        /// Windows Store App
        WSA = 6,

        /// Apple TV
        TVOS = 7,

        /// Nintendo Switch
        SWITCH = 8
    }

    /// <summary>
    /// The types of code initialization used by all modules.
    /// </summary>
    public enum EInitializeType
    {
        /// <summary>
        /// Members are numbered implicitly from 0 in order, so inserting one renumbers every later
        /// member.
        /// </summary>
        AWAKE,

        START,

        MANUAL,

        INIT_FACADE
    };

    /// <summary>
    /// Indicates which module will use Update()
    /// </summary>
    public enum EUpdateType
    {
        UPDATE,
        FIXED_UPDATE,
        LATE_UPDATE,
        MANUAL
    };


    /// <summary>
    /// Helper class for EAModule information
    /// </summary>
    public static class TargetPlatform
    {
        /// Target platform to build
        public const ETargetPlatform CURRENT = ETargetPlatform.ANDROID;
    }
}
