using DG.Tweening;
using UnityEngine;

/// <summary>
/// The level select, reached through _pInstance while it exists.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[LevelSelect] ";

	private bool _initialised;

	public static LevelSelect _pInstance { get; private set; }

	/// <summary>
	/// The player's place in the level list, from 0 (first) to 1 (last).
	/// </summary>
	public float _pNormalizedUserIndex { get; private set; }

	private void Awake()
	{
		_pInstance = this;
	}

	private void OnDestroy()
	{
		if (_pInstance == this)
		{
			_pInstance = null;
		}
	}

	public void SetNormalizedUserIndex(float normalizedIndex)
	{
		_pNormalizedUserIndex = Mathf.Clamp01(normalizedIndex);
	}
}
