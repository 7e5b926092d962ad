/// <summary>
/// Overrides Start and Abort, so per-frame updates are inherited.
/// </summary>
public class BehaviourZombieAttack : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void Start(params object[] parameters)
	{
	}

	public override void Abort()
	{
	}

	public BehaviourZombieAttack()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieAttack] ";

	private CharacterBase _targetCharacter;
}
