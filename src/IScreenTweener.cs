/// <summary>
/// How a screen tweener takes part in its screen's show or exit.
/// </summary>
public enum ScreenTransitionType
{
    None,
    AutoTweenIn,
    AutoTweenOut,
    AutoTweenOutBlocking
}

/// <summary>
/// A component that animates its screen in and out. ScreenBase starts its tweens when the screen
/// shows or exits and waits while any of them is tweening.
/// </summary>
public interface IScreenTweener
{
    bool IsIdle { get; }
    bool IsShowing { get; }
    bool IsExiting { get; }
    bool IsExitBlocking { get; }
    bool IsExitNonBlocking { get; }

    void TweenIn();
    void TweenOut();
    void ResetTween();

    void Initialise() { }

    void ForceEndTweenIn() { ResetTween(); }

    void ForceEndTweenOut() { ResetTween(); }

    bool IsTweeningOrWaiting { get { return !IsIdle; } }

    ScreenTransitionType TransitionType
    {
        get
        {
            if (IsExiting)
            {
                return IsExitBlocking ? ScreenTransitionType.AutoTweenOutBlocking : ScreenTransitionType.AutoTweenOut;
            }

            return IsShowing ? ScreenTransitionType.AutoTweenIn : ScreenTransitionType.None;
        }
    }
}
