/*
 * Runs a helper character on the raft through swappable behaviours. When one behaviour finishes,
 * the next one depends on which it was: after a hit or a wheel ejection the helper goes back to
 * its work tile, and otherwise it roams the raft. The tool it shows follows the behaviour that
 * started. Kill releases its wheel seat and tile, removes it from the GameManager raft list and
 * hides it, and Initialise with parameters brings it back. Town hall visits hide the visual, stop
 * the nav agent and pay coins through HomeRaft.
 */
using UnityEngine;

public class Helper : CharacterBase
{
	public bool _pIsPoweringWheel
	{
		get
		{
			return _isPoweringWheel;
		}
	}

	public bool _pIsAtTownHall
	{
		get
		{
			return _isAtTownHall;
		}
	}

	public bool _pVisitedTownHall
	{
		get
		{
			return _hasVisitedTownHall;
		}
	}

	public int _pLeaveTownHallTime
	{
		get
		{
			return _timeToLeaveTownHall;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Captured before any speed change, so WalkNormalSpeed always restores the inspector speed
		// after WalkFastSpeed doubled it, e.g. 3 becomes 6 and back.
		_baseMoveSpeed = _moveSpeed;
		_animationEvents = GetComponentInChildren<AnimationEvents>();
		// Bat hits land through the animation's attack event; without this hook a swing would deal
		// no damage.
		if (_animationEvents != null)
			_animationEvents._OnAttack += OnAttack;

		InitialiseAndAddBehaviour<BehaviourHelperOpeningCutScene>(false);
		InitialiseAndAddBehaviour<BehaviourHelperWaitingToBeSaved>(true);
		InitialiseAndAddBehaviour<BehaviourHelperSave>(false);
		InitialiseAndAddBehaviour<BehaviourHelperMoveOnRaft>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkClaw>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkWheel>(true);
		InitialiseAndAddBehaviour<BehaviourPlayerPoweringWheel>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkArmory>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkHBDTrap>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkLeafTrap>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkWoodFarm>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkRopeFarm>(true);
		InitialiseAndAddBehaviour<BehaviourHelperWorkMetalFarm>(true);
		InitialiseAndAddBehaviour<BehaviourHelperLeftForDead>(true);
		InitialiseAndAddBehaviour<BehaviourHelperLeftForDeadOnSafeHaven>(true);
		InitialiseAndAddBehaviour<BehaviourBoardHelicopter>(true);
		InitialiseAndAddBehaviour<BehaviourRescued>(true);
		InitialiseAndAddBehaviour<BehaviourTakeDamage>(false);
		InitialiseAndAddBehaviour<BehaviourEjectFromWheel>(false);
		InitialiseAndAddBehaviour<BehaviourJumpToRaft>(false);
		InitialiseAndAddBehaviour<BehaviourCharacterLeaveSafeAreaCutScene>(false);

		// All carried items start hidden; OnBehaviourStart shows the one the started job uses.
		ToggleBatActive(false);
		ToggleAxeActive(false);
		ToggleHammerActive(false);
		ToggleHelpActive(false);
	}

	private void OnDestroy()
	{
		if (_animationEvents != null)
			_animationEvents._OnAttack -= OnAttack;
		// The helper leaves the GameManager raft list when destroyed, but only if that list is
		// set.
		if (GameManager._pHelpersOnRaft != null)
			GameManager._pHelpersOnRaft.Remove(this);
	}

	public override void OnBehaviourStart(BehaviourBase.EBehaviour behaviour)
	{
		// Each job shows its tool.
		ToggleBatActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_ARMORY);
		ToggleAxeActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_WOOD_FARM || behaviour == BehaviourBase.EBehaviour.HELPER_WORK_ROPE_FARM);
		ToggleHammerActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_METAL_FARM);
		// Set for both the player's wheel powering and the helper's wheel job; OnBehaviourFinish
		// clears it.
		_isPoweringWheel = behaviour == BehaviourBase.EBehaviour.POWERING_WHEEL || behaviour == BehaviourBase.EBehaviour.HELPER_WORK_WHEEL;
	}

	public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour)
	{
		// Tools and the wheel flag are cleared before the dead check, so even a killed helper
		// drops them.
		_isPoweringWheel = false;
		ToggleBatActive(false);
		ToggleAxeActive(false);
		ToggleHammerActive(false);
		// A dead helper starts nothing new.
		if (_pIsDead)
			return;
		switch (behaviour)
		{
			// Boarding leads straight into the rescued state, which, like waiting and being left
			// behind, ends with no follow-up.
			case BehaviourBase.EBehaviour.BOARD_HELICOPTER:
				TryStartBehaviour(BehaviourBase.EBehaviour.RESCUED);
				break;
			case BehaviourBase.EBehaviour.RESCUED:
			case BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED:
			case BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD:
			case BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD_ON_SAFE_HAVEN:
				break;
			case BehaviourBase.EBehaviour.TAKE_DAMAGE:
			case BehaviourBase.EBehaviour.EJECT_FROM_WHEEL:
				// Back to the job on the work tile, or free again.
				if (_workTile != null)
				{
					HelperAssigner assigner = _workTile.GetComponentInChildren<HelperAssigner>();
					// The job restarts with the same helper and tile-position parameters
					// HelperAssigner passes, and only if that start fails does the helper roam.
					if (assigner != null && TryStartBehaviour(assigner._pHelperBehaviour, new object[] { this, _workTile.transform.position }))
						break;
				}
				TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
				break;
			default:
				// A finished job, a save or a jump leaves the helper free on the raft.
				TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
				// Reported only on this path; coming back from a hit leaves the assignment as it
				// was.
				GameManager.HelperAssignmentChanged();
				break;
		}
	}

	public void WalkFastSpeed()
	{
		SetNavAgentSpeed(_baseMoveSpeed * FAST_SPEED_MULTIPLIER);
	}

	public void WalkNormalSpeed()
	{
		SetNavAgentSpeed(_baseMoveSpeed);
	}

	public void Initialise(BehaviourBase.EBehaviour initialBehaviour)
	{
		// The running behaviour is stopped and health refilled before the requested one starts, so
		// a reused helper begins whole.
		AbortCurrentBehaviour();
		_currentHealth = _maxHealth;
		TryStartBehaviour(initialBehaviour);
	}

	public void ExitTownHall()
	{
		// Without a town hall in the scene, the helper comes out where it went in.
		TownHall townHall = FindObjectOfType<TownHall>();
		if (townHall != null)
			_transform.position = townHall.GetEntranceObj().transform.position;
		_visual.gameObject.SetActive(true);
		_isAtTownHall = false;
		// Undoes EnterTownHall: the visual, the flag and the nav agent come back before roaming
		// starts.
		ToggleNavAgent(true);
		TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
	}

	public void EnterTownHall()
	{
		AbortCurrentBehaviour();
		ToggleNavAgent(false);
		_visual.gameObject.SetActive(false);
		_isAtTownHall = true;
		// Leave time is in whole seconds: entering at 12.7 s gives 12 + 5 = 17, read through
		// _pLeaveTownHallTime.
		_timeToLeaveTownHall = (int)Time.time + TOWN_HALL_STAY_TIME;
		// Every entry counts as a visit, so HomeRaft pays the visit coins again each time.
		VisitTownHall();
	}

	public void VisitTownHall()
	{
		_hasVisitedTownHall = true;
		HomeRaft homeRaft = FindObjectOfType<HomeRaft>();
		if (homeRaft != null)
			homeRaft.OnHelperVisitTownHall();
	}

	public void DropTrapLeaves(bool drop = true)
	{
		if (_leavesDropPfx != null)
			_leavesDropPfx.SetActive(drop);
	}

	public override void Kill()
	{
		// Repeated kills do nothing after the first.
		if (_isDead)
			return;
		_isDead = true;
		AbortCurrentBehaviour();
		// Leaving the wheel and clearing the work tile lets that tile's HelperAssigner free the
		// tile on its next LateUpdate.
		OnExitRaftWheel();
		OnAssignedWorkTile(null);
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_HELPER_DEAD, _pPosition);
		if (_deathPfx != null)
			Instantiate(_deathPfx, _pPosition, Quaternion.identity);
		GameManager._pHelpersOnRaft.Remove(this);
		GameManager.HelperAssignmentChanged();
		// Switched off last, after the sound and the effect have used its position; Initialise
		// clears the dead flag to bring it back.
		gameObject.SetActive(false);
	}

	public void ToggleBatActive(bool isActive)
	{
		if (_bat != null)
			_bat.SetActive(isActive);
	}

	public void ToggleAxeActive(bool isActive)
	{
		if (_axe != null)
			_axe.SetActive(isActive);
	}

	public void ToggleHammerActive(bool isActive)
	{
		if (_hammer != null)
			_hammer.SetActive(isActive);
	}

	public void ToggleJacketActive(bool isActive)
	{
		if (_jacket != null)
			_jacket.SetActive(isActive);
	}

	public void ToggleHelpActive(bool isActive)
	{
		if (_help != null)
			_help.SetActive(isActive);
	}

	public bool IsShowingHelp()
	{
		// Reads the object's own flag, so this stays true while a parent hides it.
		return _help != null && _help.activeSelf;
	}

	private void OnWorldResetBegin()
	{
		// Remembers whether the agent ran before the reset, so OnWorldResetEnd doesn't switch on
		// an agent that EnterTownHall had turned off.
		_wasAgentEnabledBeforeReset = _navMeshAgent != null && _navMeshAgent.enabled;
		ToggleNavAgent(false);
	}

	private void OnWorldResetEnd()
	{
		if (_wasAgentEnabledBeforeReset)
			ToggleNavAgent(true);
	}

	private void OnAttack()
	{
		// Called by the attack animation event; a swing with no living target does nothing.
		if (_enemy == null || _enemy._pIsDead)
			return;
		// The hit effect appears one unit above the enemy, then 50 damage is dealt with this
		// helper as the attacker.
		ObjectPool.AllocateZombieHitPfxFromPool(_enemy._pPosition + Vector3.up);
		_enemy.TakeDamage(BAT_DAMAGE, this);
	}

	public override void TakeDamage(int damage, CharacterBase attacker)
	{
		base.TakeDamage(damage, attacker);
		// At zero or below, the helper dies instead of reacting to the hit.
		if (_currentHealth <= 0)
		{
			Kill();
			return;
		}
		// A working claw or trap job reacts to the hit itself; a wheel throws the helper out.
		if (IsInWheel())
		{
			AbortCurrentBehaviour();
			TryStartBehaviour(BehaviourBase.EBehaviour.EJECT_FROM_WHEEL);
		}
	}

	private const string DEBUG_LOG_PREFIX = "[Helper] ";

	[SerializeField]
	private GameObject _deathPfx;

	[SerializeField]
	private GameObject _bat;

	[SerializeField]
	private GameObject _axe;

	[SerializeField]
	private GameObject _hammer;

	[SerializeField]
	private GameObject _jacket;

	[SerializeField]
	private GameObject _help;

	[SerializeField]
	private GameObject _leavesDropPfx;

	private AnimationEvents _animationEvents;

	private bool _isPoweringWheel;

	private bool _wasAgentEnabledBeforeReset;

	private bool _isAtTownHall;

	private bool _hasVisitedTownHall;

	private int _timeToLeaveTownHall;

	private float _baseMoveSpeed;

	private bool _isDead;

	private const float FAST_SPEED_MULTIPLIER = 2f;

	private const int TOWN_HALL_STAY_TIME = 5;

	private const int BAT_DAMAGE = 50;

	public override bool _pIsDead
	{
		get { return _isDead; }
	}

	/// <summary>
	/// GameManager starts a spawned or restored helper with no behaviour named: it roams the raft.
	/// </summary>
	public override void Initialise(object[] parameters)
	{
		_isDead = false;
		Initialise(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
	}
}
