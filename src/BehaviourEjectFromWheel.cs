/*
 * Throws a character off the raft wheel onto a random unlocked tile. Start releases it from the
 * wheel, turns off its nav agent and tweens it to the tile over 0.6 s with the jump flag set.
 * OnEjectComplete clears the flag, eases the animator back, plays landing dust, turns navigation
 * back on and ends the behaviour.
 */
using DG.Tweening;
using UnityEngine;

public class BehaviourEjectFromWheel : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourEjectFromWheel] ";

	private const float EJECT_TIME = 0.6f;

	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get
		{
			return BehaviourBase.EBehaviour.EJECT_FROM_WHEEL;
		}
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_character.OnExitRaftWheel();
		_character.ToggleNavAgent(false);
		Tile tile = GameManager.GetRandomUnlockedTile(true);
		// With no tile returned, the character jumps in place.
		Vector3 landing = (tile != null) ? tile.transform.position : _character._pPosition;
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, true);
		_character._pTransform.DOMove(landing, EJECT_TIME).OnComplete(OnEjectComplete);
	}

	private void OnEjectComplete()
	{
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		_character.ResetAnimatorLocalTransformOverTime();
		_character.PlayLandingDustPfx();
		// The agent is turned back on only after the tween ends, so navigation resumes from the
		// landing spot.
		_character.ToggleNavAgent(true);
		FinishSelf();
	}
}
