/*
 * Ad actions with explicit values, where Undefined is zero, the default.
 */
namespace GameAnalyticsSDK
{
    public enum GAAdAction
    {
        Undefined = 0,
        Clicked = 1,
        Show = 2,
        FailedShow = 3,
        RewardReceived = 4,
        Request = 5,
        Loaded = 6
    }
}
