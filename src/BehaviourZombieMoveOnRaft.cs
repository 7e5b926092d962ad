using UnityEngine;

/// <summary>
/// Start only logs and resolves the target character. This class has no per-frame movement.
/// </summary>
public class BehaviourZombieMoveOnRaft : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return default; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		CharacterBase targetCharacter = base.GetTargetCharacter();
	}

	public BehaviourZombieMoveOnRaft()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieMoveOnRaft] ";
}
