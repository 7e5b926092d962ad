using UnityEngine;

public class BehaviourPlayerMoveOnRaft : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get;
	}

	public override void Start(params object[] parameters)
	{
	}

	public override void Abort()
	{
	}

	public override void Finish()
	{
	}

	public override void OnUpdate(float deltaTime)
	{
	}

	private bool CanHookAtPos()
	{
		return default(bool);
	}

	private void StartCheckingForHookingSpot()
	{
	}

	public BehaviourPlayerMoveOnRaft()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerMoveOnRaft] ";

	/// <summary>
	/// Distance from the tile edge, 1.75 world units, for the hooking spot; a const, so every
	/// instance shares this value.
	/// </summary>
	private const float HOOKING_EDGE_DISTANCE = 1.75f;

	private bool _hookingValid;

	private Vector3 _tileEdgeFacingPosition;

	private Coroutine _checkForHookSpot;

	private bool _isAtSafeHaven;
}
