/*
 * Runs a repeating bat swing against the character's current enemy. Start sets the attacking
 * animator flag and launches AttackRoutine on the character, while OnUpdate keeps locomotion, the
 * tile under foot, the moving-swing flag and facing toward the enemy up to date each frame. Each
 * swing waits 0.3 s before firing the hit through AnimationEvents, then 0.4 s more before the
 * enemy is checked again. When the enemy is gone or dead, the routine clears it, resets both flags
 * and finishes the behaviour. Abort resets the same state early through CleanUp.
 */
using System.Collections;
using UnityEngine;

public class BehaviourAttack : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourAttack] ";

	private Coroutine _coroutine;

	private const float SWING_HIT_TIME = 0.3f;

	private const float SWING_END_TIME = 0.4f;

	public override EBehaviour _pBehaviour
	{
		get
		{
			return EBehaviour.ATTACK;
		}
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT, true);
		_coroutine = StartCoroutine(AttackRoutine());
	}

	public override void OnUpdate(float deltaTime)
	{
		// The player keeps walking while swinging.
		_character.UpdateLocomotion(deltaTime);
		_character.UpdateTileUnderFoot();
		// A threshold of 0.01 on the squared length means any input longer than 0.1 counts as
		// moving.
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT_MOVE, _character.GetPlayerInputVector().sqrMagnitude > 0.01f);
		if (_character._pEnemy != null)
			_character.FaceTowards(_character._pEnemy._pPosition, 10f);
	}

	public override void Abort()
	{
		CleanUp();
	}

	private void CleanUp()
	{
		StopCoroutine(_coroutine);
		// Nulling the handle means a second CleanUp passes null, which StopCoroutine skips.
		_coroutine = null;
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT, false);
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT_MOVE, false);
	}

	/// <summary>
	/// Swings while the enemy is alive: the hit frame reaches the character through its
	/// AnimationEvents, then the swing ends and the behaviour finishes.
	/// </summary>
	private IEnumerator AttackRoutine()
	{
		AnimationEvents animationEvents = _character.GetComponentInChildren<AnimationEvents>();
		// The enemy is checked once per 0.7 s cycle, so an enemy dying mid-swing still gets the
		// rest of that swing's waits.
		while (_character._pEnemy != null && !_character._pEnemy._pIsDead)
		{
			yield return new WaitForSeconds(SWING_HIT_TIME);
			if (animationEvents != null)
				animationEvents.OnAttack();
			yield return new WaitForSeconds(SWING_END_TIME);
		}
		_character.SetEnemy(null);
		CleanUp();
		_character.FinishCurrentBehaviour();
	}
}
