/*
 * Drops a wood pickup next to a tree on a timer, once Initialise has read the interval and
 * subscribed to game state changes. Entering a safe haven stops the timer. Returning to raft
 * movement restarts it after a two-second cooldown. OnDestroy removes the subscription.
 */
using UnityEngine;

public class TreeWoodSpawner : MonoBehaviour
{
	private void OnDestroy()
	{
		GameManager._OnGameStateChanged -= OnGameStateChanged;
	}

	/// <summary> Drops wood every _spawnInterval seconds, pausing at safe havens and for a moment after. </summary>
	private void Update()
	{
		if (!_initialised)
			return;

		// Clamped so the timer stops growing once the cooldown has passed.
		_restartAfterSafeHavenCooldownTimer = Mathf.Min(RESTART_AFTER_SAFE_HAVEN_COOLDOWN, _restartAfterSafeHavenCooldownTimer + Time.deltaTime);
		if (!_canRestart || _restartAfterSafeHavenCooldownTimer < RESTART_AFTER_SAFE_HAVEN_COOLDOWN)
			return;

		_respawnWoodTimer += Time.deltaTime;
		if (_respawnWoodTimer >= _spawnInterval)
		{
			// Resets even while wood is still waiting, so the next try comes a full interval
			// later.
			_respawnWoodTimer = 0f;
			SpawnWoodIfNeeded();
		}
	}

	public void Initialise()
	{
		_spawnInterval = GameManager.NTestMapping.seconds_per_tree_farm_drop;
		GameManager._OnGameStateChanged += OnGameStateChanged;
		_canRestart = GameManager._pGameState != GameManager.EGameState.SAFE_HAVEN;
		// Starting with a full cooldown lets spawning begin without the two-second wait.
		_restartAfterSafeHavenCooldownTimer = RESTART_AFTER_SAFE_HAVEN_COOLDOWN;
		_initialised = true;
	}

	private void OnGameStateChanged(GameManager.EGameState gameState)
	{
		// Only SAFE_HAVEN and MOVE_RAFT change anything; other states leave spawning as it was.
		if (gameState == GameManager.EGameState.SAFE_HAVEN)
		{
			_playerHasBeenOnSafeHavenAtLeastOnce = true;
			_canRestart = false;
		}
		else if (gameState == GameManager.EGameState.MOVE_RAFT)
		{
			_canRestart = true;
			_restartAfterSafeHavenCooldownTimer = 0f;
		}
	}

	/// <summary> A tree keeps at most one piece of wood waiting to be collected. </summary>
	private void SpawnWoodIfNeeded()
	{
		if (_spawnedWood == null)
			SpawnWood();
	}

	private void SpawnWood()
	{
		_react.Bounce();
		_leaves.SetActive(false);
		// Turning the leaves off and on again runs their disable and enable callbacks.
		_leaves.SetActive(true);
		_spawnedWood = ResourcePickup.Allocate(GlobalDefines.EResourceType.WOOD, transform);
		// Clearing the reference on collection lets the next interval spawn another piece.
		_spawnedWood._OnCollected += pickup => _spawnedWood = null;
		_spawnedWood.SpawnAtPosition(transform.position + transform.forward * 1.5f);
	}

	private const string DEBUG_LOG_PREFIX = "[TreeWoodSpawner] ";

	private const float RESTART_AFTER_SAFE_HAVEN_COOLDOWN = 2f;

	[SerializeField]
	private ReactBounce _react;

	[SerializeField]
	private GameObject _leaves;

	private float _spawnInterval;

	private float _restartAfterSafeHavenCooldownTimer;

	private bool _playerHasBeenOnSafeHavenAtLeastOnce;

	private bool _canRestart;

	private bool _initialised;

	private float _respawnWoodTimer;

	private ResourcePickup _spawnedWood;
}
