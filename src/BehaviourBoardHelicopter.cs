using System.Collections;
using UnityEngine;

public class BehaviourBoardHelicopter : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourBoardHelicopter] ";

	/// <summary>
	/// Per-instance flag, so helper and non-helper boarding share this one class.
	/// </summary>
	private bool _isHelper;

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

	private IEnumerator BoardRoutine()
	{
		return null;
	}

	private void OnBoardComplete()
	{
	}
}
