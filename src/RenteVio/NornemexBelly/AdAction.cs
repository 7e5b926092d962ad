/*
 * Has the same members and values as GAAdAction, so a cast between them keeps the meaning.
 */
namespace RenteVio.NornemexBelly
{
    /// <summary>
    /// Ad Action
    /// </summary>
    public enum AdAction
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
