using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The enemy: rises on land or in the water, boards the raft, chases and bites the player and
/// helpers, and drops coins when killed. Its own collider is the attack hitbox the player's range
/// looks for.
/// </summary>
public class Zombie : CharacterBase, IAttack
{
	private const string DEBUG_LOG_PREFIX = "[Zombie] ";

	private const float COIN_DROP_RADIUS = 1f;

	public const float BLOOD_PFX_TIME = 1f;

	private bool _isDead;

	private bool _isInWater;

	public override bool _pIsDead
	{
		get { return _isDead; }
	}

	public bool _pIsInWater
	{
		get { return _isInWater; }
	}

	public bool _pIsOnRaft
	{
		get { return GameManager._pRaft != null && _transform.parent == GameManager._pRaft.transform; }
	}

	CharacterBase IAttack.Zombie
	{
		get { return this; }
	}

	protected override void Awake()
	{
		base.Awake();
		InitialiseAndAddBehaviour<BehaviourZombieSpawn>(false);
		InitialiseAndAddBehaviour<BehaviourZombieMoveOnGround>(true);
		InitialiseAndAddBehaviour<BehaviourZombieBoardRaft>(true);
		InitialiseAndAddBehaviour<BehaviourZombieMoveOnRaft>(true);
		InitialiseAndAddBehaviour<BehaviourZombieChaseHelper>(true);
		InitialiseAndAddBehaviour<BehaviourZombieAttack>(false);
		InitialiseAndAddBehaviour<BehaviourZombieRushSafeHaven>(true);
		InitialiseAndAddBehaviour<BehaviourZombieOpeningCutScene>(true);
		InitialiseAndAddBehaviour<BehaviourTakeDamage>(false);
	}

	/// <summary>
	/// Starts a zombie taken from the pool: full health, in the water or on land, in its first
	/// behaviour.
	/// </summary>
	public void Initialise(BehaviourBase.EBehaviour initialBehaviour, bool isInWater, params object[] parameters)
	{
		AbortCurrentBehaviour();
		_isDead = false;
		_isInWater = isInWater;
		_currentHealth = _maxHealth;
		SetEnemy(null);
		ResetAnimatorParams();
		TryStartBehaviour(initialBehaviour, parameters);
	}

	/// <summary>
	/// Invoked by ZOMBIE_SPAWN when the zombie is up.
	/// </summary>
	private void SpawnZombieInWater()
	{
		FinishCurrentBehaviour();
		TryStartBehaviour(BehaviourBase.EBehaviour.ZOMBIE_BOARD_RAFT);
	}

	private void SpawnZombieOnGround()
	{
		FinishCurrentBehaviour();
		TryStartBehaviour(BehaviourBase.EBehaviour.ZOMBIE_MOVE_ON_GROUND);
	}

	public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour)
	{
		if (_isDead || behaviour == BehaviourBase.EBehaviour.ZOMBIE_SPAWN)
			return;

		// A chase that reaches its target bites it; anything else goes back to the chase.
		if (behaviour != BehaviourBase.EBehaviour.ZOMBIE_ATTACK && _enemy != null && !_enemy._pIsDead)
		{
			TryStartBehaviour(BehaviourBase.EBehaviour.ZOMBIE_ATTACK, new object[] { _enemy });
			return;
		}

		SetEnemy(null);
		TryStartBehaviour(_pIsOnRaft ? BehaviourBase.EBehaviour.ZOMBIE_MOVE_ON_RAFT : BehaviourBase.EBehaviour.ZOMBIE_MOVE_ON_GROUND);
	}

	public override void TakeDamage(int damage, CharacterBase attacker)
	{
		if (_isDead)
			return;

		base.TakeDamage(damage, attacker);
		ObjectPool.ReturnZombieBloodToPool(ObjectPool.AllocateZombieBloodFromPool(_pPosition + Vector3.up), BLOOD_PFX_TIME);

		if (_currentHealth <= 0)
		{
			Kill();
			return;
		}

		AbortCurrentBehaviour();
		TryStartBehaviour(BehaviourBase.EBehaviour.TAKE_DAMAGE);
	}

	public override void Kill()
	{
		if (_isDead)
			return;

		_isDead = true;
		AbortCurrentBehaviour();
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_ZOMBIE_DEATH, _pPosition);

		for (int i = 0; i < GameManager.NTestMapping.coin_drop_count_on_zombie_death; ++i)
		{
			Vector3 offset = new Vector3(Random.Range(-COIN_DROP_RADIUS, COIN_DROP_RADIUS), 0f, Random.Range(-COIN_DROP_RADIUS, COIN_DROP_RADIUS));
			ObjectPool.AllocateCoinFromPool(_pPosition + offset);
		}

		if (_pIsOnRaft)
			GameManager._pRaft.OnZombieDeath(this);

		GameManager.OnZombieKilled();
		ObjectPool.ReturnZombieToPool(gameObject);
	}
}
