using UnityEngine;

/// <summary>
/// Overrides neither OnUpdate nor Abort, so the base versions of both apply.
/// </summary>
public class BehaviourEjectFromWheel : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourEjectFromWheel] ";

	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get
		{
			return default(BehaviourBase.EBehaviour);
		}
	}

	public override void Start(params object[] parameters)
	{
	}

	private void OnEjectComplete()
	{
	}
}
