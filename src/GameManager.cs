using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Cinemachine;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using Object = System.Object;
using System.Linq;
using Random = UnityEngine.Random;
using System;
using UnityEngine.AI;

public partial class GameManager : InitialisationObject
{
  #region constants

    private const string DEBUG_LOG_PREFIX = "[GameManager] ";
  
    // Input
    private const string JOYSTICK_NAME = "Joystick";
    
    // Save keys.
    private const string SK_SHOWN_OPENING_CUT_SCENE = "gm-hdocs";
    private const string SK_SHOWN_SAFE_AREA_ARRIVING_CUT_SCENE = "gm-hdsaacs"; 

    // Terrain.
    private const float TERRAIN_SECTION_LENGTH = 100f;
    private const int TERRAIN_SECTIONS_AHEAD = 3;

    // Cut scenes.
    private const float CUT_SCENE_SHOT_TIME = 2f;
    private const float CUT_SCENE_FADE_TIME = 0.5f;
    private const int OPENING_CUT_SCENE_ZOMBIES = 3;

  #endregion
  
  #region enums
  /// <summary>
  /// NULL comes first, so the zero default of _gameState reads as NULL before any state is set.
  /// </summary>
  public enum EGameState
  {
    NULL,
    OPENING_CUTSCENE,
    RESUME_LEVEL,           // Changes upon arriving safe haven
    RESUME_SAFE_AREA,       // Changes upon exiting safe haven
    MOVE_RAFT,
    SAFE_HAVEN,
    HELICOPTER_RESCUE,      // Rescuing survivors. This is risky as defenders break off to kill the helocopter instead
    LOAD_NEXT_LEVEL,
    LOAD_RANDOM_LEVEL,      // How did you die :-(
    LOAD_CURRENT_LEVEL,     // Used to restart better optimised after getting rescued.
    HOME_SAFE_AREA,
    HELICOPTER_ARRIVE_HOME_SAFE_AREA,
    HELICOPTER_LEAVE_HOME_SAFE_AREA,
  }

  /// <summary>
  /// Unity serialises the _camera field of CameraParams as the member's integer. Reordering or
  /// inserting members changes which camera each entry refers to.
  /// </summary>
  public enum ECamera
  {
    FOLLOW,
    WHEEL,
    OPENING_CUT_SCENE_1,
    OPENING_CUT_SCENE_2,
    RESCUE_CUT_SCENE_1,
    RESCUE_CUT_SCENE_2,
    RESCUE_CUT_SCENE_3,
    RESCUE_CUT_SCENE_4,
    OPENING_CUT_SCENE_3,
    HOOK,
  }
  #endregion //enums

  #region param_classes
  /// <summary>
  /// InitialisePool readies the pool set up in the inspector (an entry with none gets an empty
  /// one). InitialisePool must run before any allocate or return.
  /// </summary>
  [System.Serializable]
  public class ParamBase
  {
    public PrefabPool _prefabPool;
    
    public void InitialisePool(bool bypassAnyShuffling = false)
    {
      if (_prefabPool == null)
        _prefabPool = new PrefabPool();
      _prefabPool.Initialise();
    }
    
    public GameObject AllocateFromPool()
    {
      return _prefabPool.AllocateObject();
    }
    
    public void ReturnToPool(GameObject obj)
    {
      _prefabPool.FreeObject(obj);
    }
  }
  
  [System.Serializable]
  public class BiomeParams : ParamBase
  {
    public GlobalDefines.EBiomeType _biome;
    public GameObject _startTerrain;
    public Color _fogColour;
  }

  [System.Serializable]
  public class RaftParam
  {
    public GlobalDefines.EBiomeType _biome;
    public GameObject _raftPrefab;
  }
  
  // These are the type of raft that will be built on any beacon over land for a biome.
  [System.Serializable]
  public class RaftParams
  {
    public GameObject _raftPrefab;
    public GameObject[] _safeHavenPrefabs;
  }
  
  [System.Serializable]
  public class ResourceParams : ParamBase
  {
    public GlobalDefines.EResourceType _resourceType;
    public Sprite _icon;
  }

  [System.Serializable]
  public class BlueprintParams
  {
    public GameObject _prefab;
    [HideInInspector] public Tile.BlueprintAttributes _pWorkbenchAttributes;
    [HideInInspector] public TileSpawner.TileType _pTileType;
    public Sprite _icon;
    public Tile.ResourceRequirement[] _resources;

    /// <summary> Reads the blueprint's workbench details and tile type from its prefab. </summary>
    public void Initialise()
    {
      Tile tile = _prefab.GetComponent<Tile>();
      _pWorkbenchAttributes = tile._workbenchAttributes;
      _pTileType = tile._pTileType;
      int workbenchCost = _pTileType == TileSpawner.TileType.Magnet ? NTestMapping.magnet_workbench_cost : (_pTileType == TileSpawner.TileType.HPDTrap ? NTestMapping.hbd_workbench_cost : (_pTileType == TileSpawner.TileType.Treadmill ? NTestMapping.treadmill_workbench_cost : (_pTileType == TileSpawner.TileType.LeafPile ? NTestMapping.leaf_trap_workbench_cost : 0)));
      if (_pWorkbenchAttributes != null && workbenchCost > 0)
        _pWorkbenchAttributes._workbenchCost = workbenchCost;
    }
  }

  [System.Serializable]
  public class CameraParams
  {
    public ECamera _camera;
    public CinemachineVirtualCamera _virtualCamera;
  }

    /// <summary>
    /// Static tuning values. Per-raft arrays are indexed by _currentRaftIndex and per-haven arrays
    /// by _currentSafeHavenIndex, so each must be longer than the highest index reached.
    /// </summary>
    public static class NTestMapping
    {
        public static int resource_chest_reward_amount;
        public static int coin_reward_at_wood_shop;  
        public static int coin_reward_at_rope_shop;  
        public static int coin_reward_at_metal_shop; 
        public static int resource_per_coin_reward_at_wood_shop;
        public static int resource_per_coin_reward_at_rope_shop; 
        public static int resource_per_coin_reward_at_metal_shop;
    
        public static float zombie_board_time_stationary_multiplier;
        public static float zombie_board_time_moving_multiplier;
        public static float zombie_board_time_ftue_multiplier;
        public static float[] raft_tile_cost_multiplier;
    
        public static int percent_wood_drop_weight;
        public static int percent_metal_drop_weight;
        public static int percent_rope_drop_weight;
    
        public static int tree_wood_drops_per_min;
        public static float zombies_spiked_per_coin_multiplier;
    
        // Workbenches
        public static int magnet_workbench_cost;
        public static int hbd_workbench_cost;
        public static int treadmill_workbench_cost;
        public static int leaf_trap_workbench_cost;
        public static int seconds_per_tree_farm_drop;
    
        public static int seconds_per_magnet_metal_attract;
        public static float claw_resource_collection_rate; 
    
        public static int[] safe_haven_wood_allowance;
        public static int[] safe_haven_metal_allowance;
        public static int[] safe_haven_rope_allowance;
    
        public static int[,] raft_goal_ids;
        public static float[] raft_reward_multiplier;
    
        public static bool auto_rescue_on_sos_beacon_repair;

        public static int[] survivors_for_homebase_level;
    
        public static int coin_drop_count_on_zombie_death;
        public static int[] wood_repair_requirement_for_raft;
        public static int[] rope_repair_requirement_for_raft;
        public static int[] metal_repair_requirement_for_raft;
        public static int[] coin_repair_requirement_for_raft;

        /// <summary> The defaults the game runs with until other values are set. </summary>
        static NTestMapping()
        {
            resource_chest_reward_amount = 10;
            coin_reward_at_wood_shop = coin_reward_at_rope_shop = coin_reward_at_metal_shop = 5;
            resource_per_coin_reward_at_wood_shop = resource_per_coin_reward_at_rope_shop = resource_per_coin_reward_at_metal_shop = 5;
            zombie_board_time_stationary_multiplier = zombie_board_time_moving_multiplier = zombie_board_time_ftue_multiplier = 1f;
            raft_tile_cost_multiplier = Fill(MAX_INDEX, i => 1f + 0.25f * i);
            percent_wood_drop_weight = 40;
            percent_metal_drop_weight = 35;
            percent_rope_drop_weight = 25;
            tree_wood_drops_per_min = 6;
            zombies_spiked_per_coin_multiplier = 1f;
            magnet_workbench_cost = 50;
            hbd_workbench_cost = 75;
            treadmill_workbench_cost = 100;
            leaf_trap_workbench_cost = 60;
            seconds_per_tree_farm_drop = 10;
            seconds_per_magnet_metal_attract = 8;
            claw_resource_collection_rate = 5f;
            safe_haven_wood_allowance = Fill(MAX_INDEX, i => 6 + i);
            safe_haven_metal_allowance = Fill(MAX_INDEX, i => 4 + i);
            safe_haven_rope_allowance = Fill(MAX_INDEX, i => 3 + i);
            raft_goal_ids = new int[MAX_INDEX, 1];
            raft_reward_multiplier = Fill(MAX_INDEX, i => 1f + 0.2f * i);
            auto_rescue_on_sos_beacon_repair = true;
            survivors_for_homebase_level = Fill(MAX_INDEX, i => 3 * (i + 1));
            coin_drop_count_on_zombie_death = 1;
            wood_repair_requirement_for_raft = Fill(MAX_INDEX, i => 10 + 5 * i);
            rope_repair_requirement_for_raft = Fill(MAX_INDEX, i => 5 + 5 * i);
            metal_repair_requirement_for_raft = Fill(MAX_INDEX, i => 10 + 5 * i);
            coin_repair_requirement_for_raft = Fill(MAX_INDEX, i => 20 + 10 * i);
        }

        /// <summary> Per-raft and per-haven arrays hold this many entries. </summary>
        private const int MAX_INDEX = 64;

        private static T[] Fill<T>(int length, Func<int, T> valueAt)
        {
            T[] values = new T[length];
            for (int i = 0; i < length; ++i)
                values[i] = valueAt(i);
            return values;
        }
    }

  #endregion

  #region member_vars

    [Header("Biomes")]
  [SerializeField] private float _safeHavenDist;
  [SerializeField] private BiomeParams[] _biomeParams;

  [SerializeField] private RaftParams[] _raftParams;

  [SerializeField] private ResourceParams[] _resourceParams;

  [Header("Blueprints"), SerializeField] private List<BlueprintParams> _movementTiles;
  [SerializeField] private List<BlueprintParams> _defenseTiles;
  [SerializeField] private List<BlueprintParams> _collectionTiles;

  [Header("Raft"), SerializeField] private float _extraHelpersCountdown;
  [SerializeField] private float _zombieHoardeCountdown;
  [SerializeField] private float _timeBetweenZombieHoardes;
  
  [Header("Chest"), SerializeField] private float _chestSpawnInterval;
  [SerializeField] private float _workbenchCoinChestSpawnInterval;
  [SerializeField] private int _numChestResources;
  [SerializeField] private Chest _chestPrefab;

  [Header("FTUE"), SerializeField] private RaftParams _raftParamsFtue;
  [SerializeField] private GameObject[] _safeHavensFtue;
  [SerializeField] private float[] _safeHavenDistsFtue;

  [Header("Characters"), SerializeField] private GameObject _playerPrefab;
  [SerializeField] private GameObject _helperPrefab;
  [SerializeField] private Sprite _coinIcon;

  [SerializeField] private Helicopter _helicopter;
  [SerializeField] private CrashedHelicopter _crashedHelicopter; // Fades in if all helpers die.
  [SerializeField] private Transform _openCutSceneZombieSpawnPoint;

  [SerializeField] private Light _mainSceneLight;
  
  [SerializeField] private DirectionArrow _ftueArrow;
  [Header("UI"), SerializeField] private GameObject _spawnHelperFX;

  [Header("Cameras"), SerializeField] private CinemachineVirtualCamera _leftForDeadCamera;
  [SerializeField] private CameraParams[] _cameraParams;

  [Header("Debugging")]
  [SerializeField] public bool DebugFacingChunkEdge;
  [SerializeField] public bool DebugHookAimPos;
  [SerializeField] public GameObject _debugSphere;
  [SerializeField] public MeshRenderer _debugSphereRend;
  
  private static GameObject _debugFPSObj;

  private static int screenWidth;
  private static int screenHeight;
  private static GameManager _instance;
  private static GameManager.EGameState _gameState;
  public static GameManager _pInstance { get { return _instance; } }
  public static Tile[] _pTiles { get { return _tiles; } }
  private static CinemachineBasicMultiChannelPerlin _channelPerlin;
  private static CinemachineBrain _brain;
  private static Tile[] _tiles;
  /// <summary>
  /// These read through _instance and throw when no GameManager is active.
  /// </summary>
  public static List<BlueprintParams> _pMovementTiles { get { return _instance._movementTiles; } }
  public static List<BlueprintParams> _pDefenceTiles { get { return _instance._defenseTiles; } }
  public static List<BlueprintParams> _pCollectionTiles { get { return _instance._collectionTiles; } }
  public static Raft _pRaft { get { return _raft; } }
  public static int _p_CurrentRaftIndex { get { return _currentRaftIndex; } }
  public static bool _pZombieHoardForming { get { return _zombieHoardForming; } }
  public static int _pZombieHoardeLeftToKill { get { return _zombieHoardeLeftToKill; } }
  public static int _pZombieHoardeSize { get { return _zombieHoardeSize; } }
  public static int _pCurrentZombieHoardeSize { get { return _currentZombieHoardeSize; } }
  public static bool _p_ZombieHoardInProgress { get { return _zombieHoardInProgress; } }
  public static GameManager.EGameState _pGameState { get { return _gameState; } }
  public static int _pSafeHavenSpawnCount { get { return _safeHavenSpawnCount; } }
  public Transform _pOpenCutScenePlayerStart { get { return _raft.transform; } }

  private static bool _isInitialised; 
  public static bool _pIsInitialised{ get { return _isInitialised; } }

  private static float _shakeDuration;

  public static int _pSafeHavenFtueIndex { get; set; }
  public static bool _pBlockHavenSpawning { get; set; }

  public static BiomeParams _pCurrentBiomeParams { get { return _currentBiomeParams; } }
  public static SafeHaven _pCurrentSafeHaven { get { return _currentSafeHaven; } set { _currentSafeHaven = value; } }
  public static CharacterBase _pPlayer { get { return _player; } }
  /// <summary>
  /// A destroyed player also yields Vector3.zero, since Unity objects test false once destroyed.
  /// </summary>
  public static Vector3 _pPlayerInputVector { get { return _player ? _player.GetPlayerInputVector() : Vector3.zero; } }
  private static SafeHaven _currentSafeHaven;
  private static int _safeHavenSpawnCount;
  private static Raft _raft;
  private static CharacterBase _player;
  private static DirectionArrow _directionArrow;
  private static BiomeParams _currentBiomeParams;
  private static RaftParams _currentRaftParams;

  private List<int> _safeHavenIndexs;
  private static List<CharacterBase> _helpersWithPlayer;
  private static int _currentBiomeInListIndex;
  private static int _currentRaftInListIndex;

  private static int _zombieHoardeSize;
  private static int _currentZombieHoardeSize;
  private static int _zombieHoardeLeftToKill;
  private static bool _zombieHoardInProgress;
  private static bool _zombieHoardForming;
  private static float _currentZombieHoardeCountdown;
  private static float _currentExtraHelpersCountdown;
  private static bool _extraHelpersCountdownLockedUntilNextArrival;

  private static bool _hasShownOpeningCutScene;
  private static bool _hasShownArriveAtSafeAreaCutScene;

  public static bool _pHasShownOpeningCutScene{ get { return _hasShownOpeningCutScene; } }
  public static bool _pHasShownArriveAtSafeAreaCutScene{ get { return _hasShownArriveAtSafeAreaCutScene; } }
  
  public Helicopter _pHelicopter { get { return _helicopter; } }

  private static List<int> _shuffledIndexesBiomes;
  private static List<int> _shuffledIndexesRafts;

  private static int _currentStage;
  private static int _currentBiomeIndex;
  private static int _currentRaftIndex;

  private static int _currentSafeHavenIndex;

  private static Camera _mainCamera;
  public static Camera _pMainCamera { get { return _mainCamera; } }

  private static bool _helicopterHasCrashed;
  /// <summary>
  /// Exposes the live list. Changes made through it do not raise _OnHelpersChanged.
  /// </summary>
  public static List<CharacterBase> _pHelpersOnRaft => _helpersWithPlayer;
  private static bool _hasAddedDebug;
  public static bool _pHelicopterHasCrashed { get {return _helicopterHasCrashed; } }
  public static bool _pHasSeenLeftForDeadCutscene { get { return _hasSeenLeftForDeadCutscene; } }
  private static bool _hasSeenLeftForDeadCutscene;

  private static SaveData _saveData;
  public int _pNumChestResources { get { return _numChestResources; } }

  private static Tile conditionTile;
  public static SaveData _pSaveData { get { return _saveData; } }

  private float _rewardChestSpawnTimer;
  private Chest _currentChest;
  private LevelSelect _levelSelect;
  private Coroutine _panFollowCameraRoutine;
  private readonly List<GameObject> _terrainSections = new List<GameObject>();
  
  /// <summary> The level being played: 0 is the FTUE or home, 1 to 4 the levels after it. </summary>
  private static int _currentLevelIndex;
  public static bool _pIsFtue { get { return _currentLevelIndex == 0; } }
  private static List<CharacterBase> _savedHelpers = new List<CharacterBase>();
  private string _msgPrefix;
  public CameraParams _pCameraParams_Follow { get { return GetCameraParams(ECamera.FOLLOW); } }

  /// <summary> How much of the extra helpers countdown is left, from 1 down to 0; held full while it waits for the next arrival. </summary>
  public static float _pExtraHelpersCountdownFrac { get { return _instance == null || _instance._extraHelpersCountdown <= 0f ? 0f : _extraHelpersCountdownLockedUntilNextArrival ? 1f : Mathf.Clamp01(_currentExtraHelpersCountdown / (_instance._extraHelpersCountdown * GetGoalRewardMultiplierForRaft())); } }

  /// <summary> How much of the wait for the next zombie hoarde is left, from 1 down to 0. </summary>
  public static float _pZombieHoardeCountdownFrac { get { return _instance == null || _instance._timeBetweenZombieHoardes <= 0f ? 0f : Mathf.Clamp01(_currentZombieHoardeCountdown / _instance._timeBetweenZombieHoardes); } }

  public static event Action _OnInitialised;
  public static event Action _OnHelpersChanged;
  public static event Action<GameManager.EGameState> _OnGameStateChanged;
  #endregion //member_vars

  #region unity_callbacks
    protected override void Awake()
  {
    base.Awake();

    _instance = this;
    _isInitialised = false;

    _msgPrefix = DEBUG_LOG_PREFIX;
    
    // Check if building level/flags are above thresholds, initialise if there is, uses SaveData as variables to confirm.
    SaveData saveData = SaveData.Load();

    if(SaveData.IsDemo())
    {
            // These demo values still pass through the clamps below. A demo therefore ends with
            // level 4 and tutorial flags 15.
            saveData._level = 5;
            saveData._tutorialFlags = 15;
    }

    // Clamps tutorial flags to 0–15 and level to 0–4. For example, flags 20 and level 7 become
    // 15 and 4.
    saveData._tutorialFlags = Mathf.Max(0, Mathf.Min(saveData._tutorialFlags, 15));
    saveData._level = Mathf.Max(0, Mathf.Min(saveData._level, 4));

    _saveData = saveData;
    _currentLevelIndex = saveData._level;
  }

  /// <summary> Progress is saved when the app goes to the background or closes. </summary>
  private void OnApplicationPause(bool isPaused)
  {
    if(isPaused)
      OnAppClose();
  }

  private void OnApplicationQuit()
  {
    OnAppClose();
  }

    protected override void OnDestroy()
  {
    base.OnDestroy();

    // Only the registered instance clears _instance, so destroying a second GameManager leaves the
    // active one in place.
    if(_instance == this)
      _instance = null;
  }

    private void Update()
  {
    // Camera shake keeps running while the shop is open. The chest, horde and helper timers below
    // advance only while it is closed, and once the run has started.
    UpdateCameraShake();

    UpdateTerrain();

    // The next safe haven appears once the raft is on its way with none ahead.
    if(_isInitialised && !_currentSafeHaven && !_pBlockHavenSpawning && (_gameState == EGameState.MOVE_RAFT || _gameState == EGameState.RESUME_LEVEL))
      SpawnSafeHaven();
    
    if(_isInitialised && (ScreenOverlayWorkbench.Instance == null || ScreenOverlayWorkbench.Instance._pIsShowing == false))
    {
      UpdateRewardChest();
      UpdateZombieHoardeCountdown();
      UpdateRewardWorkbenchChest();
      UpdateExtraHelpersCountdown();
    }

    if (Input.GetKeyDown(KeyCode.O) && _levelSelect)
    {
      _levelSelect.SetNormalizedUserIndex(0.49f);
    }
    
    if (Input.GetKeyDown(KeyCode.P) && _levelSelect)
    {
      _levelSelect.SetNormalizedUserIndex(0.1f); 
    }
  }
  #endregion //unity_callbacks

  #region callbacks
  public static void SwitchGameState(GameManager.EGameState state)
  {
    Debug.Log(DEBUG_LOG_PREFIX + "Game state " + _gameState + " -> " + state);
    _gameState = state;

    switch(state)
    {
      case EGameState.OPENING_CUTSCENE:
        _instance.StartCoroutine(_instance.OpeningCutScene());
        break;
      case EGameState.SAFE_HAVEN:
        // Docked: the raft stops, and the extra helpers countdown may run again.
        _raft.Stop();
        ResetExtraHelpersRVCountdown();
        Save();
        break;
      case EGameState.HELICOPTER_RESCUE:
        _instance.StartCoroutine(_instance.RescueCutScene());
        break;
      case EGameState.LOAD_NEXT_LEVEL:
        // The next level is the next stage, played with the next biome and raft in their shuffled
        // orders, on tiles of its own.
        SetLevelIndex(++_currentStage);
        _saveData.ClearLevelTileData();
        _currentBiomeInListIndex = (_currentBiomeInListIndex + 1) % _shuffledIndexesBiomes.Count;
        _currentRaftInListIndex = (_currentRaftInListIndex + 1) % _shuffledIndexesRafts.Count;
        _currentBiomeIndex = _shuffledIndexesBiomes[_currentBiomeInListIndex];
        _currentRaftIndex = _shuffledIndexesRafts[_currentRaftInListIndex];
        ReloadCurrentLevel();
        break;
      case EGameState.LOAD_RANDOM_LEVEL:
        _currentBiomeIndex = _shuffledIndexesBiomes[UnityEngine.Random.Range(0, _shuffledIndexesBiomes.Count)];
        _currentRaftIndex = _shuffledIndexesRafts[UnityEngine.Random.Range(0, _shuffledIndexesRafts.Count)];
        ReloadCurrentLevel();
        break;
      case EGameState.LOAD_CURRENT_LEVEL:
        // Rescued from a level: home, which is haven 0 of level 0.
        _currentSafeHavenIndex = 0;
        _instance.ReloadCurrentBiomeLevel();
        break;
      case EGameState.HELICOPTER_ARRIVE_HOME_SAFE_AREA:
        _instance.StartCoroutine(_instance.ArriveAtSafeAreaHomeCutScene());
        break;
      case EGameState.HELICOPTER_LEAVE_HOME_SAFE_AREA:
        _instance.StartCoroutine(_instance.LeaveSafeAreaHomeCutScene());
        break;
    }

    if(_OnGameStateChanged != null)
      _OnGameStateChanged(state);
  }

  public static void OnSaveHelper(CharacterBase helper)
  {
    // The helper leaves the haven for the raft and counts towards the raft's goal.
    if(_currentSafeHaven && _currentSafeHaven._pHelpers != null)
      _currentSafeHaven._pHelpers.Remove(helper as Helper);
    helper.transform.SetParent(null);
    _raft.OnSaveHelper(helper);
    PlayerPrefs.SetInt(GlobalDefines.SK_NUM_HELPERS_SAVED_COUNT, PlayerPrefs.GetInt(GlobalDefines.SK_NUM_HELPERS_SAVED_COUNT, 0) + 1);
  }

  public static void OnRaftMove()
  {
    // Setting off from a haven or a resumed run puts the raft back on its way; survivors still
    // waiting on the haven are left for dead.
    if(_gameState == EGameState.SAFE_HAVEN && _currentSafeHaven)
      _currentSafeHaven.SwitchState(SafeHaven.EState.ABANDON);
    // Setting off from home, the helicopter takes the player on to the next level.
    if(_gameState == EGameState.HOME_SAFE_AREA || IsAtHomeSafeArea())
      SwitchGameState(EGameState.HELICOPTER_LEAVE_HOME_SAFE_AREA);
    else if(_gameState == EGameState.SAFE_HAVEN || _gameState == EGameState.RESUME_LEVEL || _gameState == EGameState.RESUME_SAFE_AREA)
      SwitchGameState(EGameState.MOVE_RAFT);

    if(_raft)
      _raft.Move();
  }

  public static void OnRaftStop()
  {
    // The raft stops once none of its wheels is powered.
    if(_raft && System.Array.TrueForAll(_raft.GetComponentsInChildren<RaftWheel>(), wheel => !wheel._pIsPowered))
      _raft.Stop();
  }

  public static void SpawnSafeHaven()
  {
    if(!_pBlockHavenSpawning)
      _instance.SpawnHaven();
  }

  /// <summary>
  /// Clamps to 1–4, so 7 becomes 4 and 0 becomes 1. Level 0 is reached only by assigning
  /// _currentLevelIndex directly.
  /// </summary>
  public static void SetLevelIndex(int levelIndex)
  {
    _currentLevelIndex = Mathf.Clamp(levelIndex, 1, 4);
  }

  /// <summary>
  /// Home counts only in RESUME_SAFE_AREA with safe haven index 0. HOME_SAFE_AREA alone does not
  /// qualify.
  /// </summary>
  public static bool IsAtHomeSafeArea()
  {
    return (_gameState == EGameState.RESUME_SAFE_AREA && (_currentSafeHavenIndex == 0));
  }
  #endregion //calbacks

  #region blueprints
  /// <summary>
  /// Throws if raft_reward_multiplier is unset or shorter than _currentRaftIndex + 1.
  /// </summary>
  public static float GetGoalRewardMultiplierForRaft()
  {
    return NTestMapping.raft_reward_multiplier[_currentRaftIndex];
  }

  // Tile Costs
  public static float GetTileCostMultiplierForRaft()
  {
    return NTestMapping.raft_tile_cost_multiplier[_currentRaftIndex];
  }
  #endregion

  public static int GetAllowanceOfResourceForSafeHaven(GlobalDefines.EResourceType _resourceType)
  {
    switch(_resourceType)
    {
      // It's very rare to pick up wood so should be fairly giving in every other screen.
      case GlobalDefines.EResourceType.WOOD: 
        return NTestMapping.safe_haven_wood_allowance[_currentSafeHavenIndex];
      
      // It's often you will pickup metal everywhere
      case GlobalDefines.EResourceType.METAL:
        return NTestMapping.safe_haven_metal_allowance[_currentSafeHavenIndex];
      
      case GlobalDefines.EResourceType.ROPE:
        return NTestMapping.safe_haven_rope_allowance[_currentSafeHavenIndex];

      default:
        break;
    }
    
    Debug.Log("Shouldn't not have a resource type");
    return 0;
    
  }
  
  public static int GetBiomeIndex()
  {
    return _currentBiomeIndex;
  }
  
  public static int GetStage()
  {
    return _currentStage;
  }

  public static void OnZombieKilled()
  {
    // A zombie of the hoarde is gone; the hoarde ends when none are left to kill.
    if(_zombieHoardInProgress && _zombieHoardeLeftToKill > 0)
      --_zombieHoardeLeftToKill;
  }

  // Forms a hoarde
  public static bool AddToZombieHoarde()
  {
    // Block any new hoardes until current is done spawning to ensure only one gets uprooted.
    if(!_zombieHoardForming)
      return false;

    // A full hoarde stops forming, and spawning zombies no longer join it.
    if(_currentZombieHoardeSize >= _zombieHoardeSize)
    {
      _zombieHoardForming = false;
      return false;
    }

    ++_currentZombieHoardeSize;
    ++_zombieHoardeLeftToKill;
    return true;
  }

  public static void SetupPurchasingForStageOnTileUnlock(bool unlockedDuringGameplay)
  {
    EnableAllTilesForPurchasingOnTileUnlock(unlockedDuringGameplay);
  }

  public static void SetupPurchasingForStage()
  {
      // Make sure any interactible gameplay has been allocated to world tiles.
      EnableAllTilesForPurchasing();
      // The coroutine adds its first helper only after this frame ends, so ReloadCurrentLevel
      // below runs before any of the five helpers join.
      _instance.StartCoroutine(_instance.AddHelpersScene(5));
      ReloadCurrentLevel();
       
  }
  
  // This doesn't actually seems need anywhere but might be useful for searching for resources on terrain.
  public static List<GameObject> FindResourcesOnBiomeFloor(GlobalDefines.EResourceType resourceType, Vector3 searchAreaPos, float searchRadius = 0f)
  {
    List<GameObject> foundResourcesOnFloor = new List<GameObject>();

    RaycastHit[] hitInfos = Physics.SphereCastAll(searchAreaPos, searchRadius, Vector3.forward, searchRadius, LayerMask.GetMask("Pickupable"));

    for(int i = 0; i < hitInfos.Length; ++i)
    {
      Transform currentTransform = hitInfos[i].transform;
      
      while(currentTransform.parent)
      {
        currentTransform = currentTransform.parent;
      }

      if(currentTransform.TryGetComponent(out ResourcePickup foundResource) && foundResource._pResourceType == resourceType)
      {
        foundResourcesOnFloor.Add(currentTransform.gameObject);
      }
    }

    return foundResourcesOnFloor;
  }

  public static void ReloadCurrentLevel()
  {
    Save();
    DefaultSceneLoader.ReloadLevel();
  }

  public static bool IsAdjacentTile(Tile fromTile, Tile toTile)
  {
    // One grid step along x or z.
    Vector3 offset = toTile.transform.position - fromTile.transform.position;
    return Mathf.RoundToInt(Mathf.Abs(offset.x) + Mathf.Abs(offset.z)) == GlobalDefines.TILE_SIZE && (Mathf.Abs(offset.x) < 0.5f || Mathf.Abs(offset.z) < 0.5f);
  }

  public static Tile[] GetTileNeighbours(Tile tile)
  {
    if(_tiles == null)
      return new Tile[0];

    return System.Array.FindAll(_tiles, other => other && other != tile && IsAdjacentTile(tile, other));
  }

  public static Vector3 GetTilesAverageCenter()
  {
    Vector3 sum = Vector3.zero;
    int count = 0;
    for(int i = 0; _tiles != null && i < _tiles.Length; ++i)
    {
      if(_tiles[i] && _tiles[i]._pIsUnlocked)
      {
        sum += _tiles[i].transform.position;
        ++count;
      }
    }

    return count > 0 ? sum / count : Vector3.zero;
  }

  public static Tile GetNearestUnlockedTile(Vector3 from)
  {
    Tile nearest = null;
    for(int i = 0; _tiles != null && i < _tiles.Length; ++i)
    {
      if(_tiles[i] && _tiles[i]._pIsUnlocked && (nearest == null || (_tiles[i].transform.position - from).sqrMagnitude < (nearest.transform.position - from).sqrMagnitude))
        nearest = _tiles[i];
    }

    return nearest;
  }

  public static bool GetTilePosRange(out int xPosMinOut, out int zPosMinOut, out int xPosMaxOut, out int zPosMaxOut)
  {
    // The grid indices (positions over TILE_SIZE) the tiles span.
    xPosMinOut = zPosMinOut = int.MaxValue;
    xPosMaxOut = zPosMaxOut = int.MinValue;
    bool found = false;
    for(int i = 0; _tiles != null && i < _tiles.Length; ++i)
    {
      if(!_tiles[i])
        continue;

      int x = Mathf.RoundToInt(_tiles[i].transform.position.x / GlobalDefines.TILE_SIZE);
      int z = Mathf.RoundToInt(_tiles[i].transform.position.z / GlobalDefines.TILE_SIZE);
      xPosMinOut = Mathf.Min(xPosMinOut, x);
      zPosMinOut = Mathf.Min(zPosMinOut, z);
      xPosMaxOut = Mathf.Max(xPosMaxOut, x);
      zPosMaxOut = Mathf.Max(zPosMaxOut, z);
      found = true;
    }

    if(!found)
      xPosMinOut = zPosMinOut = xPosMaxOut = zPosMaxOut = 0;
    return found;
  }

  public static bool GetTileRowColumn(Tile tile, out int rowIdxOut, out int columnIdxOut)
  {
    rowIdxOut = 0;
    columnIdxOut = 0;

    if(!GetTilePosRange(out int xPosMin, out int zPosMin, out _, out _))
      return false;

    rowIdxOut = Mathf.RoundToInt(tile.transform.position.z / GlobalDefines.TILE_SIZE) - zPosMin;
    columnIdxOut = Mathf.RoundToInt(tile.transform.position.x / GlobalDefines.TILE_SIZE) - xPosMin;
    return true;
  }

  #region hacks_for_moron_testing
  /// <summary>
  /// Rafts tagged Maxwell, Faux or SOS never receive a helper here.
  /// </summary>
  private void CheatAddHelperToRaft()
  {
    switch(_pRaft.gameObject.tag)
    {
      case ("Maxwell"):
      case ("Faux"):
      case ("SOS"):
        return;
    }
    
    CharacterBase character;
    if(TryGetFreeHelper(out character))
      GameManager.AddHelper(character);
  }
  

  /// <summary>
  /// Ids with no tile, and tiles already unlocked, are skipped. With duplicate ids only the first
  /// match is set up.
  /// </summary>
  private void EnableTilesForPurchasing(string[] ids)
  {
    for(int i = 0; i < ids.Length; ++i)
    {
      Tile tile = _tiles.Where(x => x._pID == ids[i]).FirstOrDefault();
      if(tile && !tile._pIsUnlocked)
        tile.SetupForPurchasing();
    }
  }
  
  public static void AddExtraHelpers(int amount)
  {
    _instance.StartCoroutine(_instance.AddHelpersScene(amount));
    ResetExtraHelpersRVCountdown();
  }
  
  /// <summary>
  /// Waits for the end of the frame before the first spawn, so the caller's following code runs
  /// first. The count is clamped to 0 to 5, so 8 adds 5. Each helper is visible for a frame before
  /// it is initialised and added.
  /// </summary>
  public IEnumerator AddHelpersScene(int numHelpersToAdd)
  {
    yield return new WaitForEndOfFrame();
    
    numHelpersToAdd = Mathf.Clamp(numHelpersToAdd, 0, 5);

    for(int i = 0; i < (numHelpersToAdd); ++i)
    {
      CharacterBase helper = SpawnHelper();
      helper.gameObject.SetActive(true);
      
      yield return new WaitForEndOfFrame();
      {
        ((Helper)helper).Initialise(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
        AddHelper(helper);
      }
    }
  }
  
  // Actually allows changes to the tile state. You don't have the info yet e.g. Areas locked or names.
  private static void EnableAllTilesForPurchasingOnTileUnlock(bool unlockedDuringGameplay)
  {
    for(int i = 0; i < _tiles.Length; ++i)
    {
      if(_tiles[i])
      {
        _tiles[i].OnTilePosSpawned(unlockedDuringGameplay);
      }
    }
  }

  public static void EnableAllTilesForPurchasing()
  {
    for(int i = 0; i < _tiles.Length; ++i)
    {
      if(_tiles[i])
        _tiles[i].SetupForPurchasing();
    }
  }
  
  public static Tile GetTileById(string id)
  {
    for(int i = 0; i < _tiles.Length; ++i)
    {
      if(_tiles[i] && _tiles[i]._pID == id)
        return _tiles[i];
    }

    return null;
  }
  
  public static bool GetTileHasSpawnedByID(string id)
  {
    for(int i = 0; i < _tiles.Length; ++i)
    {
      if(_tiles[i] && _tiles[i]._pID == id && _tiles[i]._pHasSpawnedBuilding)
        return true;
    }

    return false;
  }
  
  /// <summary>
  /// Starts at a random tile and walks the array in order, wrapping for up to 5 × length checks (at
  /// least 10). For example, 4 tiles from offset 3 visit 3, 0, 1, 2 and then repeat. _tiles must be
  /// non-empty and a raft must exist.
  /// </summary>
  public static Tile GetRandomUnlockedTile(bool excludeRaftWheelTiles = false, bool excludeSosBeacon = false)
  {
    int randOffset = UnityEngine.Random.Range(0, _tiles.Length);
    int maxIterations = Mathf.Max(5*_tiles.Length, 2*5);
    string raftId = _pRaft.GetRaftTileId();

    // Loop through spawned tiles linearly until we find one thats suits conditions
    for(int i = 0; i < maxIterations; ++i)
    {
      int key = (i + randOffset) % _tiles.Length;
      Tile tile_empty = _tiles[key];

      if(tile_empty._pIsEmpty && tile_empty._pIsUnlocked && tile_empty._pID.Contains("P_") == false) // Check not a peninsula tile.
      {
        // With excludeRaftWheelTiles, raft wheel tiles are skipped except the one whose id matches
        // the raft's own tile id.
        if(!excludeRaftWheelTiles || (tile_empty._pIsRaftWheelTile == false || tile_empty._pID == raftId))
        {
          if(!excludeSosBeacon || tile_empty._pID.Contains("SOS_") == false)
          {
            return tile_empty;   
          }
        }
      }
    }

    return null;
  }
  
  /// <summary>
  /// Makes one wrapped pass, so each tile is checked once. It also requires _pIsLocked to be false
  /// and always skips raft wheel tiles.
  /// </summary>
  public static Tile GetRandomBlankTile()
  {
    int randOffset = UnityEngine.Random.Range(0, _tiles.Length);
    
    for(int i = 0; i < _tiles.Length; ++i)
    {
      int key = (i + randOffset) % _tiles.Length;

      if(_tiles[key]._pIsEmpty && _tiles[key]._pIsUnlocked && _tiles[key]._pIsRaftWheelTile == false && _tiles[key]._pIsLocked == false)
      {
        return _tiles[key];  
      }
    }

    return null;
  }
  #endregion

  /// <summary>
  /// A helper already in the list is ignored, and no event fires. Otherwise listeners hear of the
  /// change before the raft's path movers are stopped. Needs the list created in startInitialising.
  /// </summary>
  public static void AddHelper(CharacterBase character)
  {
    if(!_helpersWithPlayer.Contains(character))
    {
      _helpersWithPlayer.Add(character);

      if(_OnHelpersChanged != null)
          _OnHelpersChanged();

      GameManager.HelperAssignmentChanged();
    }
  }
  
  public static bool TryGetFreeHelper(out CharacterBase helper)
  {
    helper = null;

    for(int i = 0; i < _helpersWithPlayer.Count; ++i)
    {
      if(_helpersWithPlayer[i]._pIsFree)
      {
        helper = _helpersWithPlayer[i];
        return true;
      }
    }

    return false;
  }
  
  public static int GetNumFreeHelpers()
  {
    int numFreeHelpers = 0;

    for(int i = 0; i < _helpersWithPlayer.Count; ++i)
    {
      if(_helpersWithPlayer[i]._pIsFree)
      {
        ++numFreeHelpers;
      }
    }
    
    return numFreeHelpers;
  }
  
  /// <summary>
  /// A tile counts as worked when a helper's _pWorkTile is this tile.
  /// </summary>
  public static bool IsHelperWorkingTile(Tile tile)
  {
    if(tile._pSpawnedBuilding == null)
    {
      return false;
    }

      for(int i = 0; i < _helpersWithPlayer.Count; ++i)
      {
        if(_helpersWithPlayer[i]._pWorkTile == tile)
        return true;
      }
    
    return false;
  }

  // Looking for idle working helper 
  public static bool IsHelperRequiredOnRaft()
  {
    CharacterBase freeHelper;

    if(GameManager.TryGetFreeHelper(out freeHelper))
    {
      for(int i = 0; i < _helpersWithPlayer.Count; ++i)
      {
        if(_helpersWithPlayer[i]._pIsWorking == false && _helpersWithPlayer[i] != freeHelper && _helpersWithPlayer[i]._pIsSaving == false && _helpersWithPlayer[i]._pWorkTile == null)
        {
          return false;
        }
      }  
    }
    else
    {
      return false;
    }
    
    return true;
  }
  
  /// <summary>
  /// True when the raft's mount tile is occupied, whoever occupies it.
  /// </summary>
  public static bool IsAnyOtherCharacterPoweringRaft(CharacterBase requestingCharacter)
  {
    return GameManager._pRaft && GameManager._pRaft._raftMountTile && GameManager._pRaft._raftMountTile._pIsOccupied;
  }
  
  public static bool IsAnyJetEnginePoweringRaft()
  {
    return GameManager._pRaft && GameManager._pRaft.GetComponentInChildren<JetEngine>() != null && IsAnyOtherCharacterPoweringRaft(null);
  }

  public static void HelperAssignmentChanged()
  {
    if(GameManager._pRaft)
      GameManager._pRaft.StopAllPathMovers();
  }

  public static int GetJetEngineMetalRequirement(bool scaleForFtue = false, bool bypassNTesting = false)
  {
    return GetJetEngineRequirement(GlobalDefines.EResourceType.METAL, scaleForFtue, bypassNTesting);
  }

  public static int GetJetEngineWoodRequirement(bool scaleForFtue = false)
  {
    return GetJetEngineRequirement(GlobalDefines.EResourceType.WOOD, scaleForFtue, false);
  }

  /// <summary>
  /// The jet engine blueprint's cost in the resource, scaled for the raft unless bypassed, and
  /// halved in the FTUE when asked.
  /// </summary>
  private static int GetJetEngineRequirement(GlobalDefines.EResourceType resourceType, bool scaleForFtue, bool bypassNTesting)
  {
    BlueprintParams jetEngine = _pMovementTiles.Find(blueprint => blueprint._pTileType == TileSpawner.TileType.JetEngine);
    Tile.ResourceRequirement requirement = jetEngine == null ? null : System.Array.Find(jetEngine._resources, r => r._resourceType == resourceType);
    float amount = requirement == null ? 0f : requirement._amount * (bypassNTesting ? 1f : GetTileCostMultiplierForRaft());
    return Mathf.RoundToInt(scaleForFtue && _pIsFtue ? amount * 0.5f : amount);
  }

  /// <summary>
  /// Any spawn type other than Collection or Defence reads the movement list.
  /// </summary>
  public static List<Tile.BlueprintAttributes> GetUnlockedWorkbenchBlueprintsForType(TileSpawner.SpawnType spawnType)
  {
    List<BlueprintParams> blueprintParams = spawnType == TileSpawner.SpawnType.Collection ? _pCollectionTiles : (spawnType == TileSpawner.SpawnType.Defence ? _pDefenceTiles : _pMovementTiles);
    List<Tile.BlueprintAttributes> validAttributes = new List<Tile.BlueprintAttributes>();

    for(int i = 0; i < blueprintParams.Count; ++i)
    {
      Tile.BlueprintAttributes blueprintAttributes = blueprintParams[i]._pWorkbenchAttributes;

      if(blueprintParams[i]._pWorkbenchAttributes._pIsUnlocked)
      {
        validAttributes.Add(blueprintAttributes);
      }
    }

    return validAttributes;
  }

  public override void startInitialising()
    {
    // Created before the level is set up, so helpers added during it are kept.
    _helpersWithPlayer = new List<CharacterBase>();

    OnInitialised(); // Set up the current biome and raft

    // The ads hear when the tutorial level begins and ends: interstitials wait for its end.
    if(ProjectAdFacade._pIsFtueActive != _pIsFtue)
      ProjectAdFacade.SetFtueActive(_pIsFtue);

    // Set before _OnInitialised fires, so listeners already see _pIsInitialised as true.
    _isInitialised = true;

    _extraHelpersCountdownLockedUntilNextArrival = true;
    ResetZombieHoardeRVCountdown();

    if(_OnInitialised != null)
      _OnInitialised();

    // Cleared after the listeners run, so they still see the previous safe haven.
    _currentSafeHaven = null;
  }
  
  public static void StartZombieHoarde(int duration = 10)
  {
    // The hoarde grows with the stage and the raft; it forms as zombies spawn and ends when all are
    // killed or its time is up.
    _zombieHoardeSize = 3 + _currentStage + _currentRaftIndex;
    _currentZombieHoardeSize = 0;
    _zombieHoardeLeftToKill = 0;
    _zombieHoardForming = true;
    _zombieHoardInProgress = true;
    _instance.StartCoroutine(_instance.ZombieHoarde(duration));
  }

  /// <summary>
  /// Scales the interval by the multiplier, so 60 s × 1.5 gives 90 s.
  /// </summary>
  public static void ResetZombieHoardeRVCountdown(bool useAlternateCountdown = false)
  {
    _currentZombieHoardeCountdown = (_pInstance._timeBetweenZombieHoardes * GameManager.NTestMapping.zombie_board_time_stationary_multiplier);
  }

  public static void ResetExtraHelpersRVCountdown()
  {
    // Scaled by the raft's reward multiplier, so 30 s × 1.2 gives 36 s. Resetting also lifts the
    // lock set in startInitialising.
    _currentExtraHelpersCountdown = (_instance._extraHelpersCountdown * GetGoalRewardMultiplierForRaft());
    _extraHelpersCountdownLockedUntilNextArrival = false;
  }
  
  public static void RefreshTiles()
  {
    GameManager._pRaft.UpdateAffordIndicators();
  }

  /// <summary>
  /// Only raises the chosen camera to priority 1000. A camera raised earlier stays at 1000 until
  /// something else lowers it. An unknown camera changes nothing.
  /// </summary>
  public static void SwitchCamera(GameManager.ECamera camera)
  {
    GameManager.CameraParams cameraParams = _instance.GetCameraParams(camera);

    if(cameraParams != null)
      cameraParams._virtualCamera.Priority = 1000;
  }

  public CameraParams GetCameraParams(ECamera camera)
  {
    return System.Array.Find(_cameraParams, cameraParams => cameraParams._camera == camera);
  }

  /// <summary> Sets the camera's priority, so a camera raised for a cut scene can be lowered again. </summary>
  private static void SetCameraPriority(ECamera camera, int priority)
  {
    CameraParams cameraParams = _instance.GetCameraParams(camera);
    if(cameraParams != null)
      cameraParams._virtualCamera.Priority = priority;
  }

  /// <summary>
  /// Moves every virtual camera by delta with the world. ManualUpdate lets the brain apply the
  /// warp this frame, not on its next update.
  /// </summary>
  public static void WarpCameras(Vector3 delta)
  {
    foreach(CameraParams cameraParams in _instance._cameraParams)
      cameraParams._virtualCamera.transform.position += delta;
    if(_instance._leftForDeadCamera)
      _instance._leftForDeadCamera.transform.position += delta;

    if(_brain)
      _brain.ManualUpdate();
  }
  
  /// <summary>
  /// Durations add up, while intensity and frequency take the latest call. A 0.5 s shake followed
  /// by a 0.3 s one runs 0.8 s at the second intensity.
  /// </summary>
  public static void ShakeCamera(float intensity, float duration, float frequency = 5f)
  {
    if(_channelPerlin == null)
      return;

    _channelPerlin.m_AmplitudeGain = intensity;
    _channelPerlin.m_FrequencyGain = frequency;
    _shakeDuration += duration;
  }

  public static void ShakeTiles()
  {
    // Each tile shakes for 2 s with strength 0.1, vibrato 30 and zero randomness, fading out.
    // These loops dereference every entry, so _tiles must hold no destroyed tiles when they run.
    _tiles.ToList().ForEach(t => { t.transform.DOShakePosition(2f, 0.1f, 30, 0.0f, false, true, ShakeRandomnessMode.Harmonic).SetEase(Ease.OutCirc); });
  }

    public static void UpdateTileRef(Tile tileSrc, Tile tileDest, TileSpawner.SpawnType spawnType, TileSpawner.TileType tileType)
  {
    // The new tile takes the old one's place in the list, and the change is saved.
    int index = System.Array.IndexOf(_tiles, tileSrc);
    if(index >= 0)
      _tiles[index] = tileDest;
    else
      _tiles = _tiles.Concat(new[] { tileDest }).ToArray();
    Save();
  }

  public static void UpdateAllTileLockedVisuals()
  {
    _tiles.ToList().ForEach(t => { t.UpdateLockedVisuals(); });
  }
  
  public static void ToggleAllTileLockedVisuals(bool isShown)
  {
    _tiles.ToList().ForEach(t => { t.ToggleLockedVisuals(isShown); });
  }

  public static int NumTilesUnlocked()
  {
    int numTiles = 0;

    foreach(Tile tile in _tiles)
    {
      if(tile._pIsUnlocked)
        ++numTiles;
    }

    return numTiles;
  }
 
  public static void FadeJoystick(float finalAlpha, float duration, bool isInteractable = true)
	{
	  if(JoystickFader._pInstance)
	    JoystickFader._pInstance.Fade(finalAlpha, duration, isInteractable);
	}
    
  public static bool IsRaftMoving()
  {
    return _raft._pIsMoving;
  }

  /// <summary>
  /// _resourceParams is indexed by the resource type's integer value, so its inspector order must
  /// match EResourceType.
  /// </summary>
  public Sprite GetResourceIcon(GlobalDefines.EResourceType resourceType)
  { 
    return _resourceParams[resourceType.ToInt()]._icon;  
  }

  public Sprite GetCurrencyIcon(GlobalDefines.ECurrencyType currencyType)
  {
    return _coinIcon;
  }

  public GameObject AllocateResourceFromPool(GlobalDefines.EResourceType resourceType)
  {
    return _resourceParams[resourceType.ToInt()].AllocateFromPool();
  }

  public void ReturnResourceToPool(GlobalDefines.EResourceType resourceType, GameObject obj)
  {
    _resourceParams[resourceType.ToInt()].ReturnToPool(obj);
  }

  public void PulseHelicopter()
  {
    if(_helicopter)
      _helicopter.AnimateInShort();
  }

  /// <summary>
  /// Unlike AddHelper, this fires _OnHelpersChanged even when the helper was already listed, and
  /// it does not stop path movers. Rafts tagged Faux or SOS return before anything happens.
  /// </summary>
  public void AddHelperToRaft(CharacterBase helper, bool persistent = true)
  {
    switch(_pRaft.gameObject.tag)
    {
      case ("Faux"):
      case ("SOS"):
        return;
    }
    
    if(persistent)
    {
      if(!_helpersWithPlayer.Contains(helper))
        _helpersWithPlayer.Add(helper);

      if(_OnHelpersChanged != null)
          _OnHelpersChanged();
    }
  }

  /// <summary>
  /// Skips destroyed entries and returns the first helper with no placed tile.
  /// FindActiveHelperOnRaft below returns the first with one.
  /// </summary>
  public CharacterBase FindInactiveHelperOnRaft()
  {
    if(_helpersWithPlayer != null)
    {
      for(int i = 0; i < _helpersWithPlayer.Count; ++i)
      {
        if(_helpersWithPlayer[i])
        {
          if(_helpersWithPlayer[i]._pWorkTile == null)
          {
            return _helpersWithPlayer[i];
          }
        }
      }
    }

    return null;
  }
  
  public CharacterBase FindActiveHelperOnRaft()
  {
    if(_helpersWithPlayer != null)
    {
      for(int i = 0; i < _helpersWithPlayer.Count; ++i)
      {
        if(_helpersWithPlayer[i])
        {
          if(_helpersWithPlayer[i]._pWorkTile != null)
          {
            return _helpersWithPlayer[i];
          }
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Casts from the main camera through fromPos, so maxDistance is measured from the camera, not
  /// from fromPos. On failure validPos stays Vector3.zero.
  /// </summary>
  public static bool TryGetValidPositionOnNavMesh(Vector3 fromPos, float maxDistance, LayerMask layer, out Vector3 validPos)
  {
    // Try a sphere cast from the from position to the target position

    // Check if target position is valid and return
    NavMeshHit hit;

    validPos = Vector3.zero;

    Ray ray = new Ray();
    ray.direction = fromPos - _mainCamera.transform.position;
    ray.origin = _mainCamera.transform.position;

    LayerMask cachedExcludeMask = _mainCamera.cullingMask;
    _mainCamera.cullingMask = 1 << layer;

    RaycastHit rayHit;
    bool hitSomething =  Physics.Raycast(ray, out rayHit, maxDistance, layer);
    Debug.DrawLine(ray.origin, fromPos, hitSomething ? Color.yellow : Color.magenta, 3.0f);

    // The culling mask is put back before either return, so callers see the camera unchanged.
    _mainCamera.cullingMask = cachedExcludeMask;

    // SamplePosition searches within 1 unit of the ray hit, on every NavMesh area.
    if(hitSomething && NavMesh.SamplePosition(rayHit.point, out hit, 1, NavMesh.AllAreas))
    {
      // The y comes from _debugSphere, not from the NavMesh hit. _debugSphere must be assigned,
      // and its height is the height callers receive.
      validPos = new Vector3(hit.position.x, _pInstance._debugSphere.transform.position.y, hit.position.z);
      Debug.DrawLine(rayHit.point, hit.position, Color.green, 2.0f);
      _pInstance._debugSphere.transform.position = new Vector3(validPos.x, _pInstance._debugSphere.transform.position.y, validPos.z);

      return true;
    }

    Debug.DrawLine(ray.origin, rayHit.point, Color.magenta, 2.0f);

    // Try a sample position near the hit position
    return false;
  }

  public static DirectionArrow GetDirectionArrow()
  {
    return _directionArrow;
  }
  
  public static void RemoveSafeHaven()
  {
    if(_instance._safeHavenIndexs.Count > 0)
      _instance._safeHavenIndexs.RemoveAt(0);
  }
    
  public void OnChestRemoved(Chest chest)
  {
    _currentChest = null;
  }

  public void SetLeftForDeadCameraTarget(Transform target)
  {
    _leftForDeadCamera.Follow = target;
    _leftForDeadCamera.LookAt = target;
  }
  
  public void SetLeftForDeadCameraPriority(int priority)
  {
    _leftForDeadCamera.m_Priority = priority;
  }
  
  public void SetLeftForDeadFov(float fov, float duration)
  {
    _leftForDeadCamera.m_Lens.FieldOfView = fov;  
  }

  public static void OnSeenLeftForDeadCutscene()
  {
    _hasSeenLeftForDeadCutscene = true;
  }

  public static void TakeHelperToNextLevel()
  {
    // Counted for the next level, which starts with that many helpers.
    PlayerPrefs.SetInt(GlobalDefines.SK_NUM_HELPERS_TAKEN_NEXT_LEVEL, PlayerPrefs.GetInt(GlobalDefines.SK_NUM_HELPERS_TAKEN_NEXT_LEVEL, 0) + 1);
    if(_raft)
      ++_raft._helpersTakenToNextLevelCount;
  }

  #region private_functions

  /// <summary>
  /// Builds the level: progress, biome and raft, the raft with the player and helpers on it, the
  /// tiles, fog and cameras, then enters the first state.
  /// </summary>
  private void OnInitialised()
  {
    InitialiseBiomes();
    Load();
    InitialiseBlueprints();

    _currentBiomeParams = _biomeParams[Mathf.Clamp(_currentBiomeIndex, 0, _biomeParams.Length - 1)];
    _currentRaftParams = _currentLevelIndex == 0 ? _raftParamsFtue : _raftParams[Mathf.Clamp(_currentRaftIndex, 0, _raftParams.Length - 1)];
    InitialiseRaft();
    if(_currentBiomeParams._startTerrain)
      GameObject.Instantiate(_currentBiomeParams._startTerrain);

    GameObject raftObj = GameObject.Instantiate(_currentRaftParams._raftPrefab);
    raftObj.SetActive(true);
    _raft = raftObj.GetComponent<Raft>();
    _raft.Initialise();
    _raft.RegisterWorldResetMember();

    _player = GameObject.Instantiate(_playerPrefab).GetComponent<CharacterBase>();
    InitialisePlayer(_raft.transform.position + Vector3.up, null);

    // The helpers taken on from the last level come too.
    _savedHelpers.Clear();
    for(int i = PlayerPrefs.GetInt(GlobalDefines.SK_NUM_HELPERS_TAKEN_NEXT_LEVEL, 0); i > 0; --i)
      _savedHelpers.Add(SpawnHelper());
    PlayerPrefs.SetInt(GlobalDefines.SK_NUM_HELPERS_TAKEN_NEXT_LEVEL, 0);

    InitialiseTiles();
    InitialiseFog();
    InitialiseHelpers(false);
    CompleteInitialisation();

    _mainCamera = Camera.main;
    _brain = _mainCamera ? _mainCamera.GetComponent<CinemachineBrain>() : null;
    CameraParams followCamera = GetCameraParams(ECamera.FOLLOW);
    _channelPerlin = followCamera != null ? followCamera._virtualCamera.GetComponent<CinemachineBasicMultiChannelPerlin>() : null;
    _directionArrow = _ftueArrow;
    SetCameraFollowTarget();

    // A level, or the FTUE once its havens come, resumes; home (level 0 at haven 0) is reached by
    // the helicopter, whose arrival is shown once.
    SwitchGameState(!_hasShownOpeningCutScene ? EGameState.OPENING_CUTSCENE : !_pIsFtue || _currentSafeHavenIndex > 0 ? EGameState.RESUME_LEVEL
      : _hasShownArriveAtSafeAreaCutScene ? EGameState.RESUME_SAFE_AREA : EGameState.HELICOPTER_ARRIVE_HOME_SAFE_AREA);
  }

  /// <summary>
  /// FindObjectsOfType returns only active tiles. Each is initialised before it is set up for
  /// purchasing.
  /// </summary>
  private void InitialiseTiles(bool bypassHomeBaseTiles = false)
  {
    _tiles = GameObject.FindObjectsOfType<Tile>();

    for(int i = 0; i < _tiles.Length; ++i)
    {
      Tile tile = _tiles[i];

      tile.Initialise();

      // Initialise tiles allow the user to select WHICH blueprint to Build
      if(_currentLevelIndex == 0 && tile._pIsUnlocked == false)
        tile.SetupForPurchasing(bypassHomeBaseTiles);
      else if(tile._pIsUnlocked == false)
        tile.SetupForPurchasing(bypassHomeBaseTiles);
    }
  }


  private void InitialiseBlueprints()
  {
    for(int i = 0; i < _defenseTiles.Count; ++i)
    {
      _defenseTiles[i].Initialise();
      _defenseTiles[i]._pWorkbenchAttributes.ApplyIfUnlocked(); 
    }

    for(int i = 0; i < _movementTiles.Count; ++i)
    {
      _movementTiles[i].Initialise();
      _movementTiles[i]._pWorkbenchAttributes.ApplyIfUnlocked();
    }

    for(int i = 0; i < _collectionTiles.Count; ++i)
    {
      _collectionTiles[i].Initialise();
      _collectionTiles[i]._pWorkbenchAttributes.ApplyIfUnlocked(); 
    }

    for(int i = 0; i < this._resourceParams.Length; ++i)
    {
      _resourceParams[i].InitialisePool();
    }
  }

  private void InitialiseBiomes()
  {
    _shuffledIndexesBiomes = new List<int>();
    
    for(int i = 0; i < _biomeParams.Length; ++i)
    {
      _shuffledIndexesBiomes.Add(i);
    }
    
    _shuffledIndexesRafts = new List<int>();
    
    for(int i = 0; i < _raftParams.Length; ++i)
    {
      _shuffledIndexesRafts.Add(i);
    }

    _safeHavenIndexs = new List<int>();
    
    // Initialise biome pooling
    for(int i = 0; i < _biomeParams.Length; ++i)
    {
      // Ensure we start randomly
      int swapIndex = UnityEngine.Random.Range(i, _shuffledIndexesBiomes.Count);
      // Fisher–Yates shuffle. Slot i swaps with a random slot from i to the end (Random.Range
      // excludes its max), so every order is equally likely. With 3 biomes, slot 0 picks from 0–2
      // and slot 1 from 1–2.
      int swapValue = _shuffledIndexesBiomes[swapIndex];
      _shuffledIndexesBiomes[swapIndex] = _shuffledIndexesBiomes[i];
      _shuffledIndexesBiomes[i] = swapValue;

      _biomeParams[i].InitialisePool(i == _currentBiomeInListIndex);

      _raftParams[i]._raftPrefab.SetActive(false);
      // One haven entry per biome here. On level 0, InitialiseRaft rebuilds the list with one
      // entry per FTUE distance.
      _safeHavenIndexs.Add(i);
    }

    // Get new Raft for biome
    for(int i = 0; i < _raftParams.Length; ++i)
    {
      // Swap the new raft with any of the future ones and shuffle between Levels 1, 2 and 3
      int rand_offset =  UnityEngine.Random.Range(Mathf.Min(3, _shuffledIndexesRafts.Count), _shuffledIndexesRafts.Count);
      int swapIndex = UnityEngine.Random.Range(i, rand_offset);
      int swapValue = _shuffledIndexesRafts[swapIndex];
      _shuffledIndexesRafts[swapIndex] = _shuffledIndexesRafts[i];
      _shuffledIndexesRafts[i] = swapValue;
      // Ends at the last list position, _raftParams.Length - 1.
      _currentRaftInListIndex = i;
    }

   
  }

  private void InitialiseFog()
  {
    RenderSettings.fogColor = GameManager._pCurrentBiomeParams._fogColour;

    GameObject.Destroy(_mainSceneLight);
    _mainSceneLight = GameObject.Instantiate(Resources.Load<Light>("Prefabs/MainSceneLighting"));
    _mainSceneLight.transform.position = new Vector3(0, 50, 0);
  }
  
  /// <summary>
  /// On any level but 0, each call restarts at safe haven 0. The FTUE (level 0 before any stage)
  /// resets stage, biome and raft to 0; home keeps them.
  /// </summary>
  private void InitialiseRaft()
  {
    _zombieHoardeCountdown = 0;
    _currentZombieHoardeSize = 0;
    // A horde cut short by a level load ends with it; its coroutine went with the old scene.
    _zombieHoardForming = false;
    _zombieHoardInProgress = false;

    // A level starts from its first haven.
    if(_currentLevelIndex != 0)
    {
      _currentSafeHavenIndex = 0;
    }
    else if(_currentStage == 0)
    {
      _currentStage = 0;
      _currentBiomeIndex = 0;
      _currentRaftIndex = 0;

      _safeHavenIndexs.Clear();
      
      for(int i = 0; i < _safeHavenDistsFtue.Length; ++i)
      {
        _safeHavenIndexs.Add(i);
      }
    }
    
    // Pick stage
    _currentSafeHaven = null;
  }
  
  private void InitialisePlayer(Vector3 position, Transform parent)
  {
    _player.InitialisePosition(position);
    _player.transform.SetParent(parent);
    // Raft index 0 is raised to 1, so per-raft lookups read index 1 or higher after this.
    _currentRaftIndex = _currentRaftIndex == 0 ? _currentRaftIndex +1 : _currentRaftIndex;
  }

  private void InitialiseHelpers(bool resetHelpers)
  {
    // In the opening, the helpers come running from where the zombies appear.
    Transform zombieSpawnPoint = _hasShownOpeningCutScene ? null : _openCutSceneZombieSpawnPoint;

    for(int i = 0; i < _savedHelpers.Count; ++i)
    {
      _savedHelpers[i].InitialisePosition(zombieSpawnPoint ? zombieSpawnPoint.position : _raft.transform.position + Vector3.up);
      _savedHelpers[i].gameObject.SetActive(true);
      ((Helper)_savedHelpers[i]).Initialise(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
      // Each helper takes the player's parent, so both sit under the same transform.
      _savedHelpers[i].transform.SetParent(_player.transform.parent);

      GameObject spawnFX = GameObject.Instantiate(_spawnHelperFX);
      spawnFX.transform.position = _savedHelpers[i].transform.position;

      if(zombieSpawnPoint)
      {
        _savedHelpers[i].transform.DOMove(_raft.transform.position, 1.0f);
      }

      AddHelper(_savedHelpers[i]);
      // Survivors the helicopter brings home count towards the home raft's level.
      if(_raft is HomeRaft)
        _raft.OnSaveHelper(_savedHelpers[i]);
    }
  }

  private void PopulateHomeRaft()
  {
    _hasAddedDebug = true;
  }

  private void CompleteInitialisation()
  {
    // set correct raft stop rotation for cut scene
    Quaternion quat = Quaternion.LookRotation(_raft.transform.forward, Vector3.up);
    // LookRotation keeps the raft's forward direction and removes roll. Any pitch in forward is
    // kept.
    _raft.transform.rotation = quat;
  }
  
  /// <summary>
  /// Acts only when an object tagged UIManager exists.
  /// </summary>
  private void CollectorsDeleteSavedData()
  {
    // collectors should only be able to delete saved data from the Title Screen.
    if(GameObject.FindGameObjectWithTag(

       "UIManager"))
    {
      // Is Title Screen
      SaveData._saveData = SaveData.Create();
      SaveData._saveData.Save();

      _currentLevelIndex = 0;
      _currentBiomeIndex = 0;
      _currentRaftIndex = 0;
      _currentStage = 0;

      if(LevelSelect._pInstance)
        GameObject.Destroy(LevelSelect._pInstance.gameObject);


      PlayerPrefs.DeleteAll();
      if(Application.isEditor)
        Debug.LogWarning(DEBUG_LOG_PREFIX + "Save Data Reset & Player Prefs Deleted");
    }
  }
 

  /// <summary>
  /// Maps list positions to real indexes through the shuffled lists, so InitialiseBiomes must have
  /// run.
  /// </summary>
  private void ReloadCurrentBiomeLevel()
  {
    // Make sure level is currently loaded one
    GameManager._currentLevelIndex = 0;
    _safeHavenIndexs.Clear();
  
    
    for(int i = 0; i < _safeHavenDistsFtue.Length; ++i)
    {
      _safeHavenIndexs.Add(i);
    }
    
    _currentBiomeIndex = _shuffledIndexesBiomes[_currentBiomeInListIndex]; 
    _currentRaftIndex = _shuffledIndexesRafts[_currentRaftInListIndex];

    ReloadCurrentLevel();
  }
  #endregion //private_functions

  /// <summary>
  /// Spawns one unit above the raft and drops the "(Clone)" suffix from the name. Returns null if
  /// the prefab root has no CharacterBase.
  /// </summary>
  private CharacterBase SpawnHelper(bool spawnFX = false)
  {
    GameObject helperObj = GameObject.Instantiate(_helperPrefab, _raft.transform.position + Vector3.up, Quaternion.identity);

    if(spawnFX)
    {
      GameObject spawnFXObj = GameObject.Instantiate(_spawnHelperFX, helperObj.transform.position + new Vector3(0, 0), Quaternion.identity);

      spawnFXObj.name = _spawnHelperFX.name;
    }

    helperObj.name = _helperPrefab.name;

    return helperObj.GetComponent<CharacterBase>();
  }
  
  private void SpawnHaven()
  {
    // The previous haven is destroyed before a new one is made, so this path never leaves two. The
    // spawn count rises on every call.
    if(_currentSafeHaven)
    {
      GameObject.Destroy(_currentSafeHaven.gameObject);
      _currentSafeHaven = null;
    }

    _safeHavenSpawnCount++;

    // The FTUE has its own havens and distances; later levels take the raft's havens in turn.
    bool isFtue = _pIsFtue && _safeHavensFtue.Length > 0;
    int ftueIndex = Mathf.Min(_pSafeHavenFtueIndex, _safeHavensFtue.Length - 1);
    GameObject havenPrefab = isFtue ? _safeHavensFtue[ftueIndex] : _currentRaftParams._safeHavenPrefabs[_currentSafeHavenIndex % _currentRaftParams._safeHavenPrefabs.Length];
    float havenDist = isFtue && ftueIndex < _safeHavenDistsFtue.Length ? _safeHavenDistsFtue[ftueIndex] : _safeHavenDist;
    GameObject havenObj = GameObject.Instantiate(havenPrefab);

    _currentSafeHaven = havenObj.GetComponent<SafeHaven>();
    _currentSafeHaven.OnSpawn(_raft.transform.position.z + havenDist, isFtue);
    ++_currentSafeHavenIndex;
    if(isFtue)
      ++_pSafeHavenFtueIndex;
  }

  /// <summary> A helper for a safe haven to hold until the player saves it. </summary>
  public Helper SpawnHelperAt(Vector3 position)
  {
    GameObject helperObj = GameObject.Instantiate(_helperPrefab, position, Quaternion.identity);
    helperObj.name = _helperPrefab.name;
    return helperObj.GetComponent<Helper>();
  }

  /// <summary>
  /// Terrain streams past: the biome's sections are laid end to end ahead of the raft and go back
  /// to their pool once the raft has left them behind.
  /// </summary>
  private void UpdateTerrain()
  {
    if(!_isInitialised || !_raft || _currentBiomeParams == null || _currentBiomeParams._prefabPool == null)
      return;

    float raftZ = _raft.transform.position.z;
    while(_terrainSections.Count == 0 || _terrainSections[_terrainSections.Count - 1].transform.position.z < raftZ + TERRAIN_SECTION_LENGTH * TERRAIN_SECTIONS_AHEAD)
    {
      GameObject section = _currentBiomeParams.AllocateFromPool();
      if(!section)
        return;

      float sectionZ = _terrainSections.Count == 0 ? raftZ - TERRAIN_SECTION_LENGTH : _terrainSections[_terrainSections.Count - 1].transform.position.z + TERRAIN_SECTION_LENGTH;
      section.transform.position = new Vector3(0f, GlobalDefines.GROUND_LEVEL, sectionZ);
      _terrainSections.Add(section);
    }

    while(_terrainSections[0].transform.position.z < raftZ - 2f * TERRAIN_SECTION_LENGTH)
    {
      _currentBiomeParams.ReturnToPool(_terrainSections[0]);
      _terrainSections.RemoveAt(0);
    }
  }

  /// <summary>
  /// The check comes before the decrement. The frame that brings the duration to zero still shakes,
  /// and the gains drop to zero on the next frame.
  /// </summary>
  private void UpdateCameraShake()
  {
    if(_channelPerlin == null)
      return;

    _channelPerlin.m_AmplitudeGain = (_shakeDuration > 0) ? _channelPerlin.m_AmplitudeGain : 0;
    _channelPerlin.m_FrequencyGain = (_shakeDuration > 0) ? _channelPerlin.m_FrequencyGain : 0;

    _shakeDuration = Mathf.Max(0, _shakeDuration - Time.deltaTime);
  }
  
  /// <summary>
  /// While a chest exists the timer is held at the interval, so once the chest is removed the
  /// interval passes before the next one spawns. No chests spawn at safe haven index 0 or with an
  /// interval of 0.
  /// </summary>
  private void UpdateRewardChest()
  {
    if(_currentChest)
    {
      _rewardChestSpawnTimer = _chestSpawnInterval;
      return;
    }

    if(_chestSpawnInterval > 0 && _rewardChestSpawnTimer <= 0 && _currentSafeHavenIndex > 0)
    {
      SpawnChest();

      if(_rewardChestSpawnTimer > 0)
        _rewardChestSpawnTimer = 0;
    }
    else
      _rewardChestSpawnTimer = Mathf.Max(0, _rewardChestSpawnTimer - Time.deltaTime);
  }
  
  /// <summary>
  /// Returns false only on the tick that spawns an extra helper. The countdown is reset before the
  /// spawn, so another spawn needs it to reach zero again.
  /// </summary>
  private bool UpdateExtraHelpersCountdown()
  {
    if(GameManager._pRaft == null || GameManager._pRaft._tag == "Maxwell" ) // Faux Raft flown away until end of level
      return true;

    // Held until the next arrival at a haven; otherwise it counts down.
    if(_extraHelpersCountdownLockedUntilNextArrival)
      return true;
    _currentExtraHelpersCountdown -= Time.deltaTime;

    // With the HUD's offer there, the offer ends the countdown.
    if(_currentExtraHelpersCountdown <= 0 && ScreenOverlayExtraHelpersRV.Instance == null)
    {
      ResetExtraHelpersRVCountdown();

      GameObject raftObj = GameManager._pRaft.gameObject;

      // Ensure we don't bother spawning extra Helpers for the King!
      if(raftObj.tag != "Maxwell" && !SaveData.IsDemo())
      {
        CharacterBase character = SpawnHelper(true);

        Tile raftMountTile = GameManager._pRaft._raftMountTile;

        Vector3 point = raftObj.transform.position;
        Vector3 direction = raftObj.transform.forward;
        // Cross(forward, up) points to the raft's left in Unity's left-handed axes. A raft facing
        // +z gives (-1, 0, 0), so a dotSign of 1 means the left side.
        Vector3 perpDir = Vector3.Cross(direction, Vector3.up).normalized;

        // Pick a random side of the raft
        int dotSign = UnityEngine.Random.value > 0.5f ? 1 : -1;

        bool spawnedValid = false;

        Tile[] wheelTiles = GameManager._pRaft._wheelTiles;
        int randOffset = UnityEngine.Random.Range(0, wheelTiles.Length);
        int maxIterations = Mathf.Max(wheelTiles.Length, 2*_numChestResources);

        // Search among raft wheel tiles for a valid spawn position
        for(int i = 0; wheelTiles.Length > 0 && i < maxIterations; ++i)
        {
          int key = (i + randOffset) % wheelTiles.Length;
          Tile tile = wheelTiles[key];

          if(tile != raftMountTile && tile._pIsEmpty)
          {
            Vector3 resourceDirection = tile.transform.position - point;
            float dot = Vector3.Dot(resourceDirection, perpDir);

            // Mathf.Sign returns 1 for zero, so a tile exactly on the raft's centre line counts as
            // the dotSign 1 side.
            if(Mathf.Sign(dot) != dotSign)
              continue;

            character.transform.position = tile.transform.position;
            spawnedValid = true;
            break;
          }
        }

        // If no open space on the raft was found, spawn beside the raft
        if(!spawnedValid)
        {
          Vector3 perpDirNormalized = perpDir * dotSign;

          // Pushes out by half the raft's scale on x and z. For example, a raft facing +z with
          // scale x 4 and dotSign 1 gets an offset of (-2, 0, 0).
          perpDirNormalized.x *= raftObj.transform.localScale.x / 2f;
          perpDirNormalized.y *= raftObj.transform.localScale.y;
          perpDirNormalized.z *= raftObj.transform.localScale.z / 2f;

          Vector3 raftSpawn = raftObj.transform.position + perpDirNormalized;
          // Keeps the helper at the height SpawnHelper gave it, one unit above the raft origin.
          raftSpawn.y = character.transform.position.y;

          character.transform.position = raftSpawn;
        }

        // On the raft the helper joins the others; beside it, it waits to be saved.
        ((Helper)character).Initialise(spawnedValid ? BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT : BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED);
        if(spawnedValid)
          AddHelper(character);

        return false;
      }
    }
    
    return true;
  }

  private bool UpdateZombieHoardeCountdown()
  {
    if(GameManager._pRaft == null || GameManager._pRaft._tag == "Maxwell" ) // Faux Raft flown away until end of level
    {
      // Resetting on every frame holds the countdown at its full value while there is no raft or
      // the raft is tagged Maxwell.
      ResetZombieHoardeRVCountdown();
      return true;
    }

 
    if(_zombieHoardInProgress == false)
      _currentZombieHoardeCountdown -= Time.deltaTime;

    // With the HUD's offer there, the offer ends the countdown.
    if(_zombieHoardInProgress == false && _currentZombieHoardeCountdown <= 0 && ScreenOverlayZombieHoardeRV.Instance == null)
    {
      // Hordes last 30 s. Returns false only on the frame a horde starts.
      int duration = 30;
        
      StartZombieHoarde(duration); // seconds
      ResetZombieHoardeRVCountdown();
        
      return false;
    }
    
    return true;
  }

  /// <summary>
  /// Shares _rewardChestSpawnTimer and _currentChest with UpdateRewardChest, which runs first in
  /// the same Update. Does nothing until save data is loaded, or with an interval of 0.
  /// </summary>
  private bool UpdateRewardWorkbenchChest()
  {
    if(_pSaveData == null || _workbenchCoinChestSpawnInterval <= 0)
      return true;

    if(_currentChest)
    {
      _rewardChestSpawnTimer = _workbenchCoinChestSpawnInterval;
      return true;
    }

    if(_workbenchCoinChestSpawnInterval > 0 && _rewardChestSpawnTimer <= 0)
    {
      SpawnChest();

      if(_rewardChestSpawnTimer > 0)
        _rewardChestSpawnTimer = 0;

      return false;
    }
    else
      _rewardChestSpawnTimer = Mathf.Max(0, _rewardChestSpawnTimer - Time.deltaTime);

    return true;
  }
  
  /// <summary>
  /// Does nothing at safe haven index 0, the home haven.
  /// </summary>
  public void SpawnChest([Optional] Tile spawnTile)
  {
    if(_currentSafeHavenIndex > 0)
    {
      // With no raft, the chest stays on the blank tile it is given.
      Vector3 raftToCameraOffsetXZ = GameManager._pRaft != null ? GameManager._pInstance._pCameraParams_Follow._virtualCamera.transform.position - GameManager._pRaft.transform.position : Vector3.zero;
      raftToCameraOffsetXZ.y = 0;

      float distanceModifier = 0;

      Tile chestSpawnTile = spawnTile;

      Raft raft = GameManager._pRaft;

      if(raft != null)
      {
        if(chestSpawnTile == null)
          chestSpawnTile = raft.GetEmptyWheelTile();
      }
      else
      {
        chestSpawnTile = GameManager.GetRandomBlankTile();
      }

      // The given tile will have been right so no searching needed since it's in the distance.
      if(chestSpawnTile == null)
        return;
      _currentChest = GameObject.Instantiate(_chestPrefab, chestSpawnTile.transform.position, Quaternion.identity, chestSpawnTile.transform);
      // Moves the chest away from the follow camera on the ground plane. A camera 10 units behind
      // a raft facing +z, with _moveDistance 3, shifts the chest 3 units along +z.
      _currentChest.transform.position -= raftToCameraOffsetXZ.normalized * _currentChest._moveDistance;
      _currentChest._pDistanceModifierForRaftTiles = distanceModifier;
    }
  }

  public GlobalDefines.Reward GetChestReward(Vector3 rewardedPos, bool isBeaconChest)
  {
    // A beacon chest holds its coins; any other is coins or a resource picked by the drop weights.
    GlobalDefines.Reward reward = new GlobalDefines.Reward();
    reward.currencyType = GlobalDefines.ECurrencyType.COIN;
    if(isBeaconChest)
    {
      reward.rewardType = GlobalDefines.ERewardType.SOS_BEACON_COINS;
      return reward;
    }

    int wood = NTestMapping.percent_wood_drop_weight;
    int metal = NTestMapping.percent_metal_drop_weight;
    int roll = UnityEngine.Random.Range(0, wood + metal + NTestMapping.percent_rope_drop_weight);
    reward.rewardType = UnityEngine.Random.value < 0.5f ? GlobalDefines.ERewardType.RESOURCE : GlobalDefines.ERewardType.CURRENCY;
    reward.resourceType = roll < wood ? GlobalDefines.EResourceType.WOOD : (roll < wood + metal ? GlobalDefines.EResourceType.METAL : GlobalDefines.EResourceType.ROPE);
    return reward;
  }

  // Used for automated sequence of events such as Cut Scene, Rescue Cut Scene or zombie swarm incoming.
  public static void PanFollowCameraToTarget(Transform targetTrans, float holdTime)
  {
    // Override the camera to pass through the raft first.
    if(_instance._panFollowCameraRoutine != null)
      _instance.StopCoroutine(_instance._panFollowCameraRoutine);
    _instance._panFollowCameraRoutine = _instance.StartCoroutine(_instance.PanFollowCamera(targetTrans, holdTime));
  }

  /// <summary> The follow camera holds on the target, then goes back to the raft. </summary>
  private IEnumerator PanFollowCamera(Transform targetTrans, float holdTime)
  {
    SetFollowTarget(targetTrans);
    yield return new WaitForSeconds(holdTime);
    SetCameraFollowTarget();
  }

  private void SetFollowTarget(Transform target)
  {
    CameraParams follow = GetCameraParams(ECamera.FOLLOW);
    if(follow == null)
      return;

    follow._virtualCamera.Follow = target;
    follow._virtualCamera.LookAt = target;
  }

  private void SetCameraFollowTarget()
  {
    Raft raft = GameManager._pRaft;

    GameManager._pInstance.SetFollowTarget(raft != null ? raft.transform : null);
  }


  #region saving

  private void Load()
  {
    // Check if we have loaded any saved module if not do nothing and assume it's first time
    SaveData saveData = SaveData.Load();

    _saveData = saveData;

    _currentSafeHavenIndex = _saveData._safeHavenIndex;

    // A save at the home haven with a non-zero level is corrected to level 0 and written back at
    // once, unless that level was just set off to from home.
    if(_currentSafeHavenIndex == 0 && _currentLevelIndex != 0 && _gameState != EGameState.LOAD_NEXT_LEVEL)
    {
        _currentLevelIndex = 0;
        _saveData._level = 0;
        _saveData.Save();
        _numChestResources = 4; // Force no specialists achivied so the tutorial sets this when completed.
    }

    _currentStage = saveData._stage;
    
    if(_currentStage > 0) // Player has completed some levels so have some rewards
    {
      // Past stage 0, the chest resource count becomes 9999 and the reward chest interval 0. That
      // stops UpdateRewardChest but not the workbench chest.
      _pInstance._numChestResources = 9999;
      _pInstance._chestSpawnInterval = 0;
    }
    else
    {
      _numChestResources = 4; // Force no specialists achivied so the tutorial sets this when completed.
    }

    _currentBiomeIndex = _saveData._biomeIndex; // saved only on safe haven reached
    _currentRaftIndex = _saveData._raftIndex;

    // Needs the shuffled lists built by InitialiseBiomes. An index missing from a list gives -1.
    _currentBiomeInListIndex = _shuffledIndexesBiomes.IndexOf(_currentBiomeIndex);
    _currentRaftInListIndex = _shuffledIndexesRafts.IndexOf(_currentRaftIndex);

    _hasShownOpeningCutScene = PlayerPrefs.GetInt(SK_SHOWN_OPENING_CUT_SCENE, 0) == 1;
    _hasShownArriveAtSafeAreaCutScene = PlayerPrefs.GetInt(SK_SHOWN_SAFE_AREA_ARRIVING_CUT_SCENE, 0) == 1;
    _hasSeenLeftForDeadCutscene = PlayerPrefs.GetInt(GlobalDefines.SK_SEEN_LEFT_FOR_DEAD_CUTSCENE, 0) == 1;

    Debug.LogWarning("LOAD SAVE: ");
    Debug.LogWarning(saveData.ToString());

    // Refreshes _tiles from the active Tile objects in the scene.
    _tiles = GameObject.FindObjectsOfType<Tile>();
  }

  // Store information about the state of the game
  public static void Save()
  {
    // Not while the tiles load: one not loaded yet would write over its saved state.
    if(_saveData == null || _tiles == null || System.Array.Exists(_tiles, tile => tile && !tile._pIsInitialised))
      return;

    // The home raft's tiles are kept apart from the level's.
    if(_raft is HomeRaft)
      _saveData.SetSafeAreaTileData(_tiles);
    else
      _saveData.SetLevelTileData(_tiles);

    _saveData._level = _currentLevelIndex;
    _saveData._stage = _currentStage;
    _saveData._biomeIndex = _currentBiomeIndex;
    _saveData._raftIndex = _currentRaftIndex;
    _saveData._safeHavenIndex = _currentSafeHavenIndex;
    PlayerPrefs.SetInt(SK_SHOWN_OPENING_CUT_SCENE, _hasShownOpeningCutScene ? 1 : 0);
    PlayerPrefs.SetInt(SK_SHOWN_SAFE_AREA_ARRIVING_CUT_SCENE, _hasShownArriveAtSafeAreaCutScene ? 1 : 0);
    PlayerPrefs.SetInt(GlobalDefines.SK_SEEN_LEFT_FOR_DEAD_CUTSCENE, _hasSeenLeftForDeadCutscene ? 1 : 0);
    _saveData.Save();
  }
  #endregion


  #region coroutines

  // waits for the triggered zombie hoarde timer.
  IEnumerator ZombieHoarde(int duration)
  {
    // The camera looks at the raft as the hoarde gathers, then the hoarde runs until every zombie in
    // it is killed or its time is up.
    PanFollowCameraToTarget(_raft.transform, 2f);
    float endTime = Time.time + duration;
    while(Time.time < endTime && (_zombieHoardForming || _zombieHoardeLeftToKill > 0))
      yield return null;

    _zombieHoardForming = false;
    _zombieHoardInProgress = false;
    if(_raft)
      _raft.OnZombieHoardeFinished();
  }
  
  // waits for camera to pan from car, to heli, back to walrus
  IEnumerator OpeningCutScene()
  {
    FadeJoystick(0f, 0f, false);
    SwitchCamera(ECamera.OPENING_CUT_SCENE_1);
    _player.TryStartBehaviour(BehaviourBase.EBehaviour.PLAYER_OPENING_CUT_SCENE);
    _helpersWithPlayer.ForEach(helper => { helper.AbortCurrentBehaviour(); helper.TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_OPENING_CUT_SCENE); });
    // Zombies give chase from behind; they go back to the pool once the cut scene ends.
    for(int i = 0; i < OPENING_CUT_SCENE_ZOMBIES && _openCutSceneZombieSpawnPoint; ++i)
    {
      GameObject zombie = ObjectPool.AllocateZombieFromPool(_openCutSceneZombieSpawnPoint.position + Vector3.right * (2f * i - OPENING_CUT_SCENE_ZOMBIES + 1));
      if(zombie)
        zombie.GetComponent<Zombie>().Initialise(BehaviourBase.EBehaviour.ZOMBIE_OPENING_CUTSCENE, false);
    }
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SwitchCamera(ECamera.OPENING_CUT_SCENE_2);
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SetCameraPriority(ECamera.OPENING_CUT_SCENE_1, 0);
    SetCameraPriority(ECamera.OPENING_CUT_SCENE_2, 0);
    _hasShownOpeningCutScene = true;
    PlayerPrefs.SetInt(SK_SHOWN_OPENING_CUT_SCENE, 1);
    FadeJoystick(1f, CUT_SCENE_FADE_TIME);
    _helpersWithPlayer.ForEach(helper => helper.FinishCurrentBehaviour());
    SwitchGameState(EGameState.MOVE_RAFT);
  }
  
  // waits for camera to pan from walrus, to heli, back to walrus
  IEnumerator RescueCutScene()
  {
    // The helicopter comes in, everyone on the raft boards it, and it flies them from the FTUE to
    // the next level, from a level home.
    FadeJoystick(0f, CUT_SCENE_FADE_TIME, false);
    SwitchCamera(ECamera.RESCUE_CUT_SCENE_1);
    _helicopter.AnimateIn();
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);

    // With every helper dead, no one defends it: the helicopter crashes and a random level follows.
    if(_helpersWithPlayer.Count > 0 && _helpersWithPlayer.TrueForAll(helper => !helper || helper._pIsDead) && _crashedHelicopter)
    {
      _helicopterHasCrashed = true;
      _helicopter.Reset(false);
      _crashedHelicopter.gameObject.SetActive(true);
      yield return _crashedHelicopter.StartCoroutine(_crashedHelicopter.CrashSequence());
      SwitchGameState(EGameState.LOAD_RANDOM_LEVEL);
      yield break;
    }

    SwitchCamera(ECamera.RESCUE_CUT_SCENE_2);
    _player.TryStartBehaviour(BehaviourBase.EBehaviour.BOARD_HELICOPTER);
    foreach(CharacterBase helper in _helpersWithPlayer)
    {
      // Whatever a helper was doing, it leaves it to board.
      if(helper)
      {
        helper.AbortCurrentBehaviour();
        helper.TryStartBehaviour(BehaviourBase.EBehaviour.BOARD_HELICOPTER);
      }
    }
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SwitchCamera(ECamera.RESCUE_CUT_SCENE_3);
    _helicopter.AnimateOut();
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SwitchGameState(_pIsFtue ? EGameState.LOAD_NEXT_LEVEL : EGameState.LOAD_CURRENT_LEVEL);
  }

  // waits for camera to pan from walrus, to heli, to walrus, over the heli left text
  IEnumerator ArriveAtSafeAreaHomeCutScene()
  {
    FadeJoystick(0f, CUT_SCENE_FADE_TIME, false);
    SwitchCamera(ECamera.RESCUE_CUT_SCENE_4);
    _helicopter.AnimateIn();
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SetCameraPriority(ECamera.RESCUE_CUT_SCENE_4, 0);
    _hasShownArriveAtSafeAreaCutScene = true;
    PlayerPrefs.SetInt(SK_SHOWN_SAFE_AREA_ARRIVING_CUT_SCENE, 1);
    FadeJoystick(1f, CUT_SCENE_FADE_TIME);
    SwitchGameState(EGameState.HOME_SAFE_AREA);
  }

  // waits for camera to pan from walrus, to heli, to walrus, over the heli left text
  IEnumerator LeaveSafeAreaHomeCutScene()
  {
    FadeJoystick(0f, CUT_SCENE_FADE_TIME, false);
    SwitchCamera(ECamera.RESCUE_CUT_SCENE_4);
    _helicopter.AnimateOut();
    yield return new WaitForSeconds(CUT_SCENE_SHOT_TIME);
    SwitchGameState(EGameState.LOAD_NEXT_LEVEL);
  }
  
  private static void SetGameplayModeForAnalytics()
  {
    Debug.Log("*!*!*SET-GAMEPLAY DCBrain.Instance.Init");

    // for automated events for minion and survivor reaction based on performance
    Debug.Log("**** change to optimising state");

    Debug.Log("*!Init List");

    Debug.Log("**** change to rescue state");
    Debug.Log("**** change to rescue state");
  }

  private void OnAppClose()
  {
    Save();
  }

    #endregion coroutines
    /// <summary>
    /// The first call only creates the object, active. Later calls show or hide it.
    /// </summary>
    public static void ToggleFPSDisplay()
  {
    if(!_debugFPSObj)
    {
      GameObject debugObj = new GameObject("debug_fps");
      debugObj.transform.SetParent(GameManager._pInstance.transform);

      debugObj.AddComponent<TMPro.TextMeshProUGUI>();
      _debugFPSObj = debugObj;
    }
    else
    {
      _debugFPSObj.SetActive(!_debugFPSObj.activeInHierarchy);
    }
  }
  
  private void AddDebugMenu()
  {
  }
}
