using UnityEngine;

public class HueFader : MonoBehaviour
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[HueFader] ";

	/// <summary>
	/// The CanvasGroup's alpha applies to the whole panel and its children at once.
	/// </summary>
	[SerializeField]
	private CanvasGroup _canvasGroup;

	private void Start()
	{
	}

	public void FadeOut()
	{
	}

	public void Fade(float finalAlpha, float duration, bool isInteractable = true)
	{
	}
}
