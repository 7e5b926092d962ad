/*
 * Shows a title and body of text in a popup that scrolls the body upward on its own after a pause,
 * and plays an exit animation before hiding. OnShowScreen plays the show animation, restarts the
 * pause and returns the content to the top. Update counts the pause down in unscaled time, then
 * moves the content, and any touch, left mouse button or up/down arrow restarts the pause.
 * OnBtnBack, also reached from the device back button, starts the exit, Update hides the screen
 * when that animation stops, and on exit the game is told.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenWallOfTextPopup : ScreenBase<ScreenWallOfTextPopup>
{
	private const float INITIAL_DELAY_BEFORE_SCROLL_SEC = 1.375f;
	private const float AUTO_SCROLL_SPEED = 180f;

	[SerializeField]
	private Animation _animation;

	[SerializeField]
	private string _showAnimationName;

	[SerializeField]
	private string _exitAnimationName;

	[SerializeField]
	private TextMeshProUGUI _txtTitle;

	[SerializeField]
	private TextMeshProUGUI _txtBody;

	[SerializeField]
	private ScrollRect _scrollRect;

	private bool _exiting;

	private float _delayCountdown;

	private float _pendingScrollPixels;

	protected override void OnShowScreen()
	{
		base.OnShowScreen();

		_animation.Play(_showAnimationName);
		_exiting = false;
		_delayCountdown = INITIAL_DELAY_BEFORE_SCROLL_SEC;

		_scrollRect.content.localPosition = Vector3.zero;
	}

	protected override void OnExitScreen()
	{
		base.OnExitScreen();
		
		ScreenFacade._pInstance.SendHidePopupMessageToGame();
	}

	protected override void Update()
	{
		base.Update();

		if (_exiting)
		{
			// The popup hides once its exit animation has played.
			if (_pIsShowing && _animation.isPlaying == false)
			{
				HideScreen();
			}

			return;
		}

		if (_delayCountdown > 0f)
		{
			_delayCountdown -= Time.unscaledDeltaTime;
		}
		else
		{
			// 0.00185 seconds is the length of one frame at 542 FPS.
			_pendingScrollPixels += AUTO_SCROLL_SPEED * 0.00185f;

			// Each frame adds 0.333 pixels, so after four frames the 1.332 pending pixels round to
			// 1, the content moves up one pixel and 0.332 carries over.
			if (_pendingScrollPixels >= 1f)
			{
				int pixels = Convert.ToInt32(_pendingScrollPixels);
				Vector3 pos = _scrollRect.content.localPosition;
				pos.y += pixels;
				_scrollRect.content.localPosition = pos;

				_pendingScrollPixels -= pixels;
			}
		}

		if (Input.touchCount   > 0
			|| Input.GetMouseButton(0)
			|| Input.GetKey(KeyCode.UpArrow)
			|| Input.GetKey(KeyCode.DownArrow))
		{
			_delayCountdown = INITIAL_DELAY_BEFORE_SCROLL_SEC;
		}
	}

	public void SetText(string title, string body)
	{
		_txtTitle.text = title;
		_txtBody.text = body;
	}

	protected override void OnDeviceBackButtonPressed(ref bool isHandled)
	{
		isHandled = true;

		OnBtnBack();
	}

	public void OnBtnBack()
	{
		if (_exiting)
		{
			return;
		}

		_animation.Play(_exitAnimationName);
		_exiting = true;
	}
}
