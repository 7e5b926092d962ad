using UnityEngine;

/// <summary>
/// Start logs and puts the zombie on the raft's nav mesh. Each frame it walks to the nearest
/// character on the raft and finishes once that one is in reach.
/// </summary>
public class BehaviourZombieMoveOnRaft : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_MOVE_ON_RAFT; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		if (GameManager._pRaft != null)
		{
			targetCharacter.SetNavAgentAreaMask(GameManager._pRaft.GetNavMeshLayerMask());
		}
		targetCharacter.ToggleNavAgent(true);
		targetCharacter._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
	}

	public override void OnUpdate(float deltaTime)
	{
		CharacterBase prey = FindPrey();
		if (prey == null)
		{
			return;
		}
		if ((prey._pPosition - _character._pPosition).sqrMagnitude <= ATTACK_RANGE * ATTACK_RANGE)
		{
			_character.SetEnemy(prey);
			_character.FinishCurrentBehaviour();
			return;
		}
		_character.UpdatePath(prey._pPosition, _character._pMoveSpeed);
	}

	/// <summary>
	/// The nearest live character on the raft: the player or a helper with them.
	/// </summary>
	protected virtual CharacterBase FindPrey()
	{
		CharacterBase nearest = null;
		CharacterBase player = GameManager._pPlayer;
		if (player != null && !player._pIsDead && player._pSafeHaven == null)
		{
			nearest = player;
		}
		foreach (CharacterBase helper in GameManager._pHelpersOnRaft)
		{
			if (helper == null || helper._pIsDead)
			{
				continue;
			}
			if (nearest == null || (helper._pPosition - _character._pPosition).sqrMagnitude < (nearest._pPosition - _character._pPosition).sqrMagnitude)
			{
				nearest = helper;
			}
		}
		return nearest;
	}

	public BehaviourZombieMoveOnRaft()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieMoveOnRaft] ";

	protected const float ATTACK_RANGE = 1.5f;
}
