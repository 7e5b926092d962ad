using DG.Tweening;
using System.Linq;
using UnityEngine;

/// <summary>
/// Speeds the raft up when active gameplay starts. Does nothing until Initialise runs.
/// </summary>
public class JetEngine : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[JetEngine] ";

	[SerializeField]
	private float _raftSpeedMultiplier;

	private float _restartAfterSafeHavenCooldownTimer;

	private const float RESTART_AFTER_SAFE_HAVEN_COOLDOWN = 2f;

	private bool _playerHasBeenOnSafeHavenAtLeastOnce;

	private bool _canRestart;

	private bool _initialised;

	private void OnDestroy()
    {
		// Pairs with the subscription in Initialise so the manager keeps no handler on a destroyed
		// engine.
		GameManager._OnGameStateChanged -= OnGameStateChanged;
	}



	private void Update()
    {
		if (!_initialised)
			return;

		// Update restart timer
		_restartAfterSafeHavenCooldownTimer = Mathf.Min(RESTART_AFTER_SAFE_HAVEN_COOLDOWN, _restartAfterSafeHavenCooldownTimer + Time.deltaTime);

		// Is game started and we are currently on safe haven?
		if (!GameManager._pIsInitialised || GameManager._pGameState != GameManager.EGameState.SAFE_HAVEN)
        {
			return;
		}

		// Track if we've been on safe haven at least once,
		// since the run started.
		if (!_playerHasBeenOnSafeHavenAtLeastOnce)
        {
			_playerHasBeenOnSafeHavenAtLeastOnce = true;
			Debug.Log("[JetEngine] Player has been on safe haven at least once");

			// The first frame on the haven only sets the flag.
			return;
		}
	}

	private void OnGameStateChanged(GameManager.EGameState gameState)
	{
		switch (gameState)
        {
			case GameManager.EGameState.SAFE_HAVEN:
				Debug.Log("[JetEngine] Instance state");
				break;
			case GameManager.EGameState.RESUME_LEVEL:
				_restartAfterSafeHavenCooldownTimer = 0f;
				_canRestart = true;

				Debug.Log("[JetEngine] Respawn state");
				break;
			case GameManager.EGameState.MOVE_RAFT:
				// Reset on every run start, so each run needs its own first visit before
				// completion.
				_playerHasBeenOnSafeHavenAtLeastOnce = false;
				_restartAfterSafeHavenCooldownTimer = 0f;
				_canRestart = true;

				Debug.Log("[JetEngine] Active Gameplay state");

				// Assigned, not multiplied, so entering this state again keeps the same speed.
				GameManager._pRaft.ApplyJetSpeedMultiplier(_raftSpeedMultiplier);
				break;
		}
	}

	public void Initialise()
	{
		GameManager._OnGameStateChanged += OnGameStateChanged;

		// Update stays idle until this flag is set.
		_initialised = true;
	}
}
