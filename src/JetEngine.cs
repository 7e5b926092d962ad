using DG.Tweening;
using System.Linq;
using UnityEngine;

/// <summary>
/// Speeds the raft up when active gameplay starts. Flags the level complete on a later frame when
/// the raft is on the safe haven again. Does nothing until Initialise runs.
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
		GameManager.Instance.OnGameStateChanged -= new OnGameStateChangedDelegate(OnGameStateChanged);
	}



	private void Update()
    {
		if (!_initialised)
			return;

		// Update restart timer
		_restartAfterSafeHavenCooldownTimer = Mathf.Min(2f, _restartAfterSafeHavenCooldownTimer + Time.deltaTime);

		// Is game started and we are currently on safe haven?
		if (!GameManager.Instance.GameStarted || !RaftController.Instance.OnSafeHaven())
        {
			return;
		}

		// Track if we've been on safe haven at least once,
		// so that being on it at the start doesn't complete the level immediately.
		if (!_playerHasBeenOnSafeHavenAtLeastOnce)
        {
			_playerHasBeenOnSafeHavenAtLeastOnce = true;
			Debug.Log("[JetEngine] Player has been on safe haven at least once");

			// The first frame on the haven only sets the flag; completion needs a later frame
			// still or again on it.
			return;
		}

		Debug.Log("[JetEngine] Player has been on safe haven again - Level complete");

		GameScene.Instance._pLevelComplete = true;
	}

	private void OnGameStateChanged(GameManager.EGameState gameState)
	{
		switch (gameState)
        {
			case GameManager.EGameState.Instance:
				Debug.Log("[JetEngine] Instance state");
				break;
			case GameManager.EGameState.Respawn:
				_restartAfterSafeHavenCooldownTimer = 0f;
				_canRestart = true;

				Debug.Log("[JetEngine] Respawn state");
				break;
			case GameManager.EGameState.ActiveGameplay:
				// Reset on every run start, so each run needs its own first visit before
				// completion.
				_playerHasBeenOnSafeHavenAtLeastOnce = false;
				_restartAfterSafeHavenCooldownTimer = 0f;
				_canRestart = true;

				Debug.Log("[JetEngine] Active Gameplay state");

				// Multiplies instead of assigning, so entering this state again compounds it: a
				// multiplier of 1.5 twice gives 2.25 times speed.
				RaftController.Instance._pRaftMoveSpeed *= _raftSpeedMultiplier;
				break;
		}
	}

	public void Initialise()
	{
		GameManager.Instance.OnGameStateChanged += new OnGameStateChangedDelegate(OnGameStateChanged);

		// Update stays idle until this flag is set.
		_initialised = true;
	}
}
