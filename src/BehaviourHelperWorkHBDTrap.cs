/*
 * Four helper jobs, each a small per-frame state machine that a BehaviourBase host drives through
 * Start, OnUpdate and then Finish or Abort. The two trap jobs walk the helper to a stand spot
 * beside its assigned work tile and wait out a timer. They then play a pickup animation, call
 * PrimeTrap on the HBDTrap or LeafPile found under that tile, and idle until the trap is sprung
 * again. The two farm jobs walk to the same kind of spot, stop facing the farm, and call
 * TakeHit(true) on a fixed interval until the farm reports full, then idle until it has room.
 * Start must run before OnUpdate because it fills in the helper, the target and the destination.
 */
using System.Collections.Generic;
using UnityEngine;

public class BehaviourHelperWorkHBDTrap : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.HELPER_RESET_HBD_TRAP;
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
	/// The stand spot is the tile position moved by -2 on z, so a tile at (4, 0, 10) gives a
	/// destination of (4, 0, 8).
	/// </summary>
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private Tile _workTile;
	/// <summary>
	/// Starting at 5 makes the first reset wait five seconds of deltaTime after arrival; later
	/// waits take their length from UpdateIdle instead.
	/// </summary>
	private float _gatherTimer = 5f;
	private BehaviourHelperWorkHBDTrap.EState _state = BehaviourHelperWorkHBDTrap.EState.WALK_TO_TILE;
	private float _takeDamageCooldown;
	private Vector3 _destination;
	private Helper _helper;
	private HBDTrap _leafTrapPile;
	/// <summary>
	/// Written only when SwitchState enters TAKE_DAMAGE, and read back by OnTakeDamage to return to
	/// the interrupted state.
	/// </summary>
	private BehaviourHelperWorkHBDTrap.EState _stateBeforeAttack;

	public override void Start(params object[] parameters)
	{
		// parameters[0] must be the Helper and parameters[1] a Vector3; a wrong type fails the
		// cast and a shorter array fails the index.
		_helper = (Helper)parameters[0];
		Vector3 _HBDTrapPos = (Vector3)parameters[1];
		// Later states read this trap's _pPileTrapSet and call PrimeTrap on it, so the work tile
		// needs an HBDTrap among its children.
		_leafTrapPile = _helper._pWorkTile.GetComponentInChildren<HBDTrap>();
		var _tiles = new[] { _helper._pWorkTile };
		// The helper works the tile it was assigned; with none, _workTile stays null.
		foreach (var _tile in _tiles)
		{
			if (_tile)
			{
				_workTile = _tile;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		// Going through SwitchState rather than setting _state directly also sets WorkHBDMode to 0
		// for walking.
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
			// The checks below run in sequence within one frame, so a switch made by an earlier
			// handler lets a later handler run at once. WAIT_TO_RESET_TRAP to RESET_TRAP happens
			// in a single frame, while IDLE back to WAIT_TO_RESET_TRAP waits for the next frame.
			if (_state == EState.WAIT_TO_RESET_TRAP)
				UpdateWaitToResetTrap(deltaTime);
			if (_state == EState.RESET_TRAP)
				UpdateResetTrap();
			if (_state == EState.IDLE)
				UpdateIdle();
			// TAKE_DAMAGE lasts one frame: the next update hands control back to the state saved
			// in _stateBeforeAttack.
			if (_state == EState.TAKE_DAMAGE)
				OnTakeDamage();
			return;
		}
	}
	public override void Finish()
	{
		// Unity's bool conversion is false for a helper that is null or destroyed, so CleanUp is
		// skipped in both cases.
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
			"[BehaviourHelperWorkHBDTrap] " + "Abort()");
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		// Entering TAKE_DAMAGE saves the current state and leaves WorkHBDMode untouched.
		// WALK_TO_TILE and IDLE set it to 0, while waiting and resetting set it to 1.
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
			// Clearing the trigger before setting it leaves exactly one pending pickup, even if an
			// earlier one was never consumed.
			_helper._pAnim.ResetTrigger("PickupTrigger");
			_helper._pAnim.SetTrigger("PickupTrigger");
		}
		// _state is overwritten only after the branch above, which still needs the previous value
		// to fill _stateBeforeAttack.
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "SwitchState() state: " + state);
	}
	private void OnTakeDamage()
	{
		// Returning to a saved RESET_TRAP goes through SwitchState again, which fires the pickup
		// trigger a second time.
		SwitchState(_stateBeforeAttack);
		_helper._pAnim.ResetTrigger("HitTrigger");
	}
	private void UpdateWalkToTile()
	{
		// Arrival means a squared distance under 1, that is, within one unit; being 0.8 units away
		// gives 0.64 and counts as arrived.
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			SwitchState(EState.WAIT_TO_RESET_TRAP);
		}
		else
		{
			_helper.FaceTowards(_destination, 5f);
			// Pathing is refreshed every frame at full move speed until the arrival test passes.
			_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		}
	}
	private void UpdateWaitToResetTrap(float deltaTime)
	{
		// The timer can overshoot below zero; with 0.01 left and a 0.02 frame it reaches -0.01 and
		// is clamped to 0 on the following frame, when the trap is first checked.
		if (_gatherTimer > 0f)
		{
			_gatherTimer -= deltaTime;
		}
		else
		{
			_gatherTimer = 0f;
			// While the trap is still set, the helper stays here with the timer at 0 and checks
			// again every frame.
			if (!_leafTrapPile._pPileTrapSet)
			{
				SwitchState(EState.RESET_TRAP);
			}
		}
	}
	private void UpdateResetTrap()
	{
		// Compares the length in seconds of layer 0's current state with its normalizedTime, so a
		// 1.5-second clip passes once normalizedTime reaches 1.5.
		if (_helper._pAnim.GetCurrentAnimatorStateInfo(0).length <= _helper._pAnim.GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			// Switching to IDLE at the end makes the reset happen once per trigger.
			_leafTrapPile.PrimeTrap();
			SwitchState(EState.IDLE);
		}
	}
	private void UpdateIdle()
	{
		// In IDLE the helper keeps pathing to the stand spot at move speed, so it returns if
		// pushed away.
		_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		// A sprung trap is reset again after the wait.
		if (!_leafTrapPile._pPileTrapSet)
		{
			// Waits after the first one use HELPER_RESET_TRAP_TIME rather than the starting value
			// of 5.
			_gatherTimer = GlobalDefines.HELPER_RESET_TRAP_TIME;
			SwitchState(EState.WAIT_TO_RESET_TRAP);
		}
	}
	private void CleanUp()
	{
		// Resets the animator values set by this job, such as WorkHBDMode and pending triggers, so
		// they do not carry into the helper's next behaviour.
		_helper.ResetAnimatorParams();
	}
	public BehaviourHelperWorkHBDTrap()
	{
	}
}
/// <summary>
/// Runs the same trap-reset state machine, but targets a LeafPile under the work tile and starts
/// with no wait.
/// </summary>
public class BehaviourHelperWorkLeafTrap : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.HELPER_RESET_LEAF_PILE;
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
	/// This starts at 0, unlike the HBD trap job. On the frame after arrival the wait is already
	/// over, and if the pile is not set the reset begins on that frame.
	/// </summary>
	private float _gatherTimer;
	/// <summary>
	/// Defaults to WALK_TO_TILE (0) until Start switches to it explicitly.
	/// </summary>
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
		// The work tile needs a LeafPile among its children, since the wait, reset and idle states
		// all read or prime it.
		_leafTrapPile = _helper._pWorkTile.GetComponentInChildren<LeafPile>();
		var _tiles = new[] { _helper._pWorkTile };
		foreach (var _tile in _tiles)
		{
			if (_tile)
			{
				_workTile = _tile;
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
			"[BehaviourHelperWorkLeafTrap] " + "Abort()");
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
			if (!_leafTrapPile._pPileTrapSet)
			{
				SwitchState(EState.RESET_TRAP);
			}
		}
	}
	private void UpdateResetTrap()
	{
		if (_helper._pAnim.GetCurrentAnimatorStateInfo(0).length <= _helper._pAnim.GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			_leafTrapPile.PrimeTrap();
			SwitchState(EState.IDLE);
		}
	}
	private void UpdateIdle()
	{
		_helper.UpdatePath(_destination, _helper._pMoveSpeed);
		// A sprung trap is reset again after the wait.
		if (!_leafTrapPile._pPileTrapSet)
		{
			_gatherTimer = GlobalDefines.HELPER_RESET_TRAP_TIME;
			SwitchState(EState.WAIT_TO_RESET_TRAP);
		}
	}
	private void CleanUp()
	{
		_helper.ResetAnimatorParams();
	}
	public BehaviourHelperWorkLeafTrap()
	{
	}
}
/// <summary>
/// Hammers the MetalFarm under the helper's work tile on a fixed interval and stops while the farm
/// reports full.
/// </summary>
public class BehaviourHelperWorkMetalFarm : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.HELPER_WORK_METAL_FARM;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkMetalFarm] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_FOR_METAL_DROP = 1,
		DROP_METAL = 2,
		IDLE = 3
	}
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private const float IDLE_WAIT_TIME_MIN = 1f;
	private const float IDLE_WAIT_TIME_MAX = 3f;
	private Tile _workTile;
	/// <summary>
	/// _chopTimer adds up time between hits and _chopAnimTime is the interval it must reach;
	/// _swingTimer limits how long the idle animation keeps being retriggered.
	/// </summary>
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
		_metalFarm = _helper._pWorkTile.GetComponentInChildren<MetalFarm>();
		// The hit interval is read once here, so later changes to HELPER_WAIT_TO_HAMMER_METAL_TIME
		// do not affect a running job.
		_chopAnimTime = GlobalDefines.HELPER_WAIT_TO_HAMMER_METAL_TIME;
		var _tiles = new[] { _helper._pWorkTile };
		foreach (var _tile in _tiles)
		{
			if (_tile)
			{
				_workTile = _tile;
				_destination = _tile._pPosition + WORK_TILE_OFFSET;
			}
		}
		SwitchState(EState.WALK_TO_TILE);
	}
	public override void OnUpdate(float deltaTime)
	{
		// Unlike the trap jobs, these farm states have no damage handling, and the frame's
		// deltaTime is passed only to the wait handler.
		if (_state == EState.WALK_TO_TILE)
		{
			UpdateWalkToTile();
			return;
		}
		else
		{
			if (_state == EState.WAIT_FOR_METAL_DROP)
				UpdateWaitForMetalDrop(deltaTime);
			if (_state == EState.DROP_METAL)
				UpdateMetalDrop();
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
			"[BehaviourHelperWorkMetalFarm] " + "Abort()");
		base.Abort();
	}
	private void SwitchState(EState state)
	{
		// Only the state is stored here; the update methods set each animation trigger themselves.
		_state = state;
		DebugUtils.Log(new[] { DebugUtils.Flag.Helper },
			"[BehaviourHelperWorkHBDTrap] " + "SwitchState() state: " + state);
	}
	private void UpdateWalkToTile()
	{
		if ((transform.position - _destination).sqrMagnitude < 1f)
		{
			// The helper is stopped at the stand spot before the wait state starts.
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
		// The helper stops at the stand spot and faces the farm.
		_helper.UpdatePath(_destination, 0f);
		_helper.FaceTowards(_metalFarm.transform.position, 5f);
	}
	private void UpdateWaitForMetalDrop(float deltaTime)
	{
		// Chopping starts only once the helper is at the stand spot and no metal is waiting, so drops do not
		// pile up.
		if ((_helper._pPosition - _destination).sqrMagnitude < 1f)
		{
			if (!_metalFarm._pIsFull)
			{
				// ChopTrigger fires once on entry, but the first TakeHit waits a full
				// _chopAnimTime in UpdateMetalDrop.
				_helper._pAnim.SetTrigger("ChopTrigger");
				_helper.FaceTowards(_metalFarm.transform.position, 5f);
				SwitchState(EState.DROP_METAL);
			}
		}
	}
	private void UpdateMetalDrop()
	{
		if (_metalFarm._pIsFull)
		{
			_helper._pAnim.SetTrigger("IdleTrigger");
			// The idle wait is drawn from 1 to 3 seconds.
			_waitIdleTimer = UnityEngine.Random.Range(IDLE_WAIT_TIME_MIN,
				IDLE_WAIT_TIME_MAX);
			SwitchState(EState.IDLE);
		}
		else if ((_chopTimer += Time.deltaTime) >= _chopAnimTime)
		{
			_helper._pAnim.ResetTrigger("ChopTrigger");
			_helper._pAnim.SetTrigger("ChopTrigger");
			_metalFarm.TakeHit(true);
			_chopCount++;
			_chopTimer = 0f;
		}
	}
	private void UpdateIdle()
	{
		// Work goes on once the farm has room again.
		if (!_metalFarm._pIsFull)
		{
			_swingTimer = 0f;
			SwitchState(EState.WAIT_FOR_METAL_DROP);
			return;
		}
		// At this point the farm is full. For the first 5 seconds of idling the helper is held
		// still, and on each frame the check below sets IdleTrigger and zeroes _waitIdleTimer.
		// After that, this method does nothing until the farm has room, and leaving zeroes
		// _swingTimer for the next idle spell.
		if (!((_swingTimer += Time.deltaTime) >= 5f))
		{
			_helper.UpdatePath(_destination, 0f);
			if (!((_waitIdleTimer += Time.deltaTime) >= 5f))
			{
				if (_metalFarm._pIsFull)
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
		_helper.ResetAnimatorParams();
	}
	public BehaviourHelperWorkMetalFarm()
	{
	}
}
/// <summary>
/// Hits a WoodFarm under the helper's work tile on the HELPER_WAIT_TO_CHOP_WOOD_TIME interval,
/// using the same states as the metal farm job.
/// </summary>
public class BehaviourHelperWorkRopeFarm : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour => BehaviourBase.EBehaviour.HELPER_WORK_ROPE_FARM;
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkRopeFarm] ";
	private enum EState
	{
		WALK_TO_TILE = 0,
		WAIT_FOR_ROPE_DROP = 1,
		DROP_ROPE = 2,
		IDLE = 3
	}
	private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);
	private const float IDLE_WAIT_TIME_MIN = 1f;
	private const float IDLE_WAIT_TIME_MAX = 3f;
	private Tile _workTile;
	private float _chopTimer;
	private float _chopAnimTime;
	private float _swingTimer;
	private float _waitIdleTimer;
	private int _chopCount;
	private BehaviourHelperWorkRopeFarm.EState _state;
	private Vector3 _destination;
	private Helper _helper;
	/// <summary>
	/// The target is looked up as a WoodFarm, so the work tile needs one among its children.
	/// </summary>
	private WoodFarm _ropeFarm;

	public override void Start(params object[] parameters)
	{
		_helper = (Helper)parameters[0];
		Vector3 _farmPos = (Vector3)parameters[1];
		_ropeFarm = _helper._pWorkTile.GetComponentInChildren<WoodFarm>();
		_chopAnimTime = GlobalDefines.HELPER_WAIT_TO_CHOP_WOOD_TIME;
		var _tiles = new[] { _helper._pWorkTile };
		foreach (var _tile in _tiles)
		{
			if (_tile)
			{
				_workTile = _tile;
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
			"[BehaviourHelperWorkRopeFarm] " + "Abort()");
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
			// As in the metal farm job, the helper stops before the wait state starts.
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
		// The helper stops at the stand spot and faces the farm.
		_helper.UpdatePath(_destination, 0f);
		_helper.FaceTowards(_ropeFarm.transform.position, 5f);
	}
	private void UpdateWaitForWoodDrop(float deltaTime)
	{
		// Chopping starts only when the helper is within one unit of the stand spot and the farm
		// has room.
		if ((_helper._pPosition - _destination).sqrMagnitude < 1f)
		{
			if (!_ropeFarm._pIsFull)
			{
				_helper._pAnim.SetTrigger("ChopTrigger");
				_helper.FaceTowards(_ropeFarm.transform.position, 5f);
				SwitchState(EState.DROP_ROPE);
			}
		}
	}
	private void UpdateWoodDrop()
	{
		if (_ropeFarm._pIsFull)
		{
			_helper._pAnim.SetTrigger("IdleTrigger");
			// The idle wait is drawn from 1 to 3 seconds.
			_waitIdleTimer = UnityEngine.Random.Range(IDLE_WAIT_TIME_MIN,
				IDLE_WAIT_TIME_MAX);
			SwitchState(EState.IDLE);
		}
		else if ((_chopTimer += Time.deltaTime) >= _chopAnimTime)
		{
			_helper._pAnim.ResetTrigger("ChopTrigger");
			_helper._pAnim.SetTrigger("ChopTrigger");
			_ropeFarm.TakeHit(true);
			_chopCount++;
			_chopTimer = 0f;
		}
	}
	private void UpdateIdle()
	{
		// Work goes on once the farm has room again.
		if (!_ropeFarm._pIsFull)
		{
			_swingTimer = 0f;
			SwitchState(EState.WAIT_FOR_ROPE_DROP);
			return;
		}
		// Once the farm is full, the helper is held still and IdleTrigger is set every frame for 5
		// seconds; after that, only room in the farm changes the state.
		if (!((_swingTimer += Time.deltaTime) >= 5f))
		{
			_helper.UpdatePath(_destination, 0f);
			if (!((_waitIdleTimer += Time.deltaTime) >= 5f))
			{
				if (_ropeFarm._pIsFull)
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
		// Resets the helper's animator parameters on Finish or Abort so chop and idle triggers do
		// not carry into its next behaviour.
		_helper.ResetAnimatorParams();
	}
	public BehaviourHelperWorkRopeFarm()
	{
	}
}
