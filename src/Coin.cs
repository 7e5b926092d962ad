/*
 * A pooled coin that spins, flies to a nearby player and pays out on reaching them. On allocation
 * it resets its state and starts spinning at three times its resting speed, which eases down each
 * frame. For COLLECTABLE_DELAY after spawning it ignores the player. After that, within about 3.16
 * units (a squared distance of 10) it homes in, and within 1 unit it is collected. Collecting adds
 * _multiplier coins, hides the visual and returns it to the pool after COIN_FX_TIME. The static
 * counter tracks coins still in that effect.
 */
using UnityEngine;
using UnityEngine.AI;

public class Coin : MonoBehaviour, PrefabPool.IPoolCallbacks
{
	private const string DEBUG_LOG_PREFIX = "[Coin] ";

	private const float ROTATE_SLOW_DOWN_RATE = 3f;

	private const float MOVE_TO_PLAYER_SPEED = 20f;

	private const float PLAYER_RANGE_DIST_SQRD = 10f;

	private const float COLLECT_DIST_SQRD = 1f;

	private const float COLLECTABLE_DELAY = 0.5f;

	private const float COIN_FX_TIME = 1f;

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

	public static int _currentCoinFXCount;

	private void Update()
	{
		_visual.Rotate(0f, _currentRotSpeed * Time.deltaTime, 0f);
		_currentRotSpeed = Mathf.Lerp(_currentRotSpeed, _rotateSpeed, ROTATE_SLOW_DOWN_RATE * Time.deltaTime);
		// Once the delay has passed, this stays true until the next allocation.
		_isCollectable = _isCollectable || Time.time - _spawnTime >= COLLECTABLE_DELAY;
		if (_isCollected || !_isCollectable || !GameManager._pPlayer)
			return;

		// Drawn to a player in range, and collected on reaching them.
		Vector3 toPlayer = GameManager._pPlayer.transform.position - transform.position;
		// Squared distances avoid a square root. A player 2 units away is at a squared distance of
		// 4, so the coin flies toward them but is not collected.
		if (toPlayer.sqrMagnitude <= COLLECT_DIST_SQRD)
			Collect();
		else if (toPlayer.sqrMagnitude <= PLAYER_RANGE_DIST_SQRD)
		{
			ToggleTrailRenderer(true);
			transform.position = Vector3.MoveTowards(transform.position, GameManager._pPlayer.transform.position, MOVE_TO_PLAYER_SPEED * Time.deltaTime);
		}
	}

	public void ToggleFtueArrow(bool isActive)
	{
		_ftueArrow.SetActive(isActive);
	}

	private void OnAllocateFromPool()
	{
		_spawnTime = Time.time;
		_isCollected = false;
		_isCollectable = false;
		_currentRotSpeed = _rotateSpeed * ROTATE_SLOW_DOWN_RATE;
		_visual.gameObject.SetActive(true);
		ToggleTrailRenderer(false);
	}

	private void ToggleTrailRenderer(bool isEnabled)
	{
		if (_trailRenderer == null || _trailRenderer.enabled == isEnabled)
			return;

		_trailRenderer.enabled = isEnabled;
		// Clearing drops old trail points, so a re-enabled trail does not streak from the coin's
		// previous spot.
		_trailRenderer.Clear();
	}

	private void Collect()
	{
		// The coin hides and goes back to its pool once its coin has flown to the HUD.
		_isCollected = true;
		// This is matched by the decrement in CoinFXFinished.
		++_currentCoinFXCount;
		CurrencyManager.AddCoin(transform.position, _multiplier);
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_COIN_GAIN, transform.position);
		_visual.gameObject.SetActive(false);
		Invoke(nameof(CoinFXFinished), COIN_FX_TIME);
	}

	/// <summary>
	/// The pool calls this on each reuse, which resets spin, collect state and the trail.
	/// </summary>
	public void OnAllocatedFromPool()
	{
		OnAllocateFromPool();
	}

	public void OnInstantiated(PrefabPool pool)
	{
	}

	public void OnReturnToPool()
	{
		// Cancels a pending CoinFXFinished call for this coin.
		CancelInvoke();
		ToggleTrailRenderer(false);
		ToggleFtueArrow(false);
	}

	private void CoinFXFinished()
	{
		--_currentCoinFXCount;
		ObjectPool.ReturnCoinToPool(gameObject);
	}

	public int _pMultiplier => _multiplier;
}
