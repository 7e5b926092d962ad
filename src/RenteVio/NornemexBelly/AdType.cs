namespace RenteVio.NornemexBelly
{
    /// <summary>
    /// Ad Type, as the ad events report it
    /// </summary>
    public enum AdType
    {
        Undefined = 0,
        REWARD,
        INTERSTITIAL,
        BANNER
    }
}
