using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trap work job: claim a free tile in the trap footprint, walk beside it, wait out _gatherTimer,
/// play the pickup animation, reset the trap and hand its resource to the tile, then hold position.
/// </summary>
public class BehaviourHelperWorkHBDTrap : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.WORK_IN_HBD_TRAP;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkHBDTrap] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_TO_RESET_TRAP = 1,
		RESET_TRAP = 2,
		IDLE = 3,
		TAKE_DAMAGE = 4
	}
	/// <summary>
	/// The stand spot is 2 units back along -z from the claimed tile, so the helper waits beside
	/// the trap rather than on it.
	/// </summary>
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private Tile _workTile;
	/// <summary>
	/// Starting at 5 makes the helper wait about 5 seconds after arriving before the first reset.
	/// </summary>
	private float _gatherTimer = 5f;
	private BehaviourHelperWorkHBDTrap.EState _state = BehaviourHelperWorkHBDTrap.EState.WALK_TO_TILE;
	private float _takeDamageCooldown;
	private Vector3 _destination;
	private Helper _helper;
	private LeafPile _leafTrapPile;
	/// <summary>
	/// Set only when entering TAKE_DAMAGE, so OnTakeDamage can return to whatever the helper was
	/// doing.
	/// </summary>
	private BehaviourHelperWorkHBDTrap.EState _stateBeforeAttack;

	public override void Start(params object[] parameters)
	{
		_helper = (Helper)parameters[0];
		Vector3 _HBDTraqPos = (Vector3)parameters[1];
		_leafTrapPile = FindObjectOfType<LeafPile>();
		var _tileGrid = _helper._Context._TileGrid;
		var _tiles = _tileGrid.GetTilesAtWorldPosition(_HBDTraqPos, _leafTrapPile.TRAP_TILE_WIDTH, _leafTrapPile.TRAP_TILE_HEIGHT);
		// The loop does not stop at the first match, so _workTile and _destination come from the
		// last free tile. With no free tile they stay null and zero, and CleanUp then leaves the
		// helper's own tile untouched.
		foreach (var _tile in _tiles)
		{
			if (_tile && !_tile._pTempObstacle)
			{
				// While working, the helper no longer blocks its own tile. CleanUp puts it back as
				// that tile's obstacle.
				_helper._pTile._pObstacle = null;
				_workTile = _tile;
				_tile._pTempObstacle = _helper;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		SwitchState(EState.WALK_TO_TILE);
	}
	public override void OnUpdate(float deltaTime)
	{
		_takeDamageCooldown -= Time.deltaTime;
		if (_state == EState.WALK_TO_TILE)
		{
			UpdateWalkToTile();
			return;
		}
		else
		{
			// These are separate ifs in this order, so a state entered by one handler runs its own
			// handler in the same frame, e.g. WAIT_TO_RESET_TRAP into RESET_TRAP.
			if (_state == EState.WAIT_TO_RESET_TRAP)
				UpdateWaitToResetTrap(deltaTime);
			if (_state == EState.RESET_TRAP)
				UpdateResetTrap();
			if (_state == EState.IDLE)
				UpdateIdle();
			if (_state == EState.TAKE_DAMAGE)
				OnTakeDamage();
			return;
		}
	}
	public override void Finish()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper }, "[BehaviourHelperWorkHBDTrap] " + "Finish()");
		base.Finish();
	}
	public override void Abort()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "Abort() _pIsDoneTaskCallback: " + _pIsDoneTaskCallback?.Method.ToString());
		// CleanUp runs first, so the callback sees the helper already released from its task and
		// tile.
		_pIsDoneTaskCallback?.Invoke(_helper);
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		// TAKE_DAMAGE leaves the WorkHBDMode float alone, so the work pose resumes unchanged
		// afterwards.
		if (state == EState.TAKE_DAMAGE)
		{
			_stateBeforeAttack = _state;
		}
		else if (state == EState.WALK_TO_TILE || state == EState.IDLE)
		{
			_helper._pAnim.SetFloat("WorkHBDMode", 0);
		}
		else
		{
			_helper._pAnim.SetFloat("WorkHBDMode", 1);
		}
		if (state == EState.RESET_TRAP)
		{
			// Any pending pickup trigger is cleared first, so each entry into RESET_TRAP queues
			// exactly one pickup.
			_helper._pAnim.ResetTrigger("PickupTrigger");
			_helper._pAnim.SetTrigger("PickupTrigger");
		}
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "SwitchState() state: " + state);
	}
	private void OnTakeDamage()
	{
		// Going back through SwitchState restores the animator float for the earlier state.
		// HitTrigger is cleared so the hit does not replay.
		SwitchState(_stateBeforeAttack);
		_helper._pAnim.ResetTrigger("HitTrigger");
	}
	private void UpdateWalkToTile()
	{
		// sqrMagnitude < 1 means within 1 unit of the stand spot.
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			SwitchState(EState.WAIT_TO_RESET_TRAP);
		}
		else
		{
			_helper.FaceTowards(_destination, 5f);
			_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		}
	}
	private void UpdateWaitToResetTrap(float deltaTime)
	{
		if (_gatherTimer > 0f)
		{
			_gatherTimer -= deltaTime;
		}
		else
		{
			// Clamped at 0 so the timer stays expired. The tile and gather check below is then
			// retried every frame until it passes.
			_gatherTimer = 0f;
			if (_workTile._pTile || _leafTrapPile._pCanGatherAnytime)
			{
				SwitchState(EState.RESET_TRAP);
			}
		}
	}
	private void UpdateResetTrap()
	{
		if (_helper._pAnim.GetCurrentAnimatorStateInfo(0).length <= _helper._pAnim.GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			// Switching to IDLE at the end makes the reset and AddResource happen once per job.
			_leafTrapPile.ResetDamage();
			_workTile.AddResource(_leafTrapPile);
			SwitchState(EState.IDLE);
		}
	}
	private void UpdateIdle()
	{
		_helper.UpdatePath(_destination, _helper._pMoveSpeed);
	}
	private void CleanUp()
	{
		_helper._pIsTask = false;
		_helper._pIsDoneTask = false;
		if (_workTile)
		{
			// Clear the tile only if this helper still holds it, so another helper's claim is not
			// released.
			if (_workTile._pTempObstacle == _helper)
				_workTile._pTempObstacle = null;
			_helper._pTile._pObstacle = _helper;
		}
	}
	public BehaviourHelperWorkHBDTrap()
	{
	}
}
/// <summary>
/// Same flow as the trap job above, for the leaf trap.
/// </summary>
public class BehaviourHelperWorkLeafTrap : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.WORK_LEAF_TRAP;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkLeafTrap] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_TO_RESET_TRAP = 1,
		RESET_TRAP = 2,
		IDLE = 3,
		TAKE_DAMAGE = 4
	}
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private Tile _workTile;
	/// <summary>
	/// Unlike the trap job, this starts at 0, so the reset can begin as soon as the helper arrives.
	/// </summary>
	private float _gatherTimer;
	private BehaviourHelperWorkLeafTrap.EState _state;
	private float _takeDamageCooldown;
	private Vector3 _destination;
	private Helper _helper;
	private LeafPile _leafTrapPile;
	private BehaviourHelperWorkLeafTrap.EState _stateBeforeAttack;

	public override void Start(params object[] parameters)
	{
		_helper = (Helper)parameters[0];
		Vector3 _leafTrapPos = (Vector3)parameters[1];
		_leafTrapPile = FindObjectOfType<LeafPile>();
		var _tileGrid = _helper._Context._TileGrid;
		var _tiles = _tileGrid.GetTilesAtWorldPosition(_leafTrapPos, _leafTrapPile.TRAP_TILE_WIDTH, _leafTrapPile.TRAP_TILE_HEIGHT);
		// As in the trap job, the last free tile wins.
		foreach (var _tile in _tiles)
		{
			if (_tile && !_tile._pTempObstacle)
			{
				_helper._pTile._pObstacle = null;
				_workTile = _tile;
				_tile._pTempObstacle = _helper;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		SwitchState(EState.WALK_TO_TILE);
	}
	public override void OnUpdate(float deltaTime)
	{
		_takeDamageCooldown -= Time.deltaTime;
		if (_state == EState.WALK_TO_TILE)
		{
			UpdateWalkToTile();
			return;
		}
		else
		{
			if (_state == EState.WAIT_TO_RESET_TRAP)
				UpdateWaitToResetTrap(deltaTime);
			if (_state == EState.RESET_TRAP)
				UpdateResetTrap();
			if (_state == EState.IDLE)
				UpdateIdle();
			if (_state == EState.TAKE_DAMAGE)
				OnTakeDamage();
			return;
		}
	}
	public override void Finish()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper }, "[BehaviourHelperWorkLeafTrap] " + "Finish()");
		base.Finish();
	}
	public override void Abort()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkLeafTrap] " + "Abort() _pIsDoneTaskCallback: " + _pIsDoneTaskCallback?.Method.ToString());
		_pIsDoneTaskCallback?.Invoke(_helper);
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		if (state == EState.TAKE_DAMAGE)
		{
			_stateBeforeAttack = _state;
		}
		else if (state == EState.WALK_TO_TILE || state == EState.IDLE)
		{
			_helper._pAnim.SetFloat("WorkHBDMode", 0);
		}
		else
		{
			_helper._pAnim.SetFloat("WorkHBDMode", 1);
		}
		if (state == EState.RESET_TRAP)
		{
			_helper._pAnim.ResetTrigger("PickupTrigger");
			_helper._pAnim.SetTrigger("PickupTrigger");
		}
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkLeafTrap] " + "SwitchState() state: " + state);
	}
	private void OnTakeDamage()
	{
		SwitchState(_stateBeforeAttack);
		_helper._pAnim.ResetTrigger("HitTrigger");
	}
	private void UpdateWalkToTile()
	{
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			SwitchState(EState.WAIT_TO_RESET_TRAP);
		}
		else
		{
			_helper.FaceTowards(_destination, 5f);
			_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		}
	}
	private void UpdateWaitToResetTrap(float deltaTime)
	{
		if (_gatherTimer > 0f)
		{
			_gatherTimer -= deltaTime;
		}
		else
		{
			_gatherTimer = 0f;
			if (_workTile._pTile || _leafTrapPile._pCanGatherAnytime)
			{
				SwitchState(EState.RESET_TRAP);
			}
		}
	}
	private void UpdateResetTrap()
	{
		if (_helper._pAnim.GetCurrentAnimatorStateInfo(0).length <= _helper._pAnim.GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			_leafTrapPile.ResetDamage();
			_workTile.AddResource(_leafTrapPile);
			SwitchState(EState.IDLE);
		}
	}
	private void UpdateIdle()
	{
		_helper.UpdatePath(_destination, _helper._pMoveSpeed);
	}
	private void CleanUp()
	{
		_helper._pIsTask = false;
		_helper._pIsDoneTask = false;
		if (_workTile)
		{
			if (_workTile._pTempObstacle == _helper)
				_workTile._pTempObstacle = null;
			_helper._pTile._pObstacle = _helper;
		}
	}
	public BehaviourHelperWorkLeafTrap()
	{
	}
}
/// <summary>
/// Metal farm job: walk to a claimed tile, take a grid path to the farm that ends at the stand
/// spot, chop while no metal is waiting, and idle while a drop is waiting.
/// </summary>
public class BehaviourHelperWorkMetalFarm : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.WORK_METAL_FARM;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkMetalFarm] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_FOR_METAL_DROP = 1,
		DROP_METAL = 2,
		IDLE = 3
	}
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private Tile _workTile;
	private float _chopTimer;
	private float _chopAnimTime;
	private float _swingTimer;
	private float _waitIdleTimer;
	private int _chopCount;
	private BehaviourHelperWorkMetalFarm.EState _state;
	private Vector3 _destination;
	private Helper _helper;
	private MetalFarm _metalFarm;

	public override void Start(params object[] parameters)
	{
		_helper = (Helper)parameters[0];
		Vector3 _farmPos = (Vector3)parameters[1];
		_metalFarm = FindObjectOfType<MetalFarm>();
		var _tileGrid = _helper._Context._TileGrid;
		var _tiles = _tileGrid.GetTilesAtWorldPosition(_farmPos, _metalFarm.TileWidth, _metalFarm.TileHeight);
		foreach (var _tile in _tiles)
		{
			if (_tile && !_tile._pTempObstacle)
			{
				_helper._pTile._pObstacle = null;
				_workTile = _tile;
				_tile._pTempObstacle = _helper;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		SwitchState(EState.WALK_TO_TILE);
	}
	public override void OnUpdate(float deltaTime)
	{
		if (_state == EState.WALK_TO_TILE)
		{
			UpdateWalkToTile();
			return;
		}
		else
		{
			if (_state == EState.WAIT_FOR_METAL_DROP)
				UpdateWaitForWoodDrop(deltaTime);
			if (_state == EState.DROP_METAL)
				UpdateWoodDrop();
			if (_state == EState.IDLE)
				UpdateIdle();
			return;
		}
	}
	public override void Finish()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper }, "[BehaviourHelperWorkWoodFarm] " + "Finish()");
		base.Finish();
	}
	public override void Abort()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkMetalFarm] " + "Abort() _pIsDoneTaskCallback: " + _pIsDoneTaskCallback?.Method.ToString());
		_pIsDoneTaskCallback?.Invoke(_helper);
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "SwitchState() state: " + state);
	}
	private void UpdateWalkToTile()
	{
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			// The path is assigned before switching, because the wait state polls _pTargetPath.
			HelperPathToFarm();
			SwitchState(EState.WAIT_FOR_METAL_DROP);
		}
		else
		{
			_helper.FaceTowards(_destination, 5f);
			_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		}
	}
	private void HelperPathToFarm()
	{
		List<Vector3> _points = new List<Vector3>();
		List<float> _speeds = new List<float>();
		var _tileGrid = _helper._Context?._TileGrid;
		Vector3 _farmPos = _metalFarm.transform.position;
		Vector3 _startPos = _helper.transform.position;
		// The path is searched toward the farm centre and starts from the helper's current
		// position.
		_tileGrid.FindPath(_startPos, _farmPos, ref _points, ref _speeds, _helper._pOccupiedTile);
		if (_points.Count > 0)
		{
			// The final point, at the farm, is replaced with the stand spot, so the helper stops
			// beside the farm instead of walking into it.
			Vector3 _lastPoint = _points[_points.Count - 1];
			_points.Remove(_lastPoint);
			_points.Add(_destination);
			// Each point uses one speed, the grid speed divided by the current floor scale, e.g. 4
			// / 2 gives 2. The speed list is rebuilt so it matches the point count.
			var _helperMovementBasedOnFloor = _helper._pConfig._pGridMovementSpeed / _helper._Context._TileGrid._pConfig.randomFloorScales[(int)_helper._pCurrentFloorType];
			_speeds?.Clear();
			for (var i = 0; i < _points.Count; i++)
			{
				_speeds.Add(_helperMovementBasedOnFloor);
			}
			CutPathFromCurrentPositionToNewPosition(_points,_speeds,_destination);
			// A new Path is made only when none exists yet. An empty search result assigns
			// nothing.
			if (_pTargetPath == null)
			{
				_pTargetPath = new Path("work_metal_path", OnLeafTrapPathCompleted);
				_pTargetPath._pWalkPoints = _points;
				_pTargetPath._pSpeeds = _speeds;
				_helper.AssignPath(_pTargetPath);
			}
		}
	}
	private void UpdateWaitForWoodDrop(float deltaTime)
	{
		// Chopping starts only once the path has finished and no metal is waiting, so drops do not
		// pile up.
		if (_pTargetPath._pIsCompleted)
		{
			if (!_metalFarm._pHasMetal)
			{
				_helper._pAnim.SetTrigger("ChopTrigger");
				_helper.FaceTowards(_metalFarm.transform.position, 5f);
				SwitchState(EState.DROP_METAL);
			}
		}
	}
	private void UpdateWoodDrop()
	{
		if (_metalFarm._pHasMetal)
		{
			_helper._pAnim.SetTrigger("IdleTrigger");
			// The idle wait is drawn from the config range, e.g. (1, 3) gives a value from 1 to 3.
			_waitIdleTimer = UnityEngine.Random.Range(_metalFarm._pConfig._pChopWaitTimeMinMax.x,
				_metalFarm._pConfig._pChopWaitTimeMinMax.y);
			SwitchState(EState.IDLE);
		}
		else if ((_chopTimer += Time.deltaTime) >= _chopAnimTime)
		{
			// The trigger is re-armed for each chop, and one metal drops per elapsed
			// _chopAnimTime.
			_helper._pAnim.ResetTrigger("ChopTrigger");
			_helper._pAnim.SetTrigger("ChopTrigger");
			_metalFarm.DropMetal();
			_chopCount++;
			_chopTimer = 0f;
		}
	}
	private void UpdateIdle()
	{
		if (!((_swingTimer += Time.deltaTime) >= 5f))
		{
			// Speed 0 holds the helper at the stand spot without moving it.
			_helper.UpdatePath(_destination, 0f);
			// While the idle wait is under 5 and metal is still waiting, the idle trigger fires
			// again and the wait restarts from 0.
			if (!((_waitIdleTimer += Time.deltaTime) >= 5f))
			{
				if (_metalFarm._pHasMetal)
				{
					_helper._pAnim.SetTrigger("IdleTrigger");
					_waitIdleTimer = 0f;
					return;
				}
			}
		}
	}
	private void CleanUp()
	{
		_helper._pIsTask = false;
		_helper._pIsDoneTask = false;
		if (_workTile)
		{
			if (_workTile._pTempObstacle == _helper)
				_workTile._pTempObstacle = null;
			_helper._pTile._pObstacle = _helper;
		}
	}
	public BehaviourHelperWorkMetalFarm()
	{
	}
}
/// <summary>
/// Rope farm job: same flow as the metal farm job, chopping rope drops with DropRope and _pHasRope.
/// </summary>
public class BehaviourHelperWorkRopeFarm : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.WORK_ROPE_FARM;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkRopeFarm] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_FOR_ROPE_DROP = 1,
		DROP_ROPE = 2,
		IDLE = 3
	}
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private Tile _workTile;
	private float _chopTimer;
	private float _chopAnimTime;
	private float _swingTimer;
	private float _waitIdleTimer;
	private int _chopCount;
	private BehaviourHelperWorkRopeFarm.EState _state;
	private Vector3 _destination;
	private Helper _helper;
	private RopeFarm _ropeFarm;

	public override void Start(params object[] parameters)
	{
		_helper = (Helper)parameters[0];
		Vector3 _farmPos = (Vector3)parameters[1];
		_ropeFarm = FindObjectOfType<RopeFarm>();
		var _tileGrid = _helper._Context._TileGrid;
		var _tiles = _tileGrid.GetTilesAtWorldPosition(_farmPos, _ropeFarm.TileWidth, _ropeFarm.TileHeight);
		foreach (var _tile in _tiles)
		{
			if (_tile && !_tile._pTempObstacle)
			{
				_helper._pTile._pObstacle = null;
				_workTile = _tile;
				_tile._pTempObstacle = _helper;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		SwitchState(EState.WALK_TO_TILE);
	}
	public override void OnUpdate(float deltaTime)
	{
		if (_state == EState.WALK_TO_TILE)
		{
			UpdateWalkToTile();
			return;
		}
		else
		{
			if (_state == EState.WAIT_FOR_ROPE_DROP)
				UpdateWaitForWoodDrop(deltaTime);
			if (_state == EState.DROP_ROPE)
				UpdateWoodDrop();
			if (_state == EState.IDLE)
				UpdateIdle();
			return;
		}
	}
	public override void Finish()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper }, "[BehaviourHelperWorkWoodFarm] " + "Finish()");
		base.Finish();
	}
	public override void Abort()
	{
		if (_helper)
			CleanUp();
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkRopeFarm] " + "Abort() _pIsDoneTaskCallback: " + _pIsDoneTaskCallback?.Method.ToString());
		_pIsDoneTaskCallback?.Invoke(_helper);
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "SwitchState() state: " + state);
	}
	private void UpdateWalkToTile()
	{
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			// As in the metal farm job, the path must exist before the wait state polls it.
			HelperPathToFarm();
			SwitchState(EState.WAIT_FOR_ROPE_DROP);
		}
		else
		{
			_helper.FaceTowards(_destination, 5f);
			_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		}
	}
	private void HelperPathToFarm()
	{
		List<Vector3> _points = new List<Vector3>();
		List<float> _speeds = new List<float>();
		var _tileGrid = _helper._Context?._TileGrid;
		Vector3 _farmPos = _ropeFarm.transform.position;
		Vector3 _startPos = _helper.transform.position;
		_tileGrid.FindPath(_startPos, _farmPos, ref _points, ref _speeds, _helper._pOccupiedTile);
		if (_points.Count > 0)
		{
			// The farm-centre end point is swapped for the stand spot.
			Vector3 _lastPoint = _points[_points.Count - 1];
			_points.Remove(_lastPoint);
			_points.Add(_destination);
			// One speed per point, grid speed divided by floor scale, e.g. 4 / 2 gives 2.
			var _helperMovementBasedOnFloor = _helper._pConfig._pGridMovementSpeed / _helper._Context._TileGrid._pConfig.randomFloorScales[(int)_helper._pCurrentFloorType];
			_speeds?.Clear();
			for (var i = 0; i < _points.Count; i++)
			{
				_speeds.Add(_helperMovementBasedOnFloor);
			}
			CutPathFromCurrentPositionToNewPosition(_points,_speeds,_destination);
			if (_pTargetPath == null)
			{
				_pTargetPath = new Path("work_rope_path", OnLeafTrapPathCompleted);
				_pTargetPath._pWalkPoints = _points;
				_pTargetPath._pSpeeds = _speeds;
				_helper.AssignPath(_pTargetPath);
			}
		}
	}
	private void UpdateWaitForWoodDrop(float deltaTime)
	{
		if (_pTargetPath._pIsCompleted)
		{
			if (!_ropeFarm._pHasRope)
			{
				_helper._pAnim.SetTrigger("ChopTrigger");
				_helper.FaceTowards(_ropeFarm.transform.position, 5f);
				SwitchState(EState.DROP_ROPE);
			}
		}
	}
	private void UpdateWoodDrop()
	{
		if (_ropeFarm._pHasRope)
		{
			_helper._pAnim.SetTrigger("IdleTrigger");
			// The idle wait is drawn from the config range.
			_waitIdleTimer = UnityEngine.Random.Range(_ropeFarm._pConfig._pChopWaitTimeMinMax.x,
				_ropeFarm._pConfig._pChopWaitTimeMinMax.y);
			SwitchState(EState.IDLE);
		}
		else if ((_chopTimer += Time.deltaTime) >= _chopAnimTime)
		{
			_helper._pAnim.ResetTrigger("ChopTrigger");
			_helper._pAnim.SetTrigger("ChopTrigger");
			_ropeFarm.DropRope();
			_chopCount++;
			_chopTimer = 0f;
		}
	}
	private void UpdateIdle()
	{
		if (!((_swingTimer += Time.deltaTime) >= 5f))
		{
			// Speed 0 holds the helper at the stand spot without moving it.
			_helper.UpdatePath(_destination, 0f);
			if (!((_waitIdleTimer += Time.deltaTime) >= 5f))
			{
				if (_ropeFarm._pHasRope)
				{
					_helper._pAnim.SetTrigger("IdleTrigger");
					_waitIdleTimer = 0f;
					return;
				}
			}
		}
	}
	private void CleanUp()
	{
		_helper._pIsTask = false;
		_helper._pIsDoneTask = false;
		if (_workTile)
		{
			if (_workTile._pTempObstacle == _helper)
				_workTile._pTempObstacle = null;
			_helper._pTile._pObstacle = _helper;
		}
	}
	public BehaviourHelperWorkRopeFarm()
	{
	}
}
