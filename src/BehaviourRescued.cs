/// <summary>
/// Overrides Start and OnUpdate, so Abort and Finish are inherited.
/// </summary>
public class BehaviourRescued : BehaviourBase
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

	public BehaviourRescued()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourRescued] ";

	private bool _isHelper;
}
