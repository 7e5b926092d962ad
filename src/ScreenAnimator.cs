using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent (typeof(Animator))]
public class ScreenAnimator : MonoBehaviour, IScreenTweener
{
	private const string LOG_TAG = "[ScreenAnimator] ";

	[SerializeField] private bool _isAutoTweenIn = true;
	[SerializeField] private bool _isAutoTweenOut = false;
	/// <summary>
	/// Decides whether an exit in progress reports as blocking.
	/// </summary>
	[SerializeField] private bool _isAutoTweenOutBlocking = true;

	private Animator _animator;

	/// <summary>
	///     This Indicates a set of flags, that helps to determine the state of the animation manually. This is necessary
	///     because the Tween Method is trigger only when Tween is fired, but the Animator has some latency, and it needs to
	///     know if the animation is in one of the Exit options
	/// </summary>
	private EAnimState _animState;

	
	private void Awake ()
	{
		_animator = this.GetComponent<Animator> ();

		Assert.IsNotNull (_animator, LOG_TAG + "animator cannot be null");
	}

    #region TWEEN INTERFACE

    bool IScreenTweener.IsIdle => _animState == EAnimState.NULL;
    bool IScreenTweener.IsShowing => _animState == EAnimState.SHOW;
    bool IScreenTweener.IsExiting => _animState == EAnimState.EXIT;
    /// <summary>
    /// True only between TweenOut and the end-of-exit callback that resets to idle.
    /// </summary>
    bool IScreenTweener.IsExitBlocking => _animState == EAnimState.EXIT && _isAutoTweenOutBlocking;
    /// <summary>
    /// Depends only on the serialized flag, not on the current state.
    /// </summary>
    bool IScreenTweener.IsExitNonBlocking => _isAutoTweenOutBlocking == false;
	
	void IScreenTweener.TweenIn () => _animState = EAnimState.SHOW;
	void IScreenTweener.TweenOut () => _animState = EAnimState.EXIT;
    void IScreenTweener.ResetTween () => _animState = EAnimState.NULL;

    #endregion
	

    #region LATE CALLBACKS

    /// <summary>
    /// Called when the animator leaves the in or out state; ending either animation returns the
    /// screen to idle and ending the out one releases any exit block.
    /// </summary>
    public void ANIM_EVENT_EndTweenIn () => ((IScreenTweener) this).ResetTween ();
    public void ANIM_EVENT_EndTweenOut () => ((IScreenTweener) this).ResetTween ();

    #endregion


    private enum EAnimState
	{
		NULL,
		SHOW,
		EXIT
	}
}
