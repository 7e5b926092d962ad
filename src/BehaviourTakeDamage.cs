/// <summary>
/// Plays a hit reaction. Start reads an optional death-effect flag, disables the nav agent,
/// triggers the damage animation and effect, and starts a coroutine. After 0.5 seconds the
/// coroutine re-enables the agent. At zero or lower health it kills the character, spawning pooled
/// blood first if the flag was set; otherwise it finishes. Abort stops the coroutine and re-enables
/// the agent.
/// </summary>
public class BehaviourTakeDamage : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.TAKE_DAMAGE; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		// With no parameter, the flag is false and no blood is spawned.
		_deathFX = parameters.Length > 0 && (bool)parameters[0];
		_character.ToggleNavAgent(false);
		_character._pAnimator.SetTrigger(GlobalDefines.ANIM_TAKE_DAMAGE);
		_character.PlayTakeDamagePfx();
		_coroutine = StartCoroutine(HitReaction());
	}

	/// <summary>
	/// After the hit clip the character goes on, or dies at no health.
	/// </summary>
	private System.Collections.IEnumerator HitReaction()
	{
		yield return new UnityEngine.WaitForSeconds(HIT_TIME);
		_character.ToggleNavAgent(true);
		if (_character._pHealth <= 0)
		{
			if (_deathFX)
				ObjectPool.ReturnZombieBloodToPool(ObjectPool.AllocateZombieBloodFromPool(_character._pPosition), Zombie.BLOOD_PFX_TIME);
			_character.Kill();
			yield break;
		}
		FinishSelf();
	}

	public override void Abort()
	{
		StopCoroutine(_coroutine);
		_character.ToggleNavAgent(true);
	}

	private const float HIT_TIME = 0.5f;

	private UnityEngine.Coroutine _coroutine;

	public BehaviourTakeDamage()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourTakeDamage] ";

	private bool _deathFX;
}
