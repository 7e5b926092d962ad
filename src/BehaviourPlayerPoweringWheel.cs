public class BehaviourPlayerPoweringWheel : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void Start(params object[] parameters)
	{
	}

	public override void OnUpdate(float deltaTime)
	{
	}

	public override void Finish()
	{
	}

	public override void Abort()
	{
	}

	private void OnTakeDamage()
	{
	}

	public BehaviourPlayerPoweringWheel()
	{
	}

	/// <summary>
	/// This log prefix leaves out Player, so search the logs for BehaviourPoweringWheel.
	/// </summary>
	private const string DEBUG_LOG_PREFIX = "[BehaviourPoweringWheel] ";

	private float _exitTimer;
}
