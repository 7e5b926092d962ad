/// <summary>
/// Runs one zombie attack. The target is the first parameter, or otherwise the current enemy. The
/// nav agent stops, the attacking flag is set and a coroutine turns the zombie to face the target.
/// After 0.5 seconds it deals 10 damage if the target is alive and within reach. After another 0.5
/// seconds it clears the flag and finishes. Abort stops the coroutine and clears the flag.
/// </summary>
public class BehaviourZombieAttack : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_ATTACK; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_targetCharacter = (parameters.Length > 0) ? (CharacterBase)parameters[0] : _character._pEnemy;
		_character.ToggleNavAgent(false);
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING, true);
		_coroutine = StartCoroutine(AttackRoutine());
	}

	public override void Abort()
	{
		StopCoroutine(_coroutine);
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING, false);
	}

	/// <summary>
	/// Faces the target, bites once at the swing's hit time if it is still in reach, then finishes.
	/// </summary>
	private System.Collections.IEnumerator AttackRoutine()
	{
		if (_targetCharacter != null)
		{
			_character.FaceTowards(_targetCharacter._pPosition, 100f);
		}
		yield return new UnityEngine.WaitForSeconds(HIT_TIME);
		// Compares squared distances. At 1.5 units, 2.25 is at most 4, so the bite lands; at 3
		// units, 9 exceeds 4, so it misses.
		if (_targetCharacter != null && !_targetCharacter._pIsDead && (_targetCharacter._pPosition - _character._pPosition).sqrMagnitude <= ATTACK_RANGE * ATTACK_RANGE)
		{
			_targetCharacter.TakeDamage(DAMAGE, _character);
		}
		// The recovery wait keeps the attack flag set for the rest of the swing, so a full attack
		// lasts 1 second.
		yield return new UnityEngine.WaitForSeconds(RECOVER_TIME);
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING, false);
		_coroutine = null;
		FinishSelf();
	}

	public BehaviourZombieAttack()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieAttack] ";

	private CharacterBase _targetCharacter;

	private const int DAMAGE = 10;

	private const float ATTACK_RANGE = 2f;

	private const float HIT_TIME = 0.5f;

	private const float RECOVER_TIME = 0.5f;

	private UnityEngine.Coroutine _coroutine;
}
