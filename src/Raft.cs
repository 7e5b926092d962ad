using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class Raft : MonoBehaviour, IWorldResetMember {
  [System.Serializable] public class Goal {
    public enum EGoalType {
      COLLECT_RESOURCE = 0,
      SAVE_SURVIVORS = 1,
      EXPAND_RAFT = 2,
      SOS_BEACON = 3,
    }

    public EGoalType _type;

    [HideInInspector] public string _pDisplayText;
    [HideInInspector] public int _pID;
    [HideInInspector] public int _currentValue;
    public int _targetValue;
    public int _rewardValue;
    [HideInInspector] public GlobalDefines.EResourceType _targetResourceCollectionType;

    bool _isCompleted;

    //-------------------------------------------------------------------------

    public void Initialise() {
      _currentValue = 0;
      _isCompleted = false;

      Tile._OnAnyTileUnlocked += OnAnyTileUnlocked;
      ResourceManager._OnResourceChanged += OnResourceChanged;

      if (_type == EGoalType.COLLECT_RESOURCE) {
        OnResourceChanged(_targetResourceCollectionType, 0);
      }
    }

    //-------------------------------------------------------------------------

    public void OnGoalComplete() {
      if (Raft._helpersSavedCount <= 0) {
        Raft._helpersSavedCount = 0;
      }

      CurrencyManager.AddCoin(GameManager._pRaft.transform.position, _rewardValue);

      Tile._OnAnyTileUnlocked -= OnAnyTileUnlocked;
      ResourceManager._OnResourceChanged -= OnResourceChanged;
    }

    //-------------------------------------------------------------------------

    /// <summary> Stops listening, as when its raft goes with the level. </summary>
    public void Release() {
      Tile._OnAnyTileUnlocked -= OnAnyTileUnlocked;
      ResourceManager._OnResourceChanged -= OnResourceChanged;
    }

    //-------------------------------------------------------------------------

    /// <summary> Asks the raft to run the completion sequence once the target is reached. </summary>
    void CheckGoalComplete() {
      if (_isCompleted || _currentValue < _targetValue) {
        return;
      }

      _isCompleted = true;
      GameManager._pRaft.OnCompleteGoal();
    }

    //-------------------------------------------------------------------------

    public void OnRepairSOSBeacon(int cost) {
      if (_type != EGoalType.SOS_BEACON) {
        return;
      }

      _currentValue += cost;
      if (_currentValue >= _targetValue) {
        _currentValue = _targetValue;
      }
      CheckGoalComplete();
    }

    //-------------------------------------------------------------------------

    public void OnSaveHelper() {
      if (_type != EGoalType.SAVE_SURVIVORS) {
        return;
      }

      _currentValue++;
      CheckGoalComplete();
    }



    //=========================================================================
    //  EVENTS
    //=========================================================================

    void OnAnyTileUnlocked(Tile tile, bool duringGameplay) {
      OnAnyTileUnlocked(tile);
    }

    void OnAnyTileUnlocked(Tile tile) {
      if (_type != EGoalType.EXPAND_RAFT) {
        return;
      }

      _currentValue++;

      if (_currentValue >= _targetValue) {
        _currentValue = _targetValue;
      }

      CheckGoalComplete();
    }

    void OnResourceChanged(GlobalDefines.EResourceType resourceType, int delta) {
      if (_targetResourceCollectionType != resourceType) {
        return;
      }

      if (  _type != EGoalType.COLLECT_RESOURCE
        && _type != EGoalType.SOS_BEACON) {
        return;
      }

      _currentValue = ResourceManager.GetResourceAmount(resourceType);
      CheckGoalComplete();
    }
  }

  private const string DEBUG_LOG_PREFIX = "[Raft] ";

  [Header("Goal Data")]
  [SerializeField] private Goal[] _raftGoals;

  [Header("Speed settings")]
  [SerializeField] private float _baseSpeed;
  [SerializeField] private float _wheelSpeedEffector;
  [SerializeField] private float _ftueSpeed;
  [Header("Initial resources")]
  [SerializeField] private GameObject _initialResources;

  [Header("Speed intervals")]
  [SerializeField] private float _intervalStationary;
  [SerializeField] private float _intervalMoving;
  [SerializeField] private float _intervalFtue;

  [SerializeField] private int _spikeCoinRewardZombieCount;

  [SerializeField] private ZombieBoardingCap[] _boardingCap;

  [System.Serializable] public class ZombieBoardingCap {
    public int _numTiles;
    public int _cap;
  }

  [SerializeField] public ReactBounce _pGoalCompleteReact;

  public static int _helpersSavedCount;

  public int _pHelpersSavedCount {
    get { return _helpersSavedCount; }
  }

  public Goal _pCurrentRaftGoal {
    get { return _currentRaftGoal; }
  }

  public int _pNumZombiesOnRaft {
    get { return _zombiesOnRaft.Count; }
  }

  public int _pNumZombieHoardeOnRaft {
    get { return _currentHoardeBoarded; }
  }

  public int _pSpikeCoinRewardZombieCount {
    get { return _spikeCoinRewardZombieCount; }
  }

  public float _pCurrentSpeed {
    get { return _currentSpeed; }
  }

  public float _pMaximumSpeed {
    get { return _raftWheels.Length * _wheelSpeedEffector; }
  }

  bool _isMoving;

  float _zombieHoardeBoardIntervalTimer = 0.0f;
  bool  _zombieHoardeBoardIntervalReached = false;
  float _zombieBoardIntervalTimer = 0.0f;
  bool  _zombieBoardIntervalReached = true;

  float _potentialSpeed;
  float _currentSpeed;
  float _deltaTime;
  float _jetSpeedMultiplier;

  AudioSource _raftMoveAS;

  public static bool _pIsMovementBlocked { get; set; }

  public static bool _pIsZombieBoardingBlocked { get; set; }

  public bool _pIsMoving {
    get { return _isMoving; }
  }

  public string _tag {
    get { return gameObject.tag; }
  }

  public int _level;

  public int _helpersAtTownHall;
  public int _helpersAtHomeRaftCount;
  public int _helpersRoamingHomeRaftCount;
  public int _helpersVisitedTownHallCount;
  public int _helpersTakenToNextLevelCount;  // #ftue hack
  protected Transform _transform;
  protected NavMeshSurface _navMeshSurface;
  protected List<NavMeshAgent> _agentsOnRaft;
  protected List<CharacterBase> _zombiesOnRaft;
  protected List<CharacterBase> _helpersOnRaft;
  protected RaftWheel[] _raftWheels;

  public List<CharacterBase> _pZombiesOnRaft {
    get { return _zombiesOnRaft; }
  }

  public List<CharacterBase> _pHelpersOnRaft {
    get { return _helpersOnRaft; }
  }

  /// <summary> The raft's first wheel tile, where the raft is powered from. </summary>
  public Tile _raftMountTile {
    get { return System.Array.Find(_wheelTiles, tile => tile._pIsRaftWheelTile); }
  }

  /// <summary> The raft's wheel tiles and its blank tiles, where wheels may stand. </summary>
  public Tile[] _wheelTiles {
    get { return System.Array.FindAll(GetComponentsInChildren<Tile>(), tile => tile._pIsRaftWheelTile || tile._pIsEmpty); }
  }

  int _currentHoardeBoarded = 0;

  int _currentGoalIndex;
  Goal _currentRaftGoal;
  bool _goalSequenceInProgress;

  #region RaftLevelAchievements
  protected virtual void OnAddHelperToHomeRaft() { }
  protected virtual void OnRemoveHelperFromHomeRaft() { }
  public virtual int HelpersRequiredForNextLevel() { return -1; }
  public virtual int HelpersRequiredForPrevLevel() { return -1; }
  #endregion

  //---------------------------------------------------------------------------

  protected void Awake() {
    _transform = transform;

    _level = 1;
    _helpersSavedCount = 0;

    _agentsOnRaft  = new List<NavMeshAgent>();
    _zombiesOnRaft = new List<CharacterBase>();
    _helpersOnRaft = new List<CharacterBase>();

    _raftWheels = GetComponentsInChildren<RaftWheel>();

    _navMeshSurface = GetComponent<NavMeshSurface>();

    SetupGoals();

    RegisterWorldResetMember();
  }

  //---------------------------------------------------------------------------

  protected void OnDestroy() {
    UnRegisterWorldResetMember();
    _currentRaftGoal?.Release();
    _raftGoals = null;
    _initialResources = null;

    _raftMoveAS = null;

    _agentsOnRaft.Clear();
    _agentsOnRaft = null;

    _zombiesOnRaft.Clear();
    _zombiesOnRaft = null;

    _helpersOnRaft.Clear();
    _helpersOnRaft = null;

    _currentRaftGoal = null;
  }

  //---------------------------------------------------------------------------

  void Update() {
    _deltaTime = Time.deltaTime;

    UpdateZombieBoardTimer();
    UpdateLocomotion();
    // The raft travels along world +z, carrying its agents with it.
    _transform.position += Vector3.forward * (_currentSpeed * _deltaTime);
    UpdateAgents();
  }

  //---------------------------------------------------------------------------

  public UnityEngine.LayerMask GetNavMeshLayerMask() {
    return _navMeshSurface.layerMask;
  }

  //---------------------------------------------------------------------------

  public void Move() {
    if (_pIsMovementBlocked || _isMoving) {
      return;
    }

    PlayerPrefs.SetInt("TutorialFirstMoved", 1);

    _potentialSpeed = _baseSpeed;
    _isMoving = true;

    _raftMoveAS = AudioHelper.PlayLoopingSfxFollowTarget(GlobalDefines.AUDIO_SFX_RAFT_MOVE, _transform);
  }

  //---------------------------------------------------------------------------

  public void Stop() {
    if (_pIsMovementBlocked) {
      return;
    }

    _potentialSpeed = 0.0f;
    _isMoving = false;

    AudioHelper.StopLoopingSfxByAudioSource(_raftMoveAS);
  }

  //---------------------------------------------------------------------------

  public bool CanZombieBoard() {
    if (_pIsZombieBoardingBlocked || _currentHoardeBoarded > 0) {
      return false;
    }

    int numTilesUnlocked = GameManager.NumTilesUnlocked();
    for (int i = 0; i < _boardingCap.Length; ++i) {
      if (numTilesUnlocked < _boardingCap[i]._numTiles) {
        if (_zombiesOnRaft.Count >= _boardingCap[i]._cap) {
          return false;
        }
        else {
          break;
        }
      }
    }

    return true;
  }

  //---------------------------------------------------------------------------

  public string GetRaftTileId() {
    Tile mountTile = _raftMountTile;
    return mountTile != null ? mountTile._pId : "";
  }

  //---------------------------------------------------------------------------

  /// <summary> Helpers walking about the raft stop where they are and pick their way again. </summary>
  public void StopAllPathMovers() {
    foreach (CharacterBase helper in _helpersOnRaft) {
      if (helper && helper.GetBehaviour() == BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT) {
        helper.SetNavAgentDestination(helper.transform.position);
      }
    }
  }

  //---------------------------------------------------------------------------

  /// <summary> Locked tiles show again whether the player can pay for them. </summary>
  public void UpdateAffordIndicators() {
    foreach (Tile tile in GetComponentsInChildren<Tile>()) {
      tile.UpdateLockedVisual();
    }
  }

  //---------------------------------------------------------------------------

  /// <summary> A random unlocked blank tile of the raft, or null. </summary>
  public Tile GetEmptyWheelTile() {
    Tile[] emptyTiles = System.Array.FindAll(_wheelTiles, tile => tile._pIsEmpty && tile._pIsUnlocked);
    return emptyTiles.Length > 0 ? emptyTiles[Random.Range(0, emptyTiles.Length)] : null;
  }

  //---------------------------------------------------------------------------

  public void ClearCurrentGoal() {
    _currentRaftGoal = null;
  }

  //---------------------------------------------------------------------------

  public static void ResetSavedHelperCount() {
    _helpersSavedCount = 0;
  }

  //---------------------------------------------------------------------------
  // ReSharper disable UnusedMember.Global

  public static void ResetGoals() {
    for (int i = 0; i < GameManager._pRaft._raftGoals.Length; ++i) {
      Goal goal = GameManager._pRaft._raftGoals[i];
      if (goal == null) {
        continue;
      }

      goal._currentValue = 0;
    }
  }

  // ReSharper restore UnusedMember.Global
  //---------------------------------------------------------------------------

  public void OnSOSBeaconRepair(int cost) {
    _currentRaftGoal?.OnRepairSOSBeacon(cost);
  }

  //---------------------------------------------------------------------------

  public void OnSaveHelper(CharacterBase helper) {
    // We add to a var that gets analysed when a goal is complete. It counts how many helpers were saved during a goal.
    _helpersSavedCount++;

    AddAgent(helper._pNavMeshAgent);
    OnAddHelperToHomeRaft();

    _currentRaftGoal?.OnSaveHelper();
  }

  //---------------------------------------------------------------------------

  public void OnZombieBoard(CharacterBase zombie) {
    // While a hoarde is aboard, only its own zombies may join it.
    if (_currentHoardeBoarded > 0 && !GameManager._p_ZombieHoardInProgress) {
      zombie.Kill();
      return;
    }
    else if (GameManager._p_ZombieHoardInProgress) {
      _currentHoardeBoarded++;
    }

    NavMeshAgent agent = zombie.GetComponent<NavMeshAgent>();

    AddAgent(agent);
  }

  //---------------------------------------------------------------------------

  public void OnZombieDeath(CharacterBase zombie) {
    RemoveAgent(zombie._pNavMeshAgent);
  }

  //---------------------------------------------------------------------------

  public void OnZombieHoardeFinished() {
    _currentHoardeBoarded = 0;
  }

  //---------------------------------------------------------------------------

  public virtual void Initialise() { }

  //---------------------------------------------------------------------------

  public NavMeshAgent GetFirstHelperAgentInactive() {
    foreach (NavMeshAgent agent in _agentsOnRaft) {
      CharacterBase pBase = agent.GetComponent<CharacterBase>();
      if (pBase == null) {
        Debug.LogFormat("<color=#0080C0FF>[Raft] GetFirstHelperAgentInactive() ; iterating over illegal agent: {0} </color>", agent);

        continue;
      }

      Helper pInteractive = pBase as Helper;
      if (pInteractive == null) {
        continue;
      }

      if (pInteractive._pWorkTile == null) {
        return pInteractive.GetComponent<NavMeshAgent>();
      }
    }

    return null;
  }

  //---------------------------------------------------------------------------

  public NavMeshAgent GetFirstHelperAgent() {
    foreach (NavMeshAgent agent in _agentsOnRaft) {
      CharacterBase pBase = agent.GetComponent<CharacterBase>();
      if (pBase == null) {
        Debug.LogFormat("<color=#0080C0FF>[Raft] GetFirstHelperAgent() #ftue-hack ; iterating over illegal agent: {0} </color>", agent);

        continue;
      }

      Helper pInteractive = pBase as Helper;
      if (pInteractive == null) {
        continue;
      }

      // get the helper that is most ready to dock
      if (pInteractive.GetBehaviour() == BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT) {
        return pInteractive.GetComponent<NavMeshAgent>();
      }

      if (pInteractive._pWorkTile == null) {
        return pInteractive.GetComponent<NavMeshAgent>();
      }
    }

    return null;
  }

  //---------------------------------------------------------------------------

  /// <summary>
  /// Agents on the raft are carried along with it. A persistent helper also joins the player's
  /// helpers.
  /// </summary>
  public void AddAgent(NavMeshAgent agent, bool persistent = true) {
    if (_agentsOnRaft.Contains(agent)) {
      return;
    }
    _agentsOnRaft.Add(agent);

    CharacterBase character = agent.GetComponent<CharacterBase>();
    if (character is Zombie) {
      _zombiesOnRaft.Add(character);
    }

    if (character is Helper) {
      _helpersOnRaft.Add(character);
      if (persistent) {
        GameManager.AddHelper(character);
      }
    }
  }

  //---------------------------------------------------------------------------

  public void RemoveAgent(NavMeshAgent agent) {
    _agentsOnRaft.Remove(agent);

    CharacterBase character = agent.GetComponent<CharacterBase>();
    _zombiesOnRaft.Remove(character);
    _helpersOnRaft.Remove(character);
  }

  //---------------------------------------------------------------------------

  public Vector3 RelativeVelocity() {
    return Vector3.right * _baseSpeed;
  }

  //---------------------------------------------------------------------------

  public void ToggleInitialResources(bool isActive) {
    _initialResources.SetActive(isActive);
  }
  public bool TryGetClosestZombie(Vector3 fromPosition, out CharacterBase zombie) {
    zombie = null;
    if (_zombiesOnRaft.Count == 0) {
      return false;
    }

    float min = -1.0f;
    for (int i = 0; i < _zombiesOnRaft.Count; ++i) {
      float dist = Vector3.Distance(fromPosition, _zombiesOnRaft[i].transform.position);
      if (min < 0 || dist < min) {
        min = dist;
        zombie = _zombiesOnRaft[i];
      }
    }

    return zombie != null;
  }

  //---------------------------------------------------------------------------

  public void ApplyJetSpeedMultiplier(float speedMultiplier) {
    _jetSpeedMultiplier = speedMultiplier;
  }

  //---------------------------------------------------------------------------

  public void OnCompleteGoal() {
    StartCoroutine(GoalCompleteSequence() );
  }

  //---------------------------------------------------------------------------

  public IEnumerator GoalCompleteSequence() {
    yield return new WaitUntil(() => !_goalSequenceInProgress);  // flag used to ensure update thread sequence is cleaned up before processing the next goal in the sequence

    _goalSequenceInProgress = true;

#if TEST_FUNCTIONALITY
    DebugManager._pinstance.Notify("Goal complete!");
#endif

    yield return new WaitForSeconds(0.25f);

    _pGoalCompleteReact.Go();

    GameManager.ShakeCamera(0.03f, 0.5f);

    yield return new WaitForSeconds(1.0f);

    _raftGoals[_currentGoalIndex].OnGoalComplete();

    // The next goal follows; after the last one the raft has no goal.
    if (_currentGoalIndex + 1 < _raftGoals.Length) {
      _currentGoalIndex++;
      PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_GOAL_INDEX, _currentGoalIndex);

      _currentRaftGoal = _raftGoals[_currentGoalIndex];
      _currentRaftGoal.Initialise();
    }
    else {
      ClearCurrentGoal();
    }

    yield return new WaitForSeconds(0.5f);

    _goalSequenceInProgress = false;
    yield return null;
  }

  //---------------------------------------------------------------------------

  private void SetupGoals() {
    if (_raftGoals == null || _raftGoals.Length == 0) {
      return;
    }

    // The resource a goal asks for is hidden in the inspector and chosen here.
    for (int i = 0; i < _raftGoals.Length; ++i) {
      _raftGoals[i]._pID = i;
      _raftGoals[i]._targetResourceCollectionType = ChooseRandomResource();
    }

    _currentGoalIndex = Mathf.Clamp(PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_GOAL_INDEX, 0), 0, _raftGoals.Length - 1);
    _currentRaftGoal = _raftGoals[_currentGoalIndex];
    _currentRaftGoal.Initialise();
  }

  //---------------------------------------------------------------------------

  GlobalDefines.EResourceType ChooseRandomResource() {
    int index = Random.Range(0, (int)GlobalDefines.EResourceType.NUM_RESOURCES);

    switch (index) {
      case 0: {
        return GlobalDefines.EResourceType.METAL;
      }
      case 1: {
        return GlobalDefines.EResourceType.WOOD;
      }
      case 2: {
        return GlobalDefines.EResourceType.ROPE;
      }
      default: {
        return GlobalDefines.EResourceType.NUM_RESOURCES;
      }
    }
  }

  //---------------------------------------------------------------------------

  GlobalDefines.EResourceType MostNeededResource() {
    int ret = 0;
    foreach (System.Enum value in System.Enum.GetValues(typeof(GlobalDefines.EResourceType))) {
      GlobalDefines.EResourceType resourceType = (GlobalDefines.EResourceType)value;
      if (resourceType == GlobalDefines.EResourceType.NUM_RESOURCES) {
        continue;
      }

      int delta = _currentRaftGoal._targetValue - _currentRaftGoal._currentValue;
      int resource = ResourceManager.GetResourceAmount(resourceType);
      if (delta > ret && resource <= delta) {
        ret = (int)resourceType;
      }
    }

    return (GlobalDefines.EResourceType)ret;
  }

  //---------------------------------------------------------------------------

  private void UpdateGoalUI() {
    UpdateDisplayText();
  }

  //---------------------------------------------------------------------------

  void UpdateDisplayText(bool isInit = false) {
    if (_currentRaftGoal == null) {
      return;
    }

    // The goal's progress, e.g. "3/10".
    _currentRaftGoal._pDisplayText = _currentRaftGoal._currentValue + "/" + _currentRaftGoal._targetValue;
  }

  //---------------------------------------------------------------------------

  protected void HideLevelBar() {
  }

  //---------------------------------------------------------------------------

  /// <summary>
  /// The raft's speed eases toward the base speed plus each powered wheel's share (the FTUE speed
  /// in the FTUE), and drops to nothing once it stops.
  /// </summary>
  private void UpdateLocomotion() {
    _raftWheels = GetComponentsInChildren<RaftWheel>();

    if (_isMoving) {
      int numWheelsPowered = System.Array.FindAll(_raftWheels, wheel => wheel._pIsPowered).Length;
      float targetSpeed = GameManager._pIsFtue ? _ftueSpeed : _baseSpeed + numWheelsPowered * _wheelSpeedEffector;
      _potentialSpeed = Mathf.MoveTowards(_potentialSpeed, targetSpeed, Mathf.Max(_baseSpeed, _wheelSpeedEffector) * _deltaTime);
    }

    if (_jetSpeedMultiplier != 0f) {
      _currentSpeed = _potentialSpeed * _jetSpeedMultiplier;
    }
    else {
      _currentSpeed = _potentialSpeed;
    }
  }

  //---------------------------------------------------------------------------

  private void UpdateZombieBoardTimer() {
    float interval;
    if (GameManager._pIsFtue) {
      interval = _intervalFtue * GameManager.NTestMapping.zombie_board_time_ftue_multiplier;
    }
    else {
      interval = _isMoving ? _intervalMoving * GameManager.NTestMapping.zombie_board_time_moving_multiplier : _intervalStationary * GameManager.NTestMapping.zombie_board_time_stationary_multiplier;
    }

    // A zombie tries to board every interval.
    if (_zombieBoardIntervalReached) {
      _zombieBoardIntervalReached = false;
      _zombieBoardIntervalTimer = interval;
    }

    _zombieBoardIntervalTimer -= _deltaTime;

    if (_zombieBoardIntervalTimer <= 0.0f) {
      _zombieBoardIntervalReached = true;

      if (CanZombieBoard() && ZombieManager._pInstance) {
        ZombieManager._pInstance.BoardZombie();
      }
    }
  }

  //---------------------------------------------------------------------------

  private void UpdateAgents() {
    float amount = _currentSpeed * _deltaTime;

    // A boarded zombie rides as the raft's child, so only the others are moved here.
    foreach (NavMeshAgent agent in _agentsOnRaft) {
      if (agent.transform.parent != _transform)
        agent.transform.position += Vector3.forward * amount;
    }
  }

  //---------------------------------------------------------------------------

  public void RegisterWorldResetMember() {
    if (WorldResetManager._pInstance) {
      WorldResetManager._pInstance.AddWorldResetMember(this);
    }
  }

  //---------------------------------------------------------------------------

  public void UnRegisterWorldResetMember() {
    if (WorldResetManager._pInstance) {
      WorldResetManager._pInstance.RemoveWorldResetMember(this);
    }
  }

  //---------------------------------------------------------------------------

  public void ResetWorldPosition(float offsetPosition) {
    _transform.position += Vector3.back * offsetPosition;
  }
}
