using UnityEngine;
using UnityEngine.AI;

public class Coin : MonoBehaviour, PrefabPool.IPoolCallbacks
{
	private const string DEBUG_LOG_PREFIX = "[Coin] ";

	private const float ROTATE_SLOW_DOWN_RATE = 3f;

	private const float MOVE_TO_PLAYER_SPEED = 20f;

	/// <summary>
	/// Squared distance, so it can be compared without a square root. A value of 10 means a range
	/// of about 3.16 units.
	/// </summary>
	private const float PLAYER_RANGE_DIST_SQRD = 10f;

	/// <summary>
	/// Also squared: 1 means a collect radius of 1 unit.
	/// </summary>
	private const float COLLECT_DIST_SQRD = 1f;

	[SerializeField]
	private Transform _visual;

	[SerializeField]
	private float _rotateSpeed;

	[SerializeField]
	private TrailRenderer _trailRenderer;

	[SerializeField]
	private GameObject _ftueArrow;

	[SerializeField]
	private int _multiplier;

	private float _spawnTime;

	private bool _isCollectable;

	private float _currentRotSpeed;

	private bool _isCollected;

	private GameObject _positionMarker;

	/// <summary>
	/// Static, so every coin shares one count.
	/// </summary>
	public static int _currentCoinFXCount;

	private void Update()
	{
	}

	public void ToggleFtueArrow(bool isActive)
	{
	}

	private void OnAllocateFromPool()
	{
	}

	private void ToggleTrailRenderer(bool isEnabled)
	{
	}

	private void Collect()
	{
	}

	public void OnAllocatedFromPool()
	{
	}

	public void OnInstantiated(PrefabPool pool)
	{
	}

	public void OnReturnToPool()
	{
	}

	private void CoinFXFinished()
	{
	}

	public int _pMultiplier => _multiplier;
}
