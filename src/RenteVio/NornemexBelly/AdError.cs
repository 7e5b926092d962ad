namespace RenteVio.NornemexBelly
{
    /// <summary>
    /// Ad Errors
    /// </summary>
    public enum AdError
    {
        /// <summary>
        /// Numbered implicitly from 0: Undefined is the default, and inserting members shifts later
        /// values.
        /// </summary>
        Undefined,       // Used on non handled case
        Unknown,
        Offline,
        NoFill,
        InternalError,   // Error responded, but not handled
        InvalidRequest,  // Bad data request
        UnableToPrecache // Error when failed to download asset
    }
}
