/// <summary>
/// Overrides only Start, so it adds no per-frame update of its own.
/// </summary>
public class BehaviourTakeDamage : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void Start(params object[] parameters)
	{
	}

	public BehaviourTakeDamage()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourTakeDamage] ";

	private bool _deathFX;
}
