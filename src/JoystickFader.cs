/*
 * Tweens one CanvasGroup's alpha and sets its interactivity and raycast blocking in the same call.
 */
using DG.Tweening;
using UnityEngine;

public class JoystickFader : MirevexMonoSingleton<JoystickFader>
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[JoystickFader] ";

	[SerializeField]
	private CanvasGroup _canvasGroup;

	private void Start()
	{
	}

	public void Fade(float finalAlpha, float duration, bool isInteractable = true)
	{
		_canvasGroup.DOFade(finalAlpha, duration);
		// Both flags change immediately while the alpha is still tweening over the duration.
		_canvasGroup.interactable = isInteractable;
		_canvasGroup.blocksRaycasts = isInteractable;
	}
}
