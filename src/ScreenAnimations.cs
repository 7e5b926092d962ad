/*
 * Runs a screen's show and exit transitions on a legacy Animation component by playing one named
 * clip for each direction. It also keeps a state flag that the tweener interface reports. TweenIn
 * and TweenOut set that flag and start their clip, and Update sets it back to idle once the clip
 * stops.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent (typeof(Animation))]
public class ScreenAnimations : MonoBehaviour, IScreenTweener
{
	private const string LOG_TAG = "[ScreenAnimations] ";


	[SerializeField] private string _showScreenAnimID;
	[SerializeField] private string _exitScreenAnimID;
	[SerializeField] private bool _isExitScreenAnimBlocking;

	private Animation _animation;

	private EAnimState _animState;


	private void Awake ()
	{
		_animation = this.GetComponent<Animation> ();

		Assert.IsNotNull (_animation, LOG_TAG + "animation cannot be null");
	}


	#region TWEEN INTERFACE

	bool IScreenTweener.IsIdle => _animState == EAnimState.NULL;

	bool IScreenTweener.IsShowing => _animState == EAnimState.SHOW;

	bool IScreenTweener.IsExiting => _animState == EAnimState.EXIT;

	bool IScreenTweener.IsExitBlocking => _animState == EAnimState.EXIT && _isExitScreenAnimBlocking;

	/// <summary>
	/// Reads only the serialized flag and not the current state, so it is also true while idle or
	/// showing.
	/// </summary>
	bool IScreenTweener.IsExitNonBlocking => _isExitScreenAnimBlocking == false;

	void IScreenTweener.TweenIn ()
	{
		_animState = EAnimState.SHOW;
		_animation.Play(_showScreenAnimID);
	}

    void IScreenTweener.TweenOut ()
	{
		_animState = EAnimState.EXIT;
		_animation.Play(_exitScreenAnimID);
	}

    void IScreenTweener.ResetTween () => _animState = EAnimState.NULL;

    #endregion


	/// <summary>
	/// A show or exit ends with its clip.
	/// </summary>
	private void Update ()
	{
		// Runs every frame, so the state goes back to idle on the first frame after the clip stops
		// playing.
		if (_animState != EAnimState.NULL && _animation.isPlaying == false)
		{
			((IScreenTweener) this).ResetTween ();
		}
	}


    private enum EAnimState
	{
		NULL,
		SHOW,
		EXIT
	}
}
