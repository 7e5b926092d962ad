/*
 * Plays the opening walk. The player shows the cut-scene text and runs toward a random unlocked
 * tile, or toward the configured start point when no tile is returned. A coroutine plays a
 * footstep sound every 0.3 seconds until the player is within one unit of the destination. It then
 * hides the text, stops the run animation and finishes the behaviour. Abort stops the coroutine
 * and hides the text.
 */
using System.Collections;
using UnityEngine;

public class BehaviourPlayerOpeningCutScene : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.PLAYER_OPENING_CUT_SCENE; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		Player player = (Player)_character;
		Transform start = GameManager._pInstance._pOpenCutScenePlayerStart;
		player.ToggleOpeningCutSceneTextActive(true);
		// A move speed of 1 keeps the run animation playing while the path is followed.
		player._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		Tile tile = GameManager.GetRandomUnlockedTile(true, true);
		_destination = (tile != null) ? tile.transform.position : start.position;
		player.UpdatePath(_destination, player._pMoveSpeed);
		_footSteps = StartCoroutine(FootSteps());
	}

	private IEnumerator FootSteps()
	{
		// At least one step, so a run that starts at its destination still ends after the behaviour has begun.
		do
		{
			AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_FOOT_STEP, _character._pPosition);
			// Each pass waits 0.3 seconds, so a 3-second walk plays about ten steps.
			yield return new WaitForSeconds(FOOT_STEP_INTERVAL);
		}
		while ((_character._pPosition - _destination).sqrMagnitude > 1f);
		// On the raft: the texts go and the player can walk.
		((Player)_character).ToggleOpeningCutSceneTextActive(false);
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
		_character.FinishCurrentBehaviour();
	}

	public override void Abort()
	{
		StopCoroutine(_footSteps);
		((Player)_character).ToggleOpeningCutSceneTextActive(false);
	}

	public BehaviourPlayerOpeningCutScene()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerOpeningCutScene] ";

	private const float FOOT_STEP_INTERVAL = 0.3f;

	private Vector3 _destination;

	private Coroutine _footSteps;
}
