/*
 * Keeps the home raft's level and helper counts in PlayerPrefs and opens tile groups as the level
 * grows. Each arriving helper raises the count. Once the count reaches the figure in the
 * GameManager table, the level goes up, the town hall is reconfigured and the newly opened groups
 * are initialised. A timed camera sequence then shows the town hall and after it the opened tiles,
 * blocking movement until it ends. World reset calls pass through to Raft.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HomeRaft : Raft, IWorldResetMember
{
	public TownHall _pTownHall
	{
		get
		{
			return _townHall;
		}
	}

	public int _pTownhallVisitCoinAmount
	{
		get
		{
			return _coinsGainedAtTownHall;
		}
	}

	private void Awake()
	{
		base.Awake();
		_unlockTileAnimGroup = new List<TileLevelLocked>();
		// Each group of tiles opens one home level after the one before.
		for (int i = 0; i < _tileLevels.Length; ++i)
		{
			// Group index i opens at level i + 1: with three groups they open at levels 1, 2 and
			// 3, and level 0 opens none.
			_tileLevels[i]._levelRequired = i + 1;
			_tileLevels[i]._unlockTile.SetLevelRequired(_tileLevels[i]._levelRequired);
		}
		Load();
	}

	private void Start()
	{
		RegisterWorldResetMember();
	}

	private void OnDestroy()
	{
		// Stops pending camera steps so they don't run on a destroyed raft.
		CancelInvoke();
		base.OnDestroy();
	}

	private void Update()
	{
		UpdateAgents();
	}

	public override void Initialise()
	{
		// No pop animation here: groups already open at the loaded level are shown unlocked
		// straight away.
		ConfigureRaftUnlocksByLevel(false);
		_townHall.ConfigureForLevel(_level);
		// The first visit finds wood by the workbench.
		if (!PlayerPrefs.HasKey(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL) && _woodPickupsWorkbenchSafeAreaPrefab != null)
			Instantiate(_woodPickupsWorkbenchSafeAreaPrefab, transform);
		Save();
	}

	public override int HelpersRequiredForPrevLevel()
	{
		// Level 0 needs none; otherwise it is the table entry for the level below.
		return _level == 0 ? 0 : GameManager.NTestMapping.survivors_for_homebase_level[_level - 1];
	}

	public override int HelpersRequiredForNextLevel()
	{
		// The count is cumulative across levels: with an entry of 5 and 3 helpers arrived, 2 are
		// needed; with 7 arrived, Max keeps it at 0.
		return Mathf.Max(0, GameManager.NTestMapping.survivors_for_homebase_level[_level] - _helpersAtHomeRaftCount);
	}

	public void OnHelperVisitTownHall()
	{
		++_helpersVisitedTownHallCount;
		CurrencyManager.AddCoin(_townHall.GetEntranceObj().transform.position, _pTownhallVisitCoinAmount);
		Save();
	}

	protected override void OnAddHelperToHomeRaft()
	{
		// Enough survivors level the home raft up: the town hall grows and more tiles open.
		++_helpersAtHomeRaftCount;
		// The town hall check stops _level from going past the last level the town hall can show.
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

	private void UpdateAgents()
	{
	}

	private void ConfigureRaftUnlocksByLevel(bool updateVisuals = false)
	{
		for (int i = 0; i < _tileLevels.Length; ++i)
		{
			unlockLevelGroup group = _tileLevels[i];
			bool isUnlocked = _level >= group._levelRequired;
			// Read before the group changes, so only groups that were closed until now get the
			// reveal.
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
				// If one level up opens several groups, all of them pop, but the camera and
				// particles go to the last one.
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

	private void CamTargetTownHall()
	{
		_pIsMovementBlocked = true;
		GameManager.FadeJoystick(0f, CAM_FADE_TIME, false);
		GameManager.PanFollowCameraToTarget(_townHall._camTargetTransform, CAM_HOLD_TIME);
		// Timeline: the town hall for 2 s, then the opened tiles for 2 s, then movement returns, 4
		// s in all; with nothing opened, movement returns after 2 s.
		Invoke(nameof(CamTargetUnlockTile), CAM_HOLD_TIME);
	}

	private void AllowPlayerMovement()
	{
		_pIsMovementBlocked = false;
		_animateLevelUp = false;
		GameManager.FadeJoystick(1f, CAM_FADE_TIME);
	}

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
		// Cleared so the next level up starts with an empty reveal.
		_unlockLevelGroup = null;
	}

	public void AddWeaponsLabResources(Tile targetTile)
	{
		// Once only: wood left by the weapons lab.
		if (_addedWeaponsLabResources || _woodPickupsWeaponsLabSafeAreaPrefab == null)
			return;

		// The flag lives only in memory, so this runs once per raft instance.
		_addedWeaponsLabResources = true;
		Instantiate(_woodPickupsWeaponsLabSafeAreaPrefab, targetTile.transform.position, targetTile.transform.rotation);
	}

	private void Load()
	{
		// Missing keys read as 0, so a first run starts at level 0 with no helpers counted.
		_level = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, 0);
		_helpersAtHomeRaftCount = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_COUNT, 0);
		_helpersVisitedTownHallCount = PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_VISITED_TOWNHALL_COUNT, 0);
	}

	private void Save()
	{
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, _level);
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_COUNT, _helpersAtHomeRaftCount);
		PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_HELPER_VISITED_TOWNHALL_COUNT, _helpersVisitedTownHallCount);
	}

	/// <summary>
	/// These pass the world reset interface calls through to Raft.
	/// </summary>
	public void RegisterWorldResetMember()
	{
		base.RegisterWorldResetMember();
	}

	public void UnRegisterWorldResetMember()
	{
		base.UnRegisterWorldResetMember();
	}

	public void ResetWorldPosition(float offsetPosition)
	{
		base.ResetWorldPosition(offsetPosition);
	}

	private const string DEBUG_LOG_PREFIX = "[HomeRaft] ";

	/// <summary> How long the camera holds on the town hall, then on the tiles it opened. </summary>
	private const float CAM_HOLD_TIME = 2f;

	private const float CAM_FADE_TIME = 0.25f;

	[SerializeField]
	private TownHall _townHall;

	[SerializeField]
	private HomeRaft.unlockLevelGroup[] _tileLevels;

	[SerializeField]
	private ParticleSystem _unlockPfx;

	[SerializeField]
	private GameObject _woodPickupsWorkbenchSafeAreaPrefab;

	[SerializeField]
	private GameObject _woodPickupsWeaponsLabSafeAreaPrefab;

	[Header("World reset")]
	[SerializeField]
	private int _coinsGainedAtTownHall;

	private HomeRaft.unlockLevelGroup _unlockLevelGroup;

	private List<TileLevelLocked> _unlockTileAnimGroup;

	private bool _animateLevelUp;

	private bool _addedWeaponsLabResources;

	[Serializable]
	private class unlockLevelGroup
	{
		public GameObject _group;

		public TileLevelLocked _unlockTile;

		[HideInInspector]
		public int _levelRequired;
	}
}
