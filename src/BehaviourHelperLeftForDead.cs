using UnityEngine;

public class BehaviourHelperLeftForDead : BehaviourBase
{
	/// <summary>
	/// WAIT_FOR_SAFE_HAVEN_DESTROY is 0, so a new instance's _state holds it until SwitchState
	/// changes it.
	/// </summary>
	private enum EState
	{
		WAIT_FOR_SAFE_HAVEN_DESTROY = 0,
		RUN_FROM_ZOMBIE = 1,
		EATEN = 2,
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperLeftForDead] ";

	private const float RUN_SPEED = 10f;

	private const float RUN_TIME_OUT = 10f;

	private Emoji _emoji;

	private EState _state;

	private SafeHaven _safeHaven;

	private CharacterBase _zombie;

	private float _runTimer;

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

	public override void Finish()
	{
	}

	public override void Abort()
	{
	}

	private void SwitchState(EState state)
	{
	}

	private void OnFinishOrAbort()
	{
	}
}
