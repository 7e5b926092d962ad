using System.Collections.Generic;
using UnityEngine;

public class BehaviourZombieBoardRaft : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_BOARD_RAFT; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_reachableRaftPositions = new List<Vector3>();
		_character.ToggleNavAgent(false);
		_hangTimer = 0f;
		SwitchState(EState.MOVE_TO_RAFT);
	}

	public override void OnUpdate(float deltaTime)
	{
		Transform transform = _character._pTransform;
		switch (_state)
		{
			case EState.HANG_ON_EDGE:
				// Counts down, then retries the raft search.
				_hangTimer -= deltaTime;
				if (_hangTimer <= 0f)
					SwitchState(EState.MOVE_TO_RAFT);
				return;
			case EState.BOARD_RAFT:
				// Climbing aboard is slower: 180 degrees and 4 units per second.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, _targetRotation, deltaTime * 180f);
				transform.position += (_destination - transform.position).normalized * deltaTime * 4f;
				if ((_destination - transform.position).sqrMagnitude <= 0.1f)
					OnBoarded();
				return;
			default:
				// Swims and jumps at 10 units per second, turning at up to 360 degrees per second.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, _targetRotation, deltaTime * 360f);
				transform.position += (_destination - transform.position).normalized * deltaTime * 10f;
				if ((_destination - transform.position).sqrMagnitude <= 1f)
					SwitchState(_state == EState.MOVE_TO_RAFT ? EState.FIND_EDGE : _state == EState.FIND_EDGE ? EState.JUMP_TO_EDGE : EState.HANG_ON_EDGE);
				return;
		}
	}

	public override void Abort()
	{
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
	}

	private void SwitchState(BehaviourZombieBoardRaft.EState state)
	{
		_state = state;
		Vector3 position = _character._pPosition;
		switch (state)
		{
			case EState.MOVE_TO_RAFT:
				// Candidates are the spots off the raft's edge next to the tile nearest the zombie.
				_nearestTile = GameManager.GetNearestUnlockedTile(position);
				if (_nearestTile == null)
				{
					SwitchState(EState.HANG_ON_EDGE);
					return;
				}
				Tile[] neighbours = GameManager.GetTileNeighbours(_nearestTile);
				TryAddReachableRaftPosition(_nearestTile, null, position - _nearestTile.transform.position);
				if (neighbours != null)
				{
					foreach (Tile neighbour in neighbours)
						TryAddReachableRaftPosition(_nearestTile, neighbour, neighbour != null ? neighbour.transform.position - _nearestTile.transform.position : Vector3.zero);
				}
				if (_reachableRaftPositions.Count == 0)
				{
					SwitchState(EState.HANG_ON_EDGE);
					return;
				}
				_edgePoint = _reachableRaftPositions[Random.Range(0, _reachableRaftPositions.Count)];
				_reachableRaftPositions.Clear();
				_destination = _edgePoint + (_edgePoint - _nearestTile.transform.position).normalized * TILE_POSITION_OFFSET;
				break;
			case EState.FIND_EDGE:
				_destination = _edgePoint;
				break;
			case EState.JUMP_TO_EDGE:
				_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, true);
				_destination = _edgePoint;
				break;
			case EState.HANG_ON_EDGE:
				// The zombie hangs on for 1 to 3 seconds, longer while the raft moves or the raft is full.
				_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
				float multiplier = GameManager.IsRaftMoving() ? GameManager.NTestMapping.zombie_board_time_moving_multiplier : GameManager.NTestMapping.zombie_board_time_stationary_multiplier;
				_hangTimer = Random.Range(1f, 3f) * Mathf.Max(1f, multiplier);
				if (_nearestTile != null && (GameManager._pRaft == null || GameManager._pRaft.CanZombieBoard()))
					_state = EState.BOARD_RAFT;
				break;
			case EState.BOARD_RAFT:
				break;
		}
		if (_state == EState.BOARD_RAFT)
		{
			_character._pAnimator.SetTrigger(GlobalDefines.ANIM_JUMP_TO_RAFT);
			_destination = _nearestTile.transform.position;
		}
		Vector3 direction = _destination - position;
		direction.y = 0f;
		if (direction.sqrMagnitude > 0.0001f)
			_targetRotation = Quaternion.LookRotation(direction);
	}

	/// <summary>
	/// Adds the spot TILE_POSITION_OFFSET units out from the tile, against the direction, when no
	/// neighbour tile covers that side: a raft edge facing the zombie.
	/// </summary>
	private void TryAddReachableRaftPosition(Tile tile, Tile neighbour, Vector3 direction)
	{
		if (neighbour != null || direction.sqrMagnitude < 0.0001f)
			return;

		direction.y = 0f;
		_reachableRaftPositions.Add(tile.transform.position + direction.normalized * TILE_POSITION_OFFSET);
	}

	/// <summary>
	/// On board the zombie rides the raft and joins its zombies.
	/// </summary>
	private void OnBoarded()
	{
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		if (GameManager._pRaft != null)
		{
			_character._pTransform.SetParent(GameManager._pRaft.transform);
			GameManager._pRaft.OnZombieBoard(_character);
		}
		_character.FinishCurrentBehaviour();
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
