/*
 * Moves a player around a safe haven. Start takes the nav agent off the raft and limits it to the
 * haven's area mask. Each frame then runs locomotion, tile tracking, purchasing and the check for
 * returning to the raft.
 */
using UnityEngine;

public class BehaviourPlayerMoveOnSafeHaven : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.MOVE_ON_SAFE_HAVEN; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_character.ToggleNavAgent(true);
		if (GameManager._pRaft != null)
			GameManager._pRaft.RemoveAgent(_character._pNavMeshAgent);
		if (GameManager._pCurrentSafeHaven != null)
			_character.SetNavAgentAreaMask(GameManager._pCurrentSafeHaven.GetNavMeshLayerMask());
	}

	public override void OnUpdate(float deltaTime)
	{
		// Resource pickups on the haven are collected by their own triggers.
		_character.UpdateLocomotion(deltaTime);
		_character.UpdateTileUnderFoot();
		_character.UpdateTilePurchasing();
		_character.UpdateCheckForRaft();
	}

	public BehaviourPlayerMoveOnSafeHaven()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerMoveOnSafeHaven] ";
}
