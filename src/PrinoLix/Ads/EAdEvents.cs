/// @file EAdEvents.cs
/// @brief Declare EAdEvents and some types related to callbacks.


namespace PrinoLix.Ads
{
    /// <summary>
    /// Full list of possible Ad types
    /// </summary>
    public enum EAdType
    {
        /// <summary>
        /// Zero is the default of an unset field, so NULL marks no ad type chosen.
        /// </summary>
        NULL = 0,

        /// An interstitial ad is a full-screen dialog that gets displayed within an app.
        /// These ads typically get displayed at points of transition within the apps
        /// such as between activities or during the pause between levels in a game.
        /// In fact it is common for game developers to show an ad in between levels.
        INTERSTITIAL,

        /// A banner ad is a small rectangular box that gets placed into the apps layout
        /// at the developers discretion.
        /// Banners are typically placed either at the top or bottom of the screen
        /// but can be anywhere.
        /// Banner ads are typically placed in a fixed position that does not move
        /// as the user interacts with the app, this is important,
        /// a moving advertisement is an ad that is harder to avoid
        /// and can lead to accidental clicks.
        BANNER,

        /// A video reward ad is an incentivized video ad that allows the user to initiate
        /// the download of a sponsored app by watching a full-length video of an advertiser's digital commercial.
        /// Video Reward Ads also allow the end user to receive rewards in the app.
        REWARD_VIDEO,

        /// A video ad that can be linked to offerwall. This ad is shown inside offerwall
        /// usually linked to offerwall's rewards
        OFFERWALL
    }

    /// <summary>
    /// The ad's current state.
    /// </summary>
    public enum EAdState
    {
        /// <summary>
        /// As the zero value, NOT_READY is the state of any freshly created or unset field.
        /// </summary>
        NOT_READY = 0,

        /// In the process of loading
        PREPARING,

        /// Ready to show
        READY,

        /// <summary>
        /// Used on ad implementation that has channel to choose to show ad or skip.
        /// In this case, the state would changed from "READY" to "SHOW_REQUESTED"
        /// when Show() is called, and return EAdResult.OK_COMPLETED immediately.
        /// After showing, the state changed to "SHOWING", and return to "READY"
        /// on "OnNornemexAdHidden" event.
        /// </summary>
        SHOW_REQUESTED,

        /// <summary>
        /// Set while the ad is on screen, after READY or SHOW_REQUESTED.
        /// </summary>
        SHOWING
    }

    /// <summary>
    /// The result of "Show" method.
    /// </summary>
    public enum EAdResult
    {
        /// <summary>
        /// Successes are positive and errors negative, so a result above 0 is a success and below 0
        /// a failure. NULL at 0 is neither and marks no result yet.
        /// </summary>
        NULL = 0,

        /// <summary>
        /// A blocked show still counts as an OK result, not an error.
        /// </summary>
        OK_BLOCKED = 1,
        OK_SKIPPED = 2,
        OK_COMPLETED = 3,
        OK_CLICKED = 4,

        /// An unknown error occurred
        ERROR_UNKNOWN = -1,

        /// Interstitial not available
        ERROR_NO_AD = -2,

        /// Invalid state
        ERROR_STATE = -3,

        /// Ad Manager not initialized
        ERROR_NOT_INITIALIZED = -4,

        /// Invalid placement ID input
        ERROR_PLACEMENT_ID = -5,

        /// There's no internet
        ERROR_NO_INTERNET = -6
    }

    /// <summary>
    /// Function type for callbacks
    /// </summary>
    /// <param name="result">One of the enum EAdResult</param>
    public delegate void DAdResultCallback(EAdResult result);
}
