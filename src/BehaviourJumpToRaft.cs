using UnityEngine;

/// <summary>
/// JUMP_TO_RAFT: the character leaps from the safe haven back onto the raft's nearest tile.
/// </summary>
public class BehaviourJumpToRaft : BehaviourJumpToSafeHaven
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourJumpToRaft] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.JUMP_TO_RAFT; }
	}

	protected override Vector3 GetLandingPosition()
	{
		Tile tile = GameManager.GetNearestUnlockedTile(_character._pPosition);
		return (tile != null) ? tile.transform.position : _character._pPosition;
	}

	protected override void OnJump()
	{
		_character.SetSafeHaven(null);
		if (GameManager._pRaft != null)
			_character._pTransform.SetParent(GameManager._pRaft.transform);
	}
}
