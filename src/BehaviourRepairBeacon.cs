/// <summary>
/// Overrides only OnUpdate, so Start, Finish and Abort are inherited.
/// </summary>
public class BehaviourRepairBeacon : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void OnUpdate(float deltaTime)
	{
	}

	public BehaviourRepairBeacon()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourRepairBeacon] ";
}
