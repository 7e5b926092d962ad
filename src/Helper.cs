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
			return default(bool);
		}
	}

	// Token: 0x1700011C RID: 284
	// (get) Token: 0x0600065E RID: 1630 RVA: 0x0126C504 File Offset: 0x0126C504
	public bool _pIsAtTownHall
	{
		get
		{
			return default(bool);
		}
	}

	// Token: 0x1700011D RID: 285
	// (get) Token: 0x0600065F RID: 1631 RVA: 0x0126C50C File Offset: 0x0126C50C
	public bool _pVisitedTownHall
	{
		get
		{
			return default(bool);
		}
	}

	// Token: 0x1700011E RID: 286
	// (get) Token: 0x06000660 RID: 1632 RVA: 0x0126C514 File Offset: 0x0126C514
	public int _pLeaveTownHallTime
	{
		get
		{
			return default(int);
		}
	}

	// Token: 0x06000661 RID: 1633 RVA: 0x0126C51C File Offset: 0x0126C51C
	protected override void Awake()
	{
	}

	// Token: 0x06000662 RID: 1634 RVA: 0x0126CB54 File Offset: 0x0126CB54
	private void OnDestroy()
	{
	}

	// Token: 0x06000663 RID: 1635 RVA: 0x0126CC40 File Offset: 0x0126CC40
	public override void OnBehaviourStart(BehaviourBase.EBehaviour behaviour)
	{
	}

	// Token: 0x06000664 RID: 1636 RVA: 0x0126CD30 File Offset: 0x0126CD30
	public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour)
	{
	}

	// Token: 0x06000665 RID: 1637 RVA: 0x0126CD88 File Offset: 0x0126CD88
	public void WalkFastSpeed()
	{
	}

	// Token: 0x06000666 RID: 1638 RVA: 0x0126CD9C File Offset: 0x0126CD9C
	public void WalkNormalSpeed()
	{
	}

	// Token: 0x06000667 RID: 1639 RVA: 0x0126CDA8 File Offset: 0x0126CDA8
	public void Initialise(BehaviourBase.EBehaviour initialBehaviour)
	{
	}

	// Token: 0x06000668 RID: 1640 RVA: 0x0126CDB8 File Offset: 0x0126CDB8
	public void ExitTownHall()
	{
	}

	// Token: 0x06000669 RID: 1641 RVA: 0x0126CED4 File Offset: 0x0126CED4
	public void EnterTownHall()
	{
	}

	// Token: 0x0600066A RID: 1642 RVA: 0x0126CF84 File Offset: 0x0126CF84
	public void VisitTownHall()
	{
	}

	// Token: 0x0600066B RID: 1643 RVA: 0x0126CF90 File Offset: 0x0126CF90
	public void DropTrapLeaves(bool drop = true)
	{
	}

	// Token: 0x0600066C RID: 1644 RVA: 0x0126CFB0 File Offset: 0x0126CFB0
	public override void Kill()
	{
	}

	// Token: 0x0600066D RID: 1645 RVA: 0x0126C9A4 File Offset: 0x0126C9A4
	public void ToggleBatActive(bool isActive)
	{
	}

	// Token: 0x0600066E RID: 1646 RVA: 0x0126D064 File Offset: 0x0126D064
	public void ToggleAxeActive(bool isActive)
	{
	}

	// Token: 0x0600066F RID: 1647 RVA: 0x0126D148 File Offset: 0x0126D148
	public void ToggleHammerActive(bool isActive)
	{
	}

	// Token: 0x06000670 RID: 1648 RVA: 0x0126D22C File Offset: 0x0126D22C
	public void ToggleJacketActive(bool isActive)
	{
	}

	// Token: 0x06000671 RID: 1649 RVA: 0x0126CA84 File Offset: 0x0126CA84
	public void ToggleHelpActive(bool isActive)
	{
	}

	// Token: 0x06000672 RID: 1650 RVA: 0x0126D24C File Offset: 0x0126D24C
	public bool IsShowingHelp()
	{
		return default(bool);
	}

	// Token: 0x06000673 RID: 1651 RVA: 0x0126D2E0 File Offset: 0x0126D2E0
	private void OnWorldResetBegin()
	{
	}

	// Token: 0x06000674 RID: 1652 RVA: 0x0126D394 File Offset: 0x0126D394
	private void OnWorldResetEnd()
	{
	}

	// Token: 0x06000675 RID: 1653 RVA: 0x0126D458 File Offset: 0x0126D458
	private void OnAttack()
	{
	}

	// Token: 0x06000676 RID: 1654 RVA: 0x0126D510 File Offset: 0x0126D510
	public override void TakeDamage(int damage, CharacterBase attacker)
	{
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
}
