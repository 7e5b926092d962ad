/*
 * Moves the zombie by writing its transform directly, with the nav agent off, through a chain of
 * waypoints onto the current safe haven. Start caches the haven, the prey and the nearest tile,
 * whose position becomes the fixed edge point. SwitchState sets _state, _destination and
 * _targetRotation for each step, and OnUpdate walks toward that destination, calling SwitchState
 * again on arrival. When MOVE_TO_RAFT finds no landing spot, a random 1–3 second wait precedes
 * each retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine that takes the zombie from the water onto the safe haven left behind, toward the
/// helper left on it (parameter 0). It hangs on the edge when no haven tile is reachable.
/// </summary>
public class BehaviourZombieRushSafeHaven : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_RUSH_HAVEN; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		this._safeHaven = GameManager._pCurrentSafeHaven;
		// A non-CharacterBase first parameter throws an InvalidCastException here; no parameters
		// means no prey.
		this._prey = (parameters.Length > 0) ? (CharacterBase)parameters[0] : null;
		this._hangTimer = 0f;
		// With no safe haven, nothing is rushed and OnUpdate moves nothing.
		if (this._safeHaven != null)
		{
			this._nearestTile = this._safeHaven.GetNearestTile(base.transform.position);
			if (this._nearestTile == null)
			{
				return;
			}
			this._edgePoint = this._nearestTile.transform.position;
		}
		else
		{
			return;
		}
		// Reached only when a nearest tile exists, so the nav agent stays untouched on the early
		// returns.
		base.GetTargetCharacter().ToggleNavAgent(false);
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	public override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		// BOARDED has no per-frame work. The chain runs MOVE_TO_RAFT, FIND_EDGE, then
		// JUMP_TO_EDGE, then BOARD_RAFT, then BOARDED.
		BehaviourZombieRushSafeHaven.EState state = this._state;
		// A null _nearestTile gates all per-frame work, since every state measures against it.
		if (this._nearestTile == null)
		{
			return;
		}
		if (state == BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 360f);
			// Steps are 10 units per second; at 60 fps that is about 0.17 units, well inside the
			// 1-unit arrival radius, so the zombie cannot skip past it.
			targetCharacter.transform.position += (this._destination - targetCharacter.transform.position).normalized * Time.deltaTime * 10f;
			if ((this._destination - base.transform.position).sqrMagnitude <= 1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.FIND_EDGE);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 360f);
			targetCharacter.transform.position += (this._destination - targetCharacter.transform.position).normalized * Time.deltaTime * 10f;
			if ((this._destination - base.transform.position).sqrMagnitude <= 1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.BOARD_RAFT);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.FIND_EDGE)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 360f);
			targetCharacter.transform.position += (this._destination - targetCharacter.transform.position).normalized * Time.deltaTime * 10f;
			if ((this._destination - base.transform.position).sqrMagnitude <= 1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE)
		{
			// The hang timer counts the deltaTime passed in, while the moving states use
			// Time.deltaTime.
			this._hangTimer -= deltaTime;
			if (this._hangTimer <= 0f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.BOARD_RAFT)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 180f);
			// Boarding is slower, at 4 units per second and 180 degrees per second, with a tighter
			// arrival radius of about 0.32 units (square root of 0.1); at 60 fps one step is about
			// 0.07 units.
			targetCharacter.transform.position += (this._destination - targetCharacter.transform.position).normalized * Time.deltaTime * 4f;
			if ((this._destination - targetCharacter.transform.position).sqrMagnitude <= 0.1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.BOARDED);
			}
		}
	}

	public override void Abort()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Abort - " + base.name);
		base.Abort();
	}

	private void SwitchState(BehaviourZombieRushSafeHaven.EState state)
	{
		switch (state)
		{
		case BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT:
		{
			Vector3 position = this._edgePoint;
			Tile tile = this._safeHaven.GetNearestTile(position);
			// If the zombie lies within 90 degrees of the edge direction as seen from the nearest
			// tile, both that tile and its neighbour are tried, but only when the neighbour is
			// also within 90 degrees as seen from the zombie; otherwise only the neighbour is
			// tried.
			if (Mathf.Abs(Vector3.Angle(base.transform.position - this._nearestTile.transform.position, position - this._nearestTile.transform.position)) < 90f)
			{
				if (Mathf.Abs(Vector3.Angle(this._nearestTile.transform.position - base.transform.position, tile.transform.position - base.transform.position)) < 90f)
				{
					this.TryAddReachableRaftPosition(this._nearestTile, tile, base.transform.position - this._nearestTile.transform.position);
				}
			}
			else
			{
				// The same tile is passed twice, so one position can be listed twice and gets
				// double weight in the random pick.
				this.TryAddReachableRaftPosition(tile, tile, position - this._nearestTile.transform.position);
			}
			// An empty list sends the zombie to HANG_ON_EDGE, whose timer leads back here.
			if (this._reachableRaftPositions.Count == 0)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE);
				return;
			}
			this._state = BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT;
			this._destination = this._reachableRaftPositions[UnityEngine.Random.Range(0, this._reachableRaftPositions.Count)];
			this._targetRotation = LookRotationXZ(this._nearestTile.transform.position - base.transform.position);
			// The list is scratch space, cleared so the next MOVE_TO_RAFT starts empty.
			this._reachableRaftPositions.Clear();
			return;
		}
		case BehaviourZombieRushSafeHaven.EState.FIND_EDGE:
			this._state = state;
			// The edge point is the spot just off the haven's nearest tile.
			this._destination = this._edgePoint - LookRotationXZ(this._edgePoint - base.transform.position) * Vector3.forward * TILE_POSITION_OFFSET;
			this._targetRotation = LookRotationXZ(this._destination - base.transform.position);
			return;
		case BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE:
			this._state = state;
			this._destination = this._edgePoint;
			this._targetRotation = LookRotationXZ(this._destination - base.transform.position);
			return;
		case BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE:
			this._state = state;
			this._hangTimer = UnityEngine.Random.Range(1f, 3f);
			return;
		case BehaviourZombieRushSafeHaven.EState.BOARD_RAFT:
			this._state = state;
			// The prey's position is read once here, so later movement of the prey is not
			// followed.
			this._destination = (this._prey != null) ? this._prey._pPosition : this._nearestTile.transform.position;
			this._targetRotation = LookRotationXZ(this._destination - base.transform.position);
			return;
		case BehaviourZombieRushSafeHaven.EState.BOARDED:
			this._state = state;
			// Once on the haven, the zombie bites the helper left there.
			base.GetTargetCharacter().SetEnemy(this._prey);
			base.GetTargetCharacter().FinishCurrentBehaviour();
			return;
		default:
			return;
		}
	}

	private void TryAddReachableRaftPosition(Tile tile, Tile neighbour, Vector3 direction)
	{
		// Looks 2 units opposite the given direction from each tile and keeps the haven tile
		// nearest that point; with direction from tile toward zombie, that is 2 units deeper into
		// the haven, away from the water.
		Tile tileBehind = this._safeHaven.GetNearestTile(tile.transform.position + LookRotationXZ(direction) * Vector3.forward * -TILE_POSITION_OFFSET);
		if (tileBehind != null)
		{
			this._reachableRaftPositions.Add(tileBehind.transform.position);
		}
		Tile neighbourBehind = this._safeHaven.GetNearestTile(neighbour.transform.position + LookRotationXZ(direction) * Vector3.forward * -TILE_POSITION_OFFSET);
		if (neighbourBehind != null)
		{
			this._reachableRaftPositions.Add(neighbourBehind.transform.position);
		}
	}

	public BehaviourZombieRushSafeHaven()
	{
	}

	/// <summary>
	/// Both handlers restart the approach by replanning a landing spot from the current position.
	/// </summary>
	private void HandlePowerSurgeCompleted()
	{
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	private void HandlePowerChanged()
	{
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	/// <summary>
	/// The flat heading towards a direction, ignoring its height.
	/// </summary>
	private static Quaternion LookRotationXZ(Vector3 direction)
	{
		// Dropping height keeps the heading flat; a near-zero flat vector yields identity rather
		// than a zero look direction.
		direction.y = 0f;
		return (direction.sqrMagnitude > 0.0001f) ? Quaternion.LookRotation(direction) : Quaternion.identity;
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieRushSafeHaven] ";

	private SafeHaven _safeHaven;

	private CharacterBase _prey;

	private const float TILE_POSITION_OFFSET = 2f;

	/// <summary>
	/// Filled by TryAddReachableRaftPosition and emptied after each pick.
	/// </summary>
	private List<Vector3> _reachableRaftPositions = new List<Vector3>();

	/// <summary>
	/// Defaults to MOVE_TO_RAFT, the first enum value, until SwitchState runs.
	/// </summary>
	private BehaviourZombieRushSafeHaven.EState _state;

	/// <summary>
	/// Set once in Start to the nearest tile's position and reused by every later step.
	/// </summary>
	private Vector3 _edgePoint;

	private Tile _nearestTile;

	private float _hangTimer;

	private Vector3 _destination;

	private Quaternion _targetRotation;

	private enum EState
	{
		MOVE_TO_RAFT,
		FIND_EDGE,
		JUMP_TO_EDGE,
		HANG_ON_EDGE,
		BOARD_RAFT,
		BOARDED
	}
}
