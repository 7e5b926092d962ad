/*
 * Makes a character jump into the helicopter. Start records whether the character is a Helper,
 * turns off its nav agent and runs BoardRoutine on it. Helpers wait a random 0.2 to 1.5 s first.
 * Then the jump flag is set and a DOTween move carries the transform to the helicopter's jump
 * point over 0.6 s. On completion the character is parented to the helicopter visual and the
 * behaviour ends itself.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BehaviourBoardHelicopter : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourBoardHelicopter] ";

	private bool _isHelper;

	private const float JUMP_TIME = 0.6f;

	public override EBehaviour _pBehaviour
	{
		get
		{
			return EBehaviour.BOARD_HELICOPTER;
		}
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_isHelper = _character is Helper;
		_character.ToggleNavAgent(false);
		StartCoroutine(BoardRoutine());
	}

	public override void OnUpdate(float deltaTime)
	{
		Helicopter helicopter = GameManager._pInstance._pHelicopter;
		// The parent check stops the turning once the character is attached to the helicopter
		// visual.
		if (helicopter != null && _character._pTransform.parent != helicopter._pVisual)
			_character.FaceTowards(helicopter._pJumpToPoint.position, 5f);
	}

	/// <summary>
	/// Helpers go one after another; each jumps to the helicopter's door.
	/// </summary>
	private IEnumerator BoardRoutine()
	{
		if (_isHelper)
			yield return new WaitForSeconds(Random.Range(0.2f, 1.5f));
		Helicopter helicopter = GameManager._pInstance._pHelicopter;
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, true);
		// DOMove takes the jump point's position at this moment as a fixed end point.
		_character._pTransform.DOMove(helicopter._pJumpToPoint.position, JUMP_TIME).OnComplete(OnBoardComplete);
	}

	private void OnBoardComplete()
	{
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		// SetParent with no second argument keeps the world position, so the character stays where
		// it landed.
		_character._pTransform.SetParent(GameManager._pInstance._pHelicopter._pVisual);
		FinishSelf();
	}
}
