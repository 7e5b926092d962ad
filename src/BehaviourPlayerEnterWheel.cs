using UnityEngine;

/// <summary>
/// PLAYER_ENTER_WHEEL: the player hops into the raft wheel given as parameter 0; POWERING_WHEEL
/// follows.
/// </summary>
public class BehaviourPlayerEnterWheel : BehaviourJumpToSafeHaven
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerEnterWheel] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.PLAYER_ENTER_WHEEL; }
	}

	protected override Vector3 GetLandingPosition()
	{
		RaftWheel wheel = (RaftWheel)_parameters[0];
		return wheel.transform.position;
	}

	protected override void OnJump()
	{
		_character.OnEnterRaftWheel((RaftWheel)_parameters[0]);
	}

	protected override void OnLanded()
	{
		// The agent stays off while the wheel turns.
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		FinishSelf();
	}
}
