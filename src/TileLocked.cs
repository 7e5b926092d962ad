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
	}

	private void FixedUpdate()
	{
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// isAd is optional and is false unless a caller passes it.
	/// </summary>
	public void Setup(Tile.ResourceRequirement[] requirements, TileSpawner tileSpawner, bool isAd = false)
	{
	}

	public void ToggleVisual(bool isActive)
	{
	}

	public bool IsLockedVisualVisible()
	{
		return default(bool);
	}

	public void DoScalePopAnimation()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[TileLocked] ";

	private const float MOVE_SPEED = 5f;

	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private Transform _canvasTrans;

	[SerializeField]
	private GameObject _resourcesPanel;

	[SerializeField]
	private GameObject _adPanel;

	/// <summary>
	/// Each entry holds the panel, amount text and image that make up one resource row.
	/// </summary>
	[SerializeField]
	private TileLocked.ResourceElement[] _elements;

	[SerializeField]
	[Header("FTUE")]
	private GameObject _ftueUnlockArrow;

	private Vector3 _punchScale;

	/// <summary>
	/// Marked Serializable so the array of rows can be filled in the Inspector.
	/// </summary>
	[Serializable]
	public class ResourceElement
	{
		public GameObject _panel;

		public TMP_Text _amountText;

		public Image _resourceImg;
	}
}
