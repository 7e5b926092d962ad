using System.Collections;
using UnityEngine;

public class BehaviourPlayerOpeningCutScene : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void Start(params object[] parameters)
	{
	}

	/// <summary>
	/// Returns an IEnumerator so it can run as a Unity coroutine across frames.
	/// </summary>
	private IEnumerator FootSteps()
	{
		return null;
	}

	public BehaviourPlayerOpeningCutScene()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerOpeningCutScene] ";
}
