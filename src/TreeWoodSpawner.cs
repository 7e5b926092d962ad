using UnityEngine;

public class TreeWoodSpawner : MonoBehaviour
{
	private void OnDestroy()
	{
	}

	private void Update()
	{
	}

	public void Initialise()
	{
	}

	private void OnGameStateChanged(GameManager.EGameState gameState)
	{
	}

	private void SpawnWoodIfNeeded()
	{
	}

	private void SpawnWood()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[TreeWoodSpawner] ";

	/// <summary>
	/// This is a constant, so the cooldown is the same for every spawner and cannot be tuned per
	/// instance in the Inspector.
	/// </summary>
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
}
