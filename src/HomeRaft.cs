using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// Token: 0x020000E5 RID: 229
public class HomeRaft : Raft, IWorldResetMember
{
	// Token: 0x17000120 RID: 288
	// (get) Token: 0x06000684 RID: 1668 RVA: 0x01276430 File Offset: 0x01276430
	public TownHall _pTownHall
	{
		get
		{
			return _townHall;
		}
	}

	// Token: 0x17000121 RID: 289
	// (get) Token: 0x06000685 RID: 1669 RVA: 0x01276438 File Offset: 0x01276438
	public int _pTownhallVisitCoinAmount
	{
		get
		{
			return _coinsGainedAtTownHall;
		}
	}

	// Token: 0x06000686 RID: 1670 RVA: 0x01276440 File Offset: 0x01276440
	private void Awake()
	{
		base.Awake();
		_unlockTileAnimGroup = new List<TileLevelLocked>();
		// Each group of tiles opens one home level after the one before.
		for (int i = 0; i < _tileLevels.Length; ++i)
		{
			_tileLevels[i]._levelRequired = i + 1;
			_tileLevels[i]._unlockTile.SetLevelRequired(_tileLevels[i]._levelRequired);
		}
		Load();
	}

	// Token: 0x06000687 RID: 1671 RVA: 0x012765C4 File Offset: 0x012765C4
	private void Start()
	{
		RegisterWorldResetMember();
	}

	// Token: 0x06000688 RID: 1672 RVA: 0x012765C8 File Offset: 0x012765C8
	private void OnDestroy()
	{
		CancelInvoke();
		base.OnDestroy();
	}

	// Token: 0x06000689 RID: 1673 RVA: 0x01276630 File Offset: 0x01276630
	private void Update()
	{
		UpdateAgents();
	}

	// Token: 0x0600068A RID: 1674 RVA: 0x01276638 File Offset: 0x01276638
	public override void Initialise()
	{
		ConfigureRaftUnlocksByLevel(false);
		_townHall.ConfigureForLevel(_level);
		// The first visit finds wood by the workbench.
		if (!PlayerPrefs.HasKey(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL) && _woodPickupsWorkbenchSafeAreaPrefab != null)
			Instantiate(_woodPickupsWorkbenchSafeAreaPrefab, transform);
		Save();
	}

	// Token: 0x0600068B RID: 1675 RVA: 0x01276D9C File Offset: 0x01276D9C
	public override int HelpersRequiredForPrevLevel()
	{
		return _level == 0 ? 0 : GameManager.NTestMapping.survivors_for_homebase_level[_level - 1];
	}

	// Token: 0x0600068C RID: 1676 RVA: 0x01276EC8 File Offset: 0x01276EC8
	public override int HelpersRequiredForNextLevel()
	{
		return Mathf.Max(0, GameManager.NTestMapping.survivors_for_homebase_level[_level] - _helpersAtHomeRaftCount);
	}

	// Token: 0x0600068D RID: 1677 RVA: 0x01276FEC File Offset: 0x01276FEC
	public void OnHelperVisitTownHall()
	{
		++_helpersVisitedTownHallCount;
		CurrencyManager.AddCoin(_townHall.GetEntranceObj().transform.position, _pTownhallVisitCoinAmount);
		Save();
	}

	// Token: 0x0600068E RID: 1678 RVA: 0x012770D0 File Offset: 0x012770D0
	protected override void OnAddHelperToHomeRaft()
	{
		// Enough survivors level the home raft up: the town hall grows and more tiles open.
		++_helpersAtHomeRaftCount;
		if (HelpersRequiredForNextLevel() <= 0 && !_townHall.AllLevelsUnlocked())
		{
			++_level;
			_animateLevelUp = true;
			CamTargetTownHall();
			_townHall.ConfigureForLevel(_level, true);
			ConfigureRaftUnlocksByLevel(true);
		}
		Save();
	}

	// Token: 0x0600068F RID: 1679 RVA: 0x01276634 File Offset: 0x01276634
	private void UpdateAgents()
	{
	}

	// Token: 0x06000690 RID: 1680 RVA: 0x0127681C File Offset: 0x0127681C
	private void ConfigureRaftUnlocksByLevel(bool updateVisuals = false)
	{
		for (int i = 0; i < _tileLevels.Length; ++i)
		{
			unlockLevelGroup group = _tileLevels[i];
			bool isUnlocked = _level >= group._levelRequired;
			bool wasUnlocked = group._unlockTile.GetIsUnlocked();
			group._group.SetActive(isUnlocked);
			group._unlockTile.SetLevelText(group._levelRequired.ToString());
			if (!isUnlocked)
				group._unlockTile.LockedByLevel();
			else if (updateVisuals && !wasUnlocked)
			{
				// Opened by this level up: shown once the camera gets there. Its tiles, asleep until
				// now, take their saved state and join the game's tiles.
				_unlockLevelGroup = group;
				_unlockTileAnimGroup.Add(group._unlockTile);
				foreach (Tile tile in group._group.GetComponentsInChildren<Tile>())
				{
					tile.Initialise();
					GameManager.UpdateTileRef(tile, tile, tile._pSpawnType, tile._pTileType);
				}
			}
			else
				group._unlockTile.UnlockedByLevel();
		}
	}

	// Token: 0x06000691 RID: 1681 RVA: 0x012773EC File Offset: 0x012773EC
	private void CamTargetTownHall()
	{
		_pIsMovementBlocked = true;
		GameManager.FadeJoystick(0f, CAM_FADE_TIME, false);
		GameManager.PanFollowCameraToTarget(_townHall._camTargetTransform, CAM_HOLD_TIME);
		Invoke(nameof(CamTargetUnlockTile), CAM_HOLD_TIME);
	}

	// Token: 0x06000692 RID: 1682 RVA: 0x01277918 File Offset: 0x01277918
	private void AllowPlayerMovement()
	{
		_pIsMovementBlocked = false;
		_animateLevelUp = false;
		GameManager.FadeJoystick(1f, CAM_FADE_TIME);
	}

	// Token: 0x06000693 RID: 1683 RVA: 0x0127797C File Offset: 0x0127797C
	private void CamTargetUnlockTile()
	{
		if (_unlockLevelGroup == null)
		{
			AllowPlayerMovement();
			return;
		}

		GameManager.PanFollowCameraToTarget(_unlockLevelGroup._unlockTile.transform, CAM_HOLD_TIME);
		UnlockLevelGroupTiles();
		Invoke(nameof(AllowPlayerMovement), CAM_HOLD_TIME);
	}

	// Token: 0x06000694 RID: 1684 RVA: 0x012774C0 File Offset: 0x012774C0
	private void UnlockLevelGroupTiles()
	{
		if (_unlockPfx != null)
		{
			_unlockPfx.transform.position = _unlockLevelGroup._group.transform.position;
			_unlockPfx.Play();
		}
		foreach (TileLevelLocked tile in _unlockTileAnimGroup)
		{
			tile.UnlockedByLevel();
			tile.DoScalePopAnimation();
		}
		_unlockTileAnimGroup.Clear();
		_unlockLevelGroup = null;
	}

	// Token: 0x06000695 RID: 1685 RVA: 0x01277A08 File Offset: 0x01277A08
	public void AddWeaponsLabResources(Tile targetTile)
	{
		// Once only: wood left by the weapons lab.
		if (_addedWeaponsLabResources || _woodPickupsWeaponsLabSafeAreaPrefab == null)
			return;

		_addedWeaponsLabResources = true;
		Instantiate(_woodPickupsWeaponsLabSafeAreaPrefab, targetTile.transform.position, targetTile.transform.rotation);
	}

	// Token: 0x06000696 RID: 1686 RVA: 0x0127653C File Offset: 0x0127653C
	private void Load()
	{
		_level = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, 0);
		_helpersAtHomeRaftCount = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_COUNT, 0);
		_helpersVisitedTownHallCount = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_VISITED_TOWNHALL_COUNT, 0);
	}

	// Token: 0x06000697 RID: 1687 RVA: 0x01276FFC File Offset: 0x01276FFC
	private void Save()
	{
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, _level);
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_COUNT, _helpersAtHomeRaftCount);
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_VISITED_TOWNHALL_COUNT, _helpersVisitedTownHallCount);
	}

	// Token: 0x06000698 RID: 1688 RVA: 0x012764D8 File Offset: 0x012764D8
	public void RegisterWorldResetMember()
	{
		base.RegisterWorldResetMember();
	}

	// Token: 0x06000699 RID: 1689 RVA: 0x012765CC File Offset: 0x012765CC
	public void UnRegisterWorldResetMember()
	{
		base.UnRegisterWorldResetMember();
	}

	// Token: 0x0600069A RID: 1690 RVA: 0x01277B08 File Offset: 0x01277B08
	public void ResetWorldPosition(float offsetPosition)
	{
		base.ResetWorldPosition(offsetPosition);
	}

	// Token: 0x04000532 RID: 1330
	private const string DEBUG_LOG_PREFIX = "[HomeRaft] ";

	/// <summary> How long the camera holds on the town hall, then on the tiles it opened. </summary>
	private const float CAM_HOLD_TIME = 2f;

	private const float CAM_FADE_TIME = 0.25f;

	// Token: 0x04000533 RID: 1331
	[SerializeField]
	private TownHall _townHall;

	// Token: 0x04000534 RID: 1332
	[SerializeField]
	private HomeRaft.unlockLevelGroup[] _tileLevels;

	// Token: 0x04000535 RID: 1333
	[SerializeField]
	private ParticleSystem _unlockPfx;

	// Token: 0x04000536 RID: 1334
	[SerializeField]
	private GameObject _woodPickupsWorkbenchSafeAreaPrefab;

	// Token: 0x04000537 RID: 1335
	[SerializeField]
	private GameObject _woodPickupsWeaponsLabSafeAreaPrefab;

	// Token: 0x04000538 RID: 1336
	[Header("World reset")]
	[SerializeField]
	private int _coinsGainedAtTownHall;

	// Token: 0x04000539 RID: 1337
	private HomeRaft.unlockLevelGroup _unlockLevelGroup;

	// Token: 0x0400053A RID: 1338
	private List<TileLevelLocked> _unlockTileAnimGroup;

	// Token: 0x0400053B RID: 1339
	private bool _animateLevelUp;

	// Token: 0x0400053C RID: 1340
	private bool _addedWeaponsLabResources;

	// Token: 0x020000E6 RID: 230
	[Serializable]
	private class unlockLevelGroup
	{
		// Token: 0x0400053D RID: 1341
		public GameObject _group;

		// Token: 0x0400053E RID: 1342
		public TileLevelLocked _unlockTile;

		// Token: 0x0400053F RID: 1343
		[HideInInspector]
		public int _levelRequired;
	}
}
