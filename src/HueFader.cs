/*
 * Tweens a CanvasGroup's alpha through DOTween and sets its interactivity and raycast blocking in
 * the same call.
 */
using DG.Tweening;
using UnityEngine;

public class HueFader : MonoBehaviour
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[HueFader] ";
	private const float FADE_OUT_TIME = 0.25f;

	[SerializeField]
	private CanvasGroup _canvasGroup;

	private void Start()
	{
	}

	public void FadeOut()
	{
		Fade(0f, FADE_OUT_TIME, false);
	}

	public void Fade(float finalAlpha, float duration, bool isInteractable = true)
	{
		_canvasGroup.DOFade(finalAlpha, duration);
		// Set at once, not when the tween ends, so a group fading out stops taking input straight
		// away.
		_canvasGroup.interactable = isInteractable;
		_canvasGroup.blocksRaycasts = isInteractable;
	}
}
