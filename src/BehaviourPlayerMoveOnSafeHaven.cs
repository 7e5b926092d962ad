using UnityEngine;

public class BehaviourPlayerMoveOnSafeHaven : BehaviourBase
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

	public BehaviourPlayerMoveOnSafeHaven()
	{
	}

	/// <summary>
	/// Log prefix that marks lines from this behaviour.
	/// </summary>
	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerMoveOnSafeHaven] ";
}
