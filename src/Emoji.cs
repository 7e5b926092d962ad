/*
 * Shows one of several emoji effect objects, chosen by an enum value, with a pop-in scale tween.
 * All of them are hidden on Awake or when RemoveEmoji is called.
 */
using System;
using System.Collections;
using UnityEngine;
using IEnumerator = System.Collections.IEnumerator;
using DG.Tweening;

public class Emoji : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Emoji] ";

	public enum EEmoji
	{
		SAD,
		SCARED,

	}

	[Serializable]
	public class EmojiData
	{
		public EEmoji _emoji;
		public GameObject _pfx;
	}

	[SerializeField] private EmojiData[] _emojiData;

	private void Awake()
	{
		if (_emojiData != null)
			foreach (var d in _emojiData)
				if (d._pfx != null)
					d._pfx.SetActive(false);
	}

	public void ShowEmoji(EEmoji emoji)
	{
		// Takes the first entry whose enum matches, and showing one does not hide another that is
		// already active.
		EmojiData emojiData = Array.Find(_emojiData, data => data._emoji == emoji);

		transform.localScale = Vector3.one;

		if (emojiData._pfx != null) emojiData._pfx.SetActive(true);

		// Starts at double size and eases back to normal over one second, and OutBack overshoots
		// slightly before settling.
		transform.localScale = Vector3.one * 2f;
		transform.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutBack);
	}

	public void RemoveEmoji()
	{
		foreach (EmojiData emojiData in _emojiData)
		{
			if (emojiData._pfx != null) emojiData._pfx.SetActive(false);
		}
	}
}
