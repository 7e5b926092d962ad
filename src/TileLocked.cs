/*
 * Draws a tile's lock overlay listing the resources still owed, or an ad panel instead, and fades
 * and pops it. Setup fills one row per owed requirement. ToggleVisual sets a target that
 * FixedUpdate moves the canvas alpha toward. DoScalePopAnimation plays a short scale pop, which
 * OnDestroy kills if it is still running.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TileLocked : MonoBehaviour
{
	private void Awake()
	{
		_punchScale = _canvasTrans.localScale * 0.2f;
		if (_ftueUnlockArrow != null)
			_ftueUnlockArrow.SetActive(false);
	}

	/// <summary>
	/// At MOVE_SPEED 5 per second, a full fade between 0 and 1 takes 0.2 seconds.
	/// </summary>
	private void FixedUpdate()
	{
		// The canvas fades in and out rather than popping.
		_canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, _isShown ? 1f : 0f, MOVE_SPEED * Time.fixedDeltaTime);
	}

	private void OnDestroy()
	{
		if (_popSequence != null)
			_popSequence.Kill();
	}

	public void Setup(Tile.ResourceRequirement[] requirements, TileSpawner tileSpawner, bool isAd = false)
	{
		// One row per requirement still owed; an ad tile shows its ad panel instead.
		_adPanel.SetActive(isAd);
		_resourcesPanel.SetActive(!isAd);
		for (int i = 0; i < _elements.Length; ++i)
		{
			// Rows past the end of requirements, null entries and amounts of zero or less are
			// hidden; with two requirements and three rows, the third row is hidden.
			bool isOwed = requirements != null && i < requirements.Length && requirements[i] != null && requirements[i]._amount > 0;
			_elements[i]._panel.SetActive(isOwed);
			if (!isOwed)
				continue;

			_elements[i]._amountText.text = $"{requirements[i]._amount}";
			_elements[i]._resourceImg.sprite = GameManager._pInstance.GetResourceIcon(requirements[i]._resourceType);
		}
	}

	public void ToggleVisual(bool isActive)
	{
		_isShown = isActive;
		// Interactability switches at once, while the alpha only catches up over the following
		// fixed updates.
		_canvasGroup.interactable = isActive;
	}

	public bool IsLockedVisualVisible()
	{
		// Turns false as soon as a fade-out starts, even while alpha is still above zero, and
		// stays false after a show until the first fixed update raises alpha.
		return _isShown && _canvasGroup.gameObject.activeInHierarchy && _canvasGroup.alpha > 0f;
	}

	public void DoScalePopAnimation()
	{
		// Swells by the punch scale, a fifth of the rest scale, and settles back.
		Vector3 restScale = _punchScale * 5f;
		// Killing the previous pop before resetting the scale keeps repeated calls from stacking.
		if (_popSequence != null)
			_popSequence.Kill();
		_canvasTrans.localScale = restScale;
		_popSequence = DOTween.Sequence();
		_popSequence.Append(_canvasTrans.DOScale(restScale + _punchScale, POP_TIME * 0.5f));
		_popSequence.Append(_canvasTrans.DOScale(restScale, POP_TIME * 0.5f));
	}

	private const string DEBUG_LOG_PREFIX = "[TileLocked] ";

	private const float MOVE_SPEED = 5f;

	private const float POP_TIME = 0.3f;

	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private Transform _canvasTrans;

	[SerializeField]
	private GameObject _resourcesPanel;

	[SerializeField]
	private GameObject _adPanel;

	[SerializeField]
	private TileLocked.ResourceElement[] _elements;

	[SerializeField]
	[Header("FTUE")]
	private GameObject _ftueUnlockArrow;

	private Vector3 _punchScale;

	private Sequence _popSequence;

	private bool _isShown;

	[Serializable]
	public class ResourceElement
	{
		public GameObject _panel;

		public TMP_Text _amountText;

		public Image _resourceImg;
	}
}
