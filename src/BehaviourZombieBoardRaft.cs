using System.Collections.Generic;
using UnityEngine;

public class BehaviourZombieBoardRaft : BehaviourBase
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

	public override void Abort()
	{
	}

	private void SwitchState(BehaviourZombieBoardRaft.EState state)
	{
	}

	private void TryAddReachableRaftPosition(Tile tile, Tile neighbour, Vector3 direction)
	{
	}

	public BehaviourZombieBoardRaft()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieBoardRaft] ";

	private const float TILE_POSITION_OFFSET = 2f;

	/// <summary>
	/// Candidate spots that TryAddReachableRaftPosition builds from a tile, a neighbour and a
	/// direction.
	/// </summary>
	private List<Vector3> _reachableRaftPositions;

	private BehaviourZombieBoardRaft.EState _state;

	private Vector3 _edgePoint;

	private Tile _nearestTile;

	private float _hangTimer;

	private Vector3 _destination;

	private Quaternion _targetRotation;

	/// <summary>
	/// Boarding stages in listed order, from moving to the raft to boarding it. SwitchState changes
	/// between them.
	/// </summary>
	private enum EState
	{
		MOVE_TO_RAFT,
		FIND_EDGE,
		JUMP_TO_EDGE,
		HANG_ON_EDGE,
		BOARD_RAFT
	}
}
