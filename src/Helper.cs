using UnityEngine;

// Token: 0x020000E3 RID: 227
public class Helper : CharacterBase
{
	// Token: 0x1700011B RID: 283
	// (get) Token: 0x0600065D RID: 1629 RVA: 0x0126C4FC File Offset: 0x0126C4FC
	public bool _pIsPoweringWheel
	{
		get
		{
			return _isPoweringWheel;
		}
	}

	// Token: 0x1700011C RID: 284
	// (get) Token: 0x0600065E RID: 1630 RVA: 0x0126C504 File Offset: 0x0126C504
	public bool _pIsAtTownHall
	{
		get
		{
			return _isAtTownhall;
		}
	}

	// Token: 0x1700011D RID: 285
	// (get) Token: 0x0600065F RID: 1631 RVA: 0x0126C50C File Offset: 0x0126C50C
	public bool _pVisitedTownHall
	{
		get
		{
			return _hasVisitedTownHall;
		}
	}

	// Token: 0x1700011E RID: 286
	// (get) Token: 0x06000660 RID: 1632 RVA: 0x0126C514 File Offset: 0x0126C514
	public int _pLeaveTownHallTime
	{
		get
		{
			return _timeToLeaveTownHall;
		}
	}

	// Token: 0x06000661 RID: 1633 RVA: 0x0126C51C File Offset: 0x0126C51C
	protected override void Awake()
	{
		base.Awake();
		_baseMoveSpeed = _moveSpeed;
		_animationEvents = GetComponentInChildren<AnimationEvents>();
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

		ToggleBatActive(false);
		ToggleAxeActive(false);
		ToggleHammerActive(false);
		ToggleHelpActive(false);
	}

	// Token: 0x06000662 RID: 1634 RVA: 0x0126CB54 File Offset: 0x0126CB54
	private void OnDestroy()
	{
		if (_animationEvents != null)
			_animationEvents._OnAttack -= OnAttack;
		if (GameManager._pHelpersOnRaft != null)
			GameManager._pHelpersOnRaft.Remove(this);
	}

	// Token: 0x06000663 RID: 1635 RVA: 0x0126CC40 File Offset: 0x0126CC40
	public override void OnBehaviourStart(BehaviourBase.EBehaviour behaviour)
	{
		// Each job shows its tool.
		ToggleBatActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_ARMORY);
		ToggleAxeActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_WOOD_FARM || behaviour == BehaviourBase.EBehaviour.HELPER_WORK_ROPE_FARM);
		ToggleHammerActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_METAL_FARM);
		_isPoweringWheel = behaviour == BehaviourBase.EBehaviour.POWERING_WHEEL || behaviour == BehaviourBase.EBehaviour.HELPER_WORK_WHEEL;
	}

	// Token: 0x06000664 RID: 1636 RVA: 0x0126CD30 File Offset: 0x0126CD30
	public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour)
	{
		_isPoweringWheel = false;
		ToggleBatActive(false);
		ToggleAxeActive(false);
		ToggleHammerActive(false);
		if (_pIsDead)
			return;
		switch (behaviour)
		{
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
					if (assigner != null && TryStartBehaviour(assigner._pHelperBehaviour, new object[] { this, _workTile.transform.position }))
						break;
				}
				TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
				break;
			default:
				// A finished job, a save or a jump leaves the helper free on the raft.
				TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
				GameManager.HelperAssignmentChanged();
				break;
		}
	}

	// Token: 0x06000665 RID: 1637 RVA: 0x0126CD88 File Offset: 0x0126CD88
	public void WalkFastSpeed()
	{
		SetNavAgentSpeed(_baseMoveSpeed * FAST_SPEED_MULTIPLIER);
	}

	// Token: 0x06000666 RID: 1638 RVA: 0x0126CD9C File Offset: 0x0126CD9C
	public void WalkNormalSpeed()
	{
		SetNavAgentSpeed(_baseMoveSpeed);
	}

	// Token: 0x06000667 RID: 1639 RVA: 0x0126CDA8 File Offset: 0x0126CDA8
	public void Initialise(BehaviourBase.EBehaviour initialBehaviour)
	{
		AbortCurrentBehaviour();
		_currentHealth = _maxHealth;
		TryStartBehaviour(initialBehaviour);
	}

	// Token: 0x06000668 RID: 1640 RVA: 0x0126CDB8 File Offset: 0x0126CDB8
	public void ExitTownHall()
	{
		TownHall townHall = FindObjectOfType<TownHall>();
		if (townHall != null)
			_transform.position = townHall.GetEntranceObj().transform.position;
		_visual.gameObject.SetActive(true);
		_isAtTownhall = false;
		ToggleNavAgent(true);
		TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
	}

	// Token: 0x06000669 RID: 1641 RVA: 0x0126CED4 File Offset: 0x0126CED4
	public void EnterTownHall()
	{
		AbortCurrentBehaviour();
		ToggleNavAgent(false);
		_visual.gameObject.SetActive(false);
		_isAtTownhall = true;
		_timeToLeaveTownHall = (int)Time.time + TOWN_HALL_STAY_TIME;
		VisitTownHall();
	}

	// Token: 0x0600066A RID: 1642 RVA: 0x0126CF84 File Offset: 0x0126CF84
	public void VisitTownHall()
	{
		_hasVisitedTownHall = true;
		HomeRaft homeRaft = FindObjectOfType<HomeRaft>();
		if (homeRaft != null)
			homeRaft.OnHelperVisitTownHall();
	}

	// Token: 0x0600066B RID: 1643 RVA: 0x0126CF90 File Offset: 0x0126CF90
	public void DropTrapLeaves(bool drop = true)
	{
		if (_leavesDropPfx != null)
			_leavesDropPfx.SetActive(drop);
	}

	// Token: 0x0600066C RID: 1644 RVA: 0x0126CFB0 File Offset: 0x0126CFB0
	public override void Kill()
	{
		if (_isDead)
			return;
		_isDead = true;
		AbortCurrentBehaviour();
		OnExitRaftWheel();
		OnAssignedWorkTile(null);
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_HELPER_DEAD, _pPosition);
		if (_deathPfx != null)
			Instantiate(_deathPfx, _pPosition, Quaternion.identity);
		GameManager._pHelpersOnRaft.Remove(this);
		GameManager.HelperAssignmentChanged();
		gameObject.SetActive(false);
	}

	// Token: 0x0600066D RID: 1645 RVA: 0x0126C9A4 File Offset: 0x0126C9A4
	public void ToggleBatActive(bool isActive)
	{
		if (_bat != null)
			_bat.SetActive(isActive);
	}

	// Token: 0x0600066E RID: 1646 RVA: 0x0126D064 File Offset: 0x0126D064
	public void ToggleAxeActive(bool isActive)
	{
		if (_axe != null)
			_axe.SetActive(isActive);
	}

	// Token: 0x0600066F RID: 1647 RVA: 0x0126D148 File Offset: 0x0126D148
	public void ToggleHammerActive(bool isActive)
	{
		if (_hammer != null)
			_hammer.SetActive(isActive);
	}

	// Token: 0x06000670 RID: 1648 RVA: 0x0126D22C File Offset: 0x0126D22C
	public void ToggleJacketActive(bool isActive)
	{
		if (_jacket != null)
			_jacket.SetActive(isActive);
	}

	// Token: 0x06000671 RID: 1649 RVA: 0x0126CA84 File Offset: 0x0126CA84
	public void ToggleHelpActive(bool isActive)
	{
		if (_help != null)
			_help.SetActive(isActive);
	}

	// Token: 0x06000672 RID: 1650 RVA: 0x0126D24C File Offset: 0x0126D24C
	public bool IsShowingHelp()
	{
		return _help != null && _help.activeSelf;
	}

	// Token: 0x06000673 RID: 1651 RVA: 0x0126D2E0 File Offset: 0x0126D2E0
	private void OnWorldResetBegin()
	{
		_wasAgentEnabledBeforeReset = _navMeshAgent != null && _navMeshAgent.enabled;
		ToggleNavAgent(false);
	}

	// Token: 0x06000674 RID: 1652 RVA: 0x0126D394 File Offset: 0x0126D394
	private void OnWorldResetEnd()
	{
		if (_wasAgentEnabledBeforeReset)
			ToggleNavAgent(true);
	}

	// Token: 0x06000675 RID: 1653 RVA: 0x0126D458 File Offset: 0x0126D458
	private void OnAttack()
	{
		if (_enemy == null || _enemy._pIsDead)
			return;
		ObjectPool.AllocateZombieHitPfxFromPool(_enemy._pPosition + Vector3.up);
		_enemy.TakeDamage(BAT_DAMAGE, this);
	}

	// Token: 0x06000676 RID: 1654 RVA: 0x0126D510 File Offset: 0x0126D510
	public override void TakeDamage(int damage, CharacterBase attacker)
	{
		base.TakeDamage(damage, attacker);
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

	// Token: 0x0400051B RID: 1307
	private const string DEBUG_LOG_PREFIX = "[Helper] ";

	// Token: 0x0400051C RID: 1308
	[SerializeField]
	private GameObject _deathPfx;

	// Token: 0x0400051D RID: 1309
	[SerializeField]
	private GameObject _bat;

	// Token: 0x0400051E RID: 1310
	[SerializeField]
	private GameObject _axe;

	// Token: 0x0400051F RID: 1311
	[SerializeField]
	private GameObject _hammer;

	// Token: 0x04000520 RID: 1312
	[SerializeField]
	private GameObject _jacket;

	// Token: 0x04000521 RID: 1313
	[SerializeField]
	private GameObject _help;

	// Token: 0x04000522 RID: 1314
	[SerializeField]
	private GameObject _leavesDropPfx;

	// Token: 0x04000523 RID: 1315
	private AnimationEvents _animationEvents;

	// Token: 0x04000524 RID: 1316
	private bool _isPoweringWheel;

	// Token: 0x04000525 RID: 1317
	private bool _wasAgentEnabledBeforeReset;

	// Token: 0x04000526 RID: 1318
	private bool _isAtTownhall;

	// Token: 0x04000527 RID: 1319
	private bool _hasVisitedTownHall;

	// Token: 0x04000528 RID: 1320
	private int _timeToLeaveTownHall;

	// Token: 0x04000529 RID: 1321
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
