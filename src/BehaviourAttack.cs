using System.Collections;
using UnityEngine;

public class BehaviourAttack : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourAttack] ";

	/// <summary>
	/// Kept as a field, so the handle stays reachable between Start, Abort and CleanUp.
	/// </summary>
	private Coroutine _coroutine;

	public override EBehaviour _pBehaviour
	{
		get
		{
			return default(EBehaviour);
		}
	}

	public override void Start(params object[] parameters)
	{
	}

	public override void OnUpdate(float deltaTime)
	{
	}

	public override void Abort()
	{
	}

	private void CleanUp()
	{
	}

	private IEnumerator AttackRoutine()
	{
		return null;
	}
}
