/*
 * Shows a lock panel over a tile until the saved home raft level reaches the tile's required
 * level, and turns purchasing on the linked resource tile off or on to match. SetLevelRequired
 * must run before Initialise, because Load compares the saved level against _levelRequired and
 * Initialise shows or hides the panel from that result. UnlockedByLevel and LockedByLevel later
 * change the state directly. ToggleLockedVisual only fades the overlay through the canvas group
 * alpha and leaves the panel active.
 */
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class TileLevelLocked : MonoBehaviour
{
	private void Awake()
	{
		// A fifth of the starting scale, so DoScalePopAnimation's rest scale of five punches
		// equals the starting scale; with a scale of 1 the pop swells to 1.2 and returns to 1.
		_punchScale = _canvasTrans.localScale * 0.2f;
	}

	public void Initialise()
	{
		Load();
		// The panel is shown exactly when the loaded state is locked.
		_elements._panel.SetActive(!_isLevelUnlocked);
	}

	public void SetLevelText(string txt)
	{
		_elements._levelText.text = txt;
	}

	public Tile GetResourceTile()
	{
		return _resourceTile;
	}

	public void UnlockedByLevel()
	{
		_isLevelUnlocked = true;
		_elements._panel.SetActive(false);
		if (_resourceTile != null)
			_resourceTile.EnablePurchasing();
	}

	public void LockedByLevel()
	{
		_isLevelUnlocked = false;
		_elements._panel.SetActive(true);
		if (_resourceTile != null)
			_resourceTile.DisablePurchasing();
	}

	public void ShowLocked()
	{
		_elements._panel.SetActive(true);
		DoScalePopAnimation();
	}

	public bool GetIsUnlocked()
	{
		return _isLevelUnlocked;
	}

	public void ToggleLockedVisual(bool isActive)
	{
		_canvasGroup.alpha = isActive ? 1f : 0f;
	}

	public bool IsLockShowing()
	{
		// Both checks are needed, since the panel can be active yet faded to zero alpha by
		// ToggleLockedVisual.
		return _elements._panel.activeInHierarchy && _canvasGroup.alpha > 0f;
	}

	public void DoScalePopAnimation()
	{
		// Swells by the punch scale, a fifth of the rest scale, and settles back.
		Vector3 restScale = _punchScale * 5f;
		// Killing a running pop and resetting the scale first keeps overlapping pops from leaving
		// the canvas swollen.
		if (_popSequence != null)
			_popSequence.Kill();
		_canvasTrans.localScale = restScale;
		_popSequence = DOTween.Sequence();
		_popSequence.Append(_canvasTrans.DOScale(restScale + _punchScale, POP_TIME * 0.5f));
		_popSequence.Append(_canvasTrans.DOScale(restScale, POP_TIME * 0.5f));
	}

	private void Load()
	{
		// Unlocked once the home raft has reached the level HomeRaft set as this tile's required level.
		_isLevelUnlocked = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, 0) >= _levelRequired;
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

	private Sequence _popSequence;

	private bool _isLevelUnlocked;

	private int _levelRequired;

	private const float POP_TIME = 0.3f;

	/// <summary> The home raft level the tile opens at, as the home raft sets it. </summary>
	public void SetLevelRequired(int levelRequired)
	{
		_levelRequired = levelRequired;
	}

	[Serializable]
	public class UIElement
	{
		public GameObject _panel;

		public TMP_Text _levelText;

		public Image _lockedImg;
	}
}
