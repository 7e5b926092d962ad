using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine that takes the zombie from a building edge toward a raft tile near the nearest
/// zombie tile. It hangs on the edge when no raft tile is reachable.
/// </summary>
public class BehaviourZombieRushSafeHaven : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return default; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		// Refreshes the zombie tiles before the nearest lookup so the result reflects the current
		// layout.
		OnlineMapsBuildingMgr._instance.UpdateZombieTile();
		this._nearestTile = OnlineMapsBuildingMgr._instance.FindNearestZombieTile();
		this._hangTimer = 0f;
		// With no building nearby, _edgePoint keeps its previous value (Vector3.zero on first
		// start).
		OnlineMapsBuildingBase closestBuilding = CharacterMgr._instance.GetClosestBuilding(base.transform.position);
		if (closestBuilding != null)
		{
			var obj = ACData._instance;
			CharacterBase targetCharacter = base.GetTargetCharacter();
			// Without a target character, the GRUNT entry is used.
			ACData._200A candidate = obj.Method2009((targetCharacter != null) ? ((Zombie)targetCharacter).zombieType : ZombieType.GRUNT);
			// Returning here skips SwitchState, so _state keeps its default MOVE_TO_RAFT and
			// OnUpdate moves nothing.
			if (candidate == null)
			{
				return;
			}
			this._edgePoint = closestBuilding.GetEdgePoint(base.transform.position, candidate.raftSpacing);
		}
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	public override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		// MOVE_TO_RAFT and BOARDED have no per-frame work. The chain runs FIND_EDGE, then
		// JUMP_TO_EDGE, then BOARD_RAFT, then BOARDED.
		BehaviourZombieRushSafeHaven.EState state = this._state;
		if (state == BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 360f);
			Vector3 vector = this._destination - targetCharacter.transform.position;
			Vector3 normalized = vector.normalized;
			// 10 units per second, turning at up to 360 degrees per second.
			targetCharacter.transform.position += normalized * Time.deltaTime * 10f;
			if ((this._destination - base.transform.position).sqrMagnitude <= 1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.BOARD_RAFT);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.FIND_EDGE)
		{
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 360f);
			Vector3 vector = this._destination - targetCharacter.transform.position;
			Vector3 normalized2 = vector.normalized;
			targetCharacter.transform.position += normalized2 * Time.deltaTime * 10f;
			if ((this._destination - base.transform.position).sqrMagnitude <= 1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE)
		{
			// Counts down the 1 to 3 seconds set on entry, then retries the raft search.
			this._hangTimer -= deltaTime;
			if (this._hangTimer <= 0f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
			}
		}
		else if (state == BehaviourZombieRushSafeHaven.EState.BOARD_RAFT)
		{
			// Boarding is slower: 180 degrees and 4 units per second. It finishes within about
			// 0.32 units (squared 0.1).
			targetCharacter.transform.rotation = Quaternion.RotateTowards(targetCharacter.transform.rotation, this._targetRotation, Time.deltaTime * 180f);
			Vector3 vector = this._destination - targetCharacter.transform.position;
			Vector3 normalized3 = vector.normalized;
			targetCharacter.transform.position += normalized3 * Time.deltaTime * 4f;
			if ((this._destination - targetCharacter.transform.position).sqrMagnitude <= 0.1f)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.BOARDED);
			}
		}
	}

	public override void Abort()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Abort - " + base.name);
		// Delegate.Remove leaves an event unchanged when the handler is not subscribed.
		Events.OnPowerSurgeCompleted = (Action)Delegate.Remove(Events.OnPowerSurgeCompleted, new Action(this.HandlePowerSurgeCompleted));
		Events.OnRestorePower = (Action)Delegate.Remove(Events.OnRestorePower, new Action(this.HandlePowerChanged));
		Events.OnPowerOutage = (Action)Delegate.Remove(Events.OnPowerOutage, new Action(this.HandlePowerChanged));
		base.Abort();
	}

	private void SwitchState(BehaviourZombieRushSafeHaven.EState state)
	{
		switch (state)
		{
		case BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT:
		{
			Vector3 position = this._edgePoint;
			Tile tile = OnlineMapsWorldMgr._instance.FindTile(position);
			// Under 90 degrees, the zombie and the edge point lie on the same side of the nearest
			// tile.
			if (Mathf.Abs(Vector3.Angle(base.transform.position - this._nearestTile.position, position - this._nearestTile.position)) < 90f)
			{
				// Candidates are added only when the nearest tile and the edge tile are both ahead
				// of the zombie.
				if (Mathf.Abs(Vector3.Angle(this._nearestTile.position - base.transform.position, tile.position - base.transform.position)) < 90f)
				{
					this.TryAddReachableRaftPosition(this._nearestTile, tile, base.transform.position - this._nearestTile.position);
				}
			}
			else
			{
				// Both candidates come from the same tile, so one position can be added twice and
				// doubles its chance in the random pick.
				this.TryAddReachableRaftPosition(tile, tile, position - this._nearestTile.position);
			}
			// Returning keeps HANG_ON_EDGE from being overwritten by MOVE_TO_RAFT below.
			if (this._reachableRaftPositions.Count == 0)
			{
				this.SwitchState(BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE);
				return;
			}
			this._state = BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT;
			this._destination = this._reachableRaftPositions.Random<Vector3>();
			this._targetRotation = (this._nearestTile.transform.position - base.transform.position).XZ().WithY(0f).ToQ();
			// Cleared after the pick so the next search starts empty.
			this._reachableRaftPositions.Clear();
			return;
		}
		case BehaviourZombieRushSafeHaven.EState.FIND_EDGE:
			this._state = state;
			// The cached object is spawned only to carry the converted edge position. Only that
			// position is kept before the object is destroyed.
			GameObject gameObject = OnlineMapsWorldMgr._instance.GetCachedObject(OnlineMapsWorldMgr._instance.mMinimapPrefab, OnlineMapsWorldMgr._instance.tileSetControl.transform, default(Vector3), default(Quaternion), default(Vector3));
			gameObject.transform.position = OnlineMapsWorldMgr._instance.Woehugr(this._edgePoint);
			this._destination = gameObject.transform.position;
			UnityEngine.Object.Destroy(gameObject);
			this._targetRotation = (this._destination - base.transform.position).XZ().WithY(0f).ToQ();
			return;
		case BehaviourZombieRushSafeHaven.EState.JUMP_TO_EDGE:
			this._state = state;
			this._destination = this._edgePoint;
			this._targetRotation = (this._destination - base.transform.position).XZ().WithY(0f).ToQ();
			return;
		case BehaviourZombieRushSafeHaven.EState.HANG_ON_EDGE:
			this._state = state;
			// Hang time is a float between 1 and 3 seconds.
			this._hangTimer = UnityEngine.Random.Range(1f, 3f);
			return;
		case BehaviourZombieRushSafeHaven.EState.BOARD_RAFT:
			this._state = state;
			this._destination = this._nearestTile.transform.position;
			this._targetRotation = (this._destination - base.transform.position).XZ().WithY(0f).ToQ();
			return;
		case BehaviourZombieRushSafeHaven.EState.BOARDED:
			this._state = state;
			// Once boarded, power events no longer restart the raft search.
			Events.OnPowerSurgeCompleted = (Action)Delegate.Remove(Events.OnPowerSurgeCompleted, new Action(this.HandlePowerSurgeCompleted));
			Events.OnRestorePower = (Action)Delegate.Remove(Events.OnRestorePower, new Action(this.HandlePowerChanged));
			Events.OnPowerOutage = (Action)Delegate.Remove(Events.OnPowerOutage, new Action(this.HandlePowerChanged));
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Steps 2 units (the value of TILE_POSITION_OFFSET) back against direction from each tile.
	/// Every tile found there becomes a raft candidate.
	/// </summary>
	private void TryAddReachableRaftPosition(Tile tile, Tile neighbour, Vector3 direction)
	{
		Vector3 position = tile.position;
		Vector3 position2 = neighbour.position;
		// A position with no tile adds nothing.
		Tile tile2 = OnlineMapsWorldMgr._instance.FindTile(position + direction.normalized.XZ() * -2f);
		if (tile2 != null)
		{
			this._reachableRaftPositions.Add(tile2.position);
		}
		Tile tile3 = OnlineMapsWorldMgr._instance.FindTile(position2 + direction.normalized.XZ() * -2f);
		if (tile3 != null)
		{
			this._reachableRaftPositions.Add(tile3.position);
		}
	}

	public BehaviourZombieRushSafeHaven()
	{
	}

	/// <summary>
	/// Any power event restarts the raft search from MOVE_TO_RAFT.
	/// </summary>
	private void HandlePowerSurgeCompleted()
	{
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	private void HandlePowerChanged()
	{
		this.SwitchState(BehaviourZombieRushSafeHaven.EState.MOVE_TO_RAFT);
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieRushSafeHaven] ";

	private const float TILE_POSITION_OFFSET = 2f;

	private List<Vector3> _reachableRaftPositions = new List<Vector3>();

	private BehaviourZombieRushSafeHaven.EState _state;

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
