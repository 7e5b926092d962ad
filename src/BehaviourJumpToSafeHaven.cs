using DG.Tweening;
using UnityEngine;

/// <summary>
/// JUMP_TO_SAFE_HAVEN: the character leaps from the raft's edge onto the docked safe haven, to the
/// point given as parameter 0 or the haven's nearest tile. The jumps to the raft and into and out
/// of a wheel build on it.
/// </summary>
public class BehaviourJumpToSafeHaven : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourJumpToSafeHaven] ";

	private const float JUMP_TIME = 0.6f;

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.JUMP_TO_SAFE_HAVEN; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		Vector3 landing = (parameters.Length > 0 && parameters[0] is Vector3) ? (Vector3)parameters[0] : GetLandingPosition();
		_character.ToggleNavAgent(false);
		OnJump();
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, true);
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_VOICE_JUMP, _character._pPosition);
		_character._pTransform.DOMove(landing, JUMP_TIME).OnComplete(OnLanded);
	}

	protected virtual Vector3 GetLandingPosition()
	{
		SafeHaven safeHaven = GameManager._pCurrentSafeHaven;
		Tile tile = (safeHaven != null) ? safeHaven.GetNearestTile(_character._pPosition) : null;
		return (tile != null) ? tile.transform.position : _character._pPosition;
	}

	/// <summary>
	/// The character now stands on the haven and rides with it.
	/// </summary>
	protected virtual void OnJump()
	{
		SafeHaven safeHaven = GameManager._pCurrentSafeHaven;
		_character.SetSafeHaven(safeHaven);
		if (safeHaven != null)
			_character._pTransform.SetParent(safeHaven.transform);
	}

	protected virtual void OnLanded()
	{
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		_character.PlayLandingDustPfx();
		_character.ToggleNavAgent(true);
		FinishSelf();
	}
}
