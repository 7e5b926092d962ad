using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// Lock overlay for a tile that is gated by player level. The panel, level text and lock image are
/// wired in the Inspector through UIElement.
/// </summary>
public class TileLevelLocked : MonoBehaviour
{
	private void Awake()
	{
	}

	public void Initialise()
	{
	}

	public void SetLevelText(string txt)
	{
	}

	public Tile GetResourceTile()
	{
		return default(Tile);
	}

	public void UnlockedByLevel()
	{
	}

	public void LockedByLevel()
	{
	}

	public void ShowLocked()
	{
	}

	public bool GetIsUnlocked()
	{
		return default(bool);
	}

	public void ToggleLockedVisual(bool isActive)
	{
	}

	public bool IsLockShowing()
	{
		return default(bool);
	}

	public void DoScalePopAnimation()
	{
	}

	private void Load()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[TileLevelLocked] ";

	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private Transform _canvasTrans;

	[SerializeField]
	private TileLevelLocked.UIElement _elements;

	[SerializeField]
	private Tile _resourceTile;

	private Vector3 _punchScale;

	private bool _isLevelUnlocked;

	/// <summary>
	/// Marked Serializable so Unity shows and saves these references as one nested group on the
	/// component.
	/// </summary>
	[Serializable]
	public class UIElement
	{
		public GameObject _panel;

		public TMP_Text _levelText;

		public Image _lockedImg;
	}
}
