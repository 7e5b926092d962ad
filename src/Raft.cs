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

    //-------------------------------------------------------------------------

    public void Initialise() {
#if ANALYTICS_UNITY || ANALYTICS_ADJUST
      AnalyticsClient.GoalStarted(_pID, 0, 0, 0, deprecated: true);
#else
      AnalyticsClient.GoalStarted(_pID, 0, 0, 0);
#endif

      if (UIManager.totalStartedGoals == 0) {
        // track first goal
        AnalyticsClient.TrackFirstGoalStarted();
      }
      UIManager.totalStartedGoals++;

      _currentValue = 0;

      ExpandHelperManager.OnAnyTileUnlockedEvent += OnAnyTileUnlocked;

      if (_type == EGoalType.COLLECT_RESOURCE) {
        OnResourceChanged(_targetResourceCollectionType, 0);
      }
    }

    //-------------------------------------------------------------------------

    public void OnGoalComplete() {
      if (Raft._helpersSavedCount <= 0) {
        Raft._helpersSavedCount = 0;
      }

      int numTotalCompletedGoals = UIManager.totalCompletedGoalsInSession;
      AnalyticsClient.GoalEnded(_pID, AnalyticsClient.EGoalEndedResult.Win, numTotalCompletedGoals + 1, ExpandHelperManager._pNumHelpers_Default, Raft._helpersSavedCount,
        deprecated: true
      );
      UIManager.totalCompletedGoalsInSession++;

      InventorySystem.IncrementOrAddCoinRewardCounterBy(_rewardValue);
      InventorySystem.IncrementOrAddCoinRewardCounterDuringSessionBy(_rewardValue);

      if (_type == EGoalType.EXPAND_RAFT) {
        GameProgression.IncrementNumLifeExpansionsCompleted();
      }
      else if (_type == EGoalType.SAVE_SURVIVORS) {
        GameProgression.IncrementNumGoalSurvivorsSaved(_targetValue);
      }

      GameEvents.OnGoalComplete(0);

      if (_type == EGoalType.SAVE_SURVIVORS) {
        HelperQuestInfo.CompleteQuest(
          isFakeBoss: false,
          bossPieceProgressEarned: 0,
          descriptionOnBossButtonOnMaxBossPieceProgress: "");
      }

      ExpandHelperManager.OnAnyTileUnlockedEvent -= OnAnyTileUnlocked;
      ResourceManager.resourceChangedEvent -= OnResourceChanged;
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
      UIManager.RaftGoalResourceCostActionPerformed();
    }

    //-------------------------------------------------------------------------

    public void OnSaveHelper() {
      if (_type != EGoalType.SAVE_SURVIVORS) {
        return;
      }

      _currentValue++;
      UIManager.RaftGoalResourceCostActionPerformed();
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

      UIManager.RaftGoalUnlockTileActionPerformed();
    }

    void OnResourceChanged(GlobalDefines.EResourceType resourceType, int delta) {
      if (_targetResourceCollectionType != resourceType) {
        return;
      }

      if (  _type != EGoalType.COLLECT_RESOURCE
        && _type != EGoalType.SOS_BEACON) {
        return;
      }

      _currentValue = ResourceManager._pinstance.GetResourceAmount(resourceType);
      UIManager.RaftGoalResourceCostActionPerformed();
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
  bool  _zombieBoardIntervalReached = false;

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

  void Awake() {
    _transform = transform;

    _level = 1;
    _helpersSavedCount = 0;

    _agentsOnRaft  = new List<NavMeshAgent>();
    _zombiesOnRaft = new List<CharacterBase>();
    _helpersOnRaft = new List<CharacterBase>();

    _raftWheels = GetComponentsInChildren<RaftWheel>();

    _navMeshSurface = GetComponent<NavMeshSurface>();

    SetupGoals();

    ZombieHorde._numAttackingZombiesOnBoardingZones = 0;
  }

  //---------------------------------------------------------------------------

  void OnDestroy() {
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
    if (UIManager._pinstance._pIsSaveRestoreInProgress) {
      return;
    }

    _deltaTime = Time.deltaTime;

    UpdateZombieBoardTimer();
    UpdateLocomotion();
    UpdateAgents();
  }

  //---------------------------------------------------------------------------

  public UnityEngine.LayerMask GetNavMeshLayerMask() {
    return _navMeshSurface.layerMask;
  }

  //---------------------------------------------------------------------------

  public void Move() {
    if (  TutorialController._pinstance._pIsBlockingInput
      || _pIsMovementBlocked
      || MenuPromotionController._pinstance._pIsShopping) {

      return;
    }

    PlayerPrefs.SetInt("TutorialFirstMoved", 1);

    _potentialSpeed = _baseSpeed;
    _isMoving = true;

    SoundManager._pinstance.PlayRaftMove(ref _raftMoveAS);
  }

  //---------------------------------------------------------------------------

  public void Stop() {
    if (_pIsMovementBlocked) {
      return;
    }

    _potentialSpeed = 0.0f;
    _isMoving = false;

    SoundManager._pinstance.StopRaftMove(ref _raftMoveAS);
  }

  //---------------------------------------------------------------------------

  public bool CanZombieBoard() {
    if (_pIsZombieBoardingBlocked || _currentHoardeBoarded > 0) {
      return false;
    }

    int raftDistance = HomeRaftController._pinstance._pCurrentLandTiles.Count;
    for (int i = 0; i < _boardingCap.Length; ++i) {
      if (raftDistance < _boardingCap[i]._numTiles) {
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
    for (int i = 0; i < GameData._pInstance._goalCollection._goals.Length; ++i) {
      Goal goal = GameData._pInstance._goalCollection._goals[i];
      if (goal == null) {
        continue;
      }

      goal._currentValue = 0;
    }
  }

  // ReSharper restore UnusedMember.Global
  //---------------------------------------------------------------------------

  public void OnSOSBeaconRepair(int cost) {
    _currentRaftGoal.OnRepairSOSBeacon(cost);
  }

  //---------------------------------------------------------------------------

  public void OnSaveHelper(CharacterBase helper) {
    // We add to a var that gets analysed when a goal is complete. It counts how many helpers were saved during a goal.
    _helpersSavedCount++;

    helper.AddToHomeRaft();

    _currentRaftGoal.OnSaveHelper();
  }

  //---------------------------------------------------------------------------

  public void OnZombieBoard(CharacterBase zombie) {
    if (  _currentHoardeBoarded > 0
      && zombie._pModel._pType != CharacterModel.EType.HOARD_SMALL
      && zombie._pModel._pType != CharacterModel.EType.HOARD_BIG) {

      zombie.SetToDie();
      return;
    }
    else if (zombie._pModel._pType == CharacterModel.EType.HOARD_SMALL) {
      zombie.SetForRaftHoarde();
      zombie.GetComponent<HordeBoat>().GetBoat();
      _currentHoardeBoarded = 20;
      return;
    }
    else if (zombie._pModel._pType == CharacterModel.EType.HOARD_BIG) {
      zombie.SetForRaftHoarde();
      zombie.GetComponent<HordeBoat>().GetBoat();
      _currentHoardeBoarded = 30;
      return;
    }

    NavMeshAgent agent = zombie.GetComponent<NavMeshAgent>();
    Vector3 pos = SpawnHordeManager._pinstance.LocateBoardingZones();
    if (pos != null) {
      agent.Warp(pos);
    }
    else {
      zombie.SetToDie();
      return;
    }
    
    zombie.SetForRaftPersistence();

    AddAgent(agent);
  }

  //---------------------------------------------------------------------------

  public void OnZombieDeath(CharacterBase zombie) {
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

      CharacterInteractive pInteractive = pBase as CharacterInteractive;
      if (pInteractive == null) {
        continue;
      }

      if (!pInteractive.IsAbleToMove()) {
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

      CharacterInteractive pInteractive = pBase as CharacterInteractive;
      if (pInteractive == null) {
        continue;
      }

      // get the helper that is most ready to dock
      if (AreaManager._pinstance._pCurrentArea != AreaManager.EArea.HOME) {
        CharacterState state = pInteractive.GetComponent<CharacterStateMachine>()._currentState;
        if (  (state != null && state.GetType() == typeof(CHSRaftFollowTarget))
          || pInteractive._pIsTransitionInProgress) {

          return pInteractive.GetComponent<NavMeshAgent>();
        }
      }

      if (!pInteractive.IsAbleToMove()) {
        return pInteractive.GetComponent<NavMeshAgent>();
      }
    }

    return null;
  }

  //---------------------------------------------------------------------------

  public void AddAgent(NavMeshAgent agent, bool persistent = true) {
    _agentsOnRaft.Add(agent);

    CharacterBase character = agent.GetComponent<CharacterBase>();
    if (character._pModel._pType == CharacterModel.EType.ZOMBIE) {
      _zombiesOnRaft.Add(character);
    }

    if (character._pModel._pType == CharacterModel.EType.HELPER) {
      if (character._pModel._hasOxygenProtection) {
        AreaManager._pinstance._pHomeRaft.AddHelper(character);
      }
      else {
        _helpersOnRaft.Add(character);
        ExpandHelperManager._pinstance.AddHelper(character);
      }
    }

    if (persistent) {
      character.SetForRaftPersistence();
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

  public void ApplyJetSpeedMutliplier(float speedMultiplier) {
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

    if (_currentGoalIndex == GameData._pInstance._goalCollection._goals.Length && HelperQuestInfo.CurrentQuestIsBoss()) {
      _raftGoals = null;
      SetupGoals();
    }

    FTUEManager.Block();

    if (_currentGoalIndex >= GameData._pInstance._goalCollection._goals.Length) {
      if (!HelperQuestInfo.CurrentQuestIsBoss()) {
        QuestManager._pinstance.SetCurrentQuestToRandom(QuestManager.EQuestTag.FAKE_BOSS);
      }
    }

#if UNITY_EDITOR
    GameObject particleSystemPrefab = (GameObject)UnityEditor.AssetDatabase.LoadAssetAtPath("Assets/Game.Art/Meshes_and_Materials/_ParticlePlayground/BeamUpParticles.prefab", typeof(GameObject));
    GameObject particleSystemGo = Instantiate(particleSystemPrefab);
#else
    GameObject particleSystemGo = AssetBundlesLoader.GetPrefab(AssetBundlesLoader._pinstance._jetMenuAssetBundle_ParticleEffects, AssetBundlesLoader.EJetMenu_ParticleEffects.BeamUpParticles);
#endif
    particleSystemGo.transform.SetParent(transform);
    particleSystemGo.transform.localPosition = new Vector3(0.0f, 0.4f, 0.0f);
    particleSystemGo.transform.localRotation = Quaternion.identity;
    particleSystemGo.transform.localScale = Vector3.one;

    yield return new WaitForSeconds(0.25f);

    _pGoalCompleteReact.Go();

    CameraShake.Go(0.03f, 0.5f);

    yield return new WaitForSeconds(1.0f);

    _raftGoals[_currentGoalIndex].OnGoalComplete();

    for (int i = 0; i < _helpersOnRaft.Count; i++) {
      if (_helpersOnRaft[i] != null) {
        _helpersOnRaft[i].GetComponent<CharacterLifetime>().IncrementLifetimeBy(CharacterLifetime._pMaxAllocatedRaftTime);
      }
    }

    bool pIsFTUE = GameData._pInstance._ftue._pUIManager._pIsFTUEGameSession;
    if (_currentGoalIndex + 1 < _raftGoals.Length || pIsFTUE && GameUIManager._pinstance._pInEmptyGoal) {
      _currentGoalIndex++;
    }

    _currentRaftGoal = _raftGoals[_currentGoalIndex];
    _currentRaftGoal.Initialise();

    GameUIManager ui = GameUIManager._pinstance;

    if (ui._pInRaftLevelAchievement) {
      ui.CompleteRaftLevelAchievement();
    }

    if (TilesSpawnController._spaceManaged >= TilesSpawnController._maxTileSpaceAllocated) {
      TilesSpawnController._spaceManaged = 0;
    }
    TilesSpawnController._maxTileSpaceAllocated += TilesSpawnController._spaceIncrementStep;

    GameUIManager ui2 = GameUIManager._pinstance;
    if (pIsFTUE && ui2._pInEmptyGoal) {
      UIManager._pinstance.SetCurrentSequence(StateManager.ESequenceID.ACTIVATING_FTUE);
      ui2.CompleteEmptyGoalDuringFtue();
    }

    yield return new WaitForSeconds(0.5f);

    yield return new WaitForSeconds(0.5f);

    if (GameData._pInstance._ftue._pUIManager._pFirstTimeOpeningJetMenu) {
      yield return new WaitForSeconds(0.5f);
    }
    else {
      StateManager.UpgradeState upgradeState = new StateManager.UpgradeState(isDeveloperDebugJetLevelUp: false, openJetMenu: UIManager._pinstance._pIsSaveRestoreInProgress == false);
      StateManager._pinstance.NotifyNewState(upgradeState);
    }

    if (particleSystemGo != null) {
      Destroy(particleSystemGo);
      particleSystemGo = null;
    }

    FTUEManager.Unblock();

    if (  ui._pCurrentState == GameUIManager.EState.LEVEL_COMPLETE_PAUSETEST
        || ui._pCurrentState == GameUIManager.EState.END_OF_SIMULATED_SESSION
        || ui._pCurrentState == GameUIManager.EState.SIMULATE_FTUE_RETENTIONTEST) {

      yield break;
    }

    if (_currentGoalIndex >= GameData._pInstance._goalCollection._goals.Length) {
      int jetLevel = jetLevelController._pinstance._jetLevel;

      if (  (UIManager._pinstance._pCurrentSequence == StateManager.ESequenceID.NONE || UIManager._pinstance._pCurrentSequence == StateManager.ESequenceID.INTRO)
        && !QuestManager._pinstance._pFTUE._pUIManager._pIsFTUEGameSession) {

        // UpgradeState is entered before pressing Play button
        switch (jetLevel) {
          default: {
            // allow time for the player to access Quest Menu and launch new mission
            if (GameUIManager._pinstance._pCurrentState != GameUIManager.EState.END_OF_SIMULATED_SESSION) {
              GameUIManager._pinstance.OpenHelperQuestMenu(
                exitQuestGameButtonText: GameDataManager._pinstance._localisation.GetTextByKey("QS_HUD_Close"));
            }
          }
          break;
        }
      }
    }

    _goalSequenceInProgress = false;
    yield return null;
  }

  //---------------------------------------------------------------------------

  private void SetupGoals() {
    if (_currentGoalIndex >= GameData._pInstance._goalCollection._goals.Length) {
      Goal goalReplay = new Goal();
      goalReplay._type = Goal.EGoalType.SAVE_SURVIVORS;
      goalReplay._pDisplayText = HelperQuestInfo._pinstance._pRaftGoalDisplayText;
      goalReplay._pID = UpgradePointsSystem.GetUpgradePointCurrentIndexForJet();
      goalReplay._currentValue = 0;

      foreach (ReactPath react in HelperQuestInfo._pinstance._pRewards) {
        if (react._target.name == "SurvivorPowerup") {
          goalReplay._targetValue = react._count;
          goalReplay._rewardValue = react._rewardType == EReward.REWARD_2 ? react._rewardValue : 0;
        }
      }

      _raftGoals = new[] { goalReplay };
    }
    else {
      List<Goal> pGoals = new List<Goal>();
      pGoals.AddRange(_raftGoals == null ? new Goal[0] : System.Linq.Enumerable.ToArray(_raftGoals));

      int[] collectCosts = new[] { 50, 100, 150, 200 };
      for (int i = 0; i < collectCosts.Length; ++i) {
        GlobalDefines.EResourceType targetResource = ChoseRandomResource();
        pGoals.Insert(0, new Goal
        {
            _type = Goal.EGoalType.COLLECT_RESOURCE,
            _targetResourceCollectionType = targetResource,
            _currentValue = ResourceManager._pinstance.GetResourceAmount(targetResource),
            _targetValue = collectCosts[i]
        });
      }

      int[] beaconCosts = { GameData._pInstance._sosBeaconCost._cost };
      for (int i = 0; i < beaconCosts.Length; ++i) {
        pGoals.Insert(0, new Goal
        {
            _pID = GlobalDefines._pinstance._iapDefines._upgradePointsIDs[i + 1]._UpgradeID,
            _type = Goal.EGoalType.SOS_BEACON,
            _targetResourceCollectionType = GlobalDefines.EResourceType.METAL,
            _currentValue = ResourceManager._pinstance.GetResourceAmount(GlobalDefines.EResourceType.METAL),
            _targetValue = beaconCosts[i]
        });
      }

      _raftGoals = pGoals.ToArray();
    }

    UIManager._pinstance.SetCurrentSequence(StateManager.ESequenceID.NONE);
    _currentRaftGoal = _raftGoals[_currentGoalIndex];
    _currentRaftGoal.Initialise();
  }

  //---------------------------------------------------------------------------

  GlobalDefines.EResourceType ChoseRandomResource() {
    int index = Random.Range(0, System.Enum.GetNames(typeof(GlobalDefines.EResourceType)).Length);

    switch (index) {
      case 0: {
        return GlobalDefines.EResourceType.METAL;
      }
      case 1: {
        return GlobalDefines.EResourceType.TEXTILE;
      }
      case 2: {
        return GlobalDefines.EResourceType.MEAT;
      }
      case 3: {
        return GlobalDefines.EResourceType.ELECTRONICS;
      }
      default: {
        return GlobalDefines.EResourceType.RESOURCE_TYPE_COUNT;
      }
    }
  }

  //---------------------------------------------------------------------------

  GlobalDefines.EResourceType MostNeededResource() {
    int ret = 0;
    foreach (System.Enum value in System.Enum.GetValues(typeof(GlobalDefines.EResourceType))) {
      GlobalDefines.EResourceType resourceType = (GlobalDefines.EResourceType)value;
      if (resourceType == GlobalDefines.EResourceType.RESOURCE_TYPE_COUNT) {
        continue;
      }

      int delta = _currentRaftGoal._targetValue - _currentRaftGoal._currentValue;
      int resource = ResourceManager._pinstance.GetResourceAmount(resourceType);
      if (delta > ret && resource <= delta) {
        ret = (int)resourceType;
      }
    }

    return (GlobalDefines.EResourceType)ret;
  }

  //---------------------------------------------------------------------------

  private void UpdateGoalUI() {
    GameUIManager ui = GameUIManager._pinstance;
    if (_pCurrentRaftGoal._type == Goal.EGoalType.EXPAND_RAFT && _currentRaftGoal._currentValue < _currentRaftGoal._targetValue) {
      if (!ui._pIsAnimInProgress) {
        ui.OpenExpandHelperMenu();
      }
    }

    UpdateDisplayText();
  }

  //---------------------------------------------------------------------------

  void UpdateDisplayText(bool isInit = false) {
    GameUIManager ui = GameUIManager._pinstance;
    if (  ui._pCurrentState == GameUIManager.EState.END_OF_SIMULATED_SESSION
      || ui._pCurrentState == GameUIManager.EState.LEVEL_COMPLETE_PAUSETEST) {

      return;
    }

    // #robustness
    GameUIManager._pinstance.OnHomeRaftCollectedResourcePickup(ref _raftGoals[0], UIManager._pinstance._pGoalText, isInit);
  }

  //---------------------------------------------------------------------------

  protected void HideLevelBar() {
    GameUIManager.NotifyLevelBar on = new GameUIManager.NotifyLevelBar(false, 0.5f);
    GameUIManager.NotifyState newState = new GameUIManager.NotifyState(GameUIManager.EAction.LEVEL_BAR_VISIBILITY, on);
    GameUIManager._pinstance.OnGameEvent(newState);
  }

  //---------------------------------------------------------------------------

  private void UpdateLocomotion() {
    if (!_isMoving) return;

    if (GameData._pInstance._ftue._pFtueCompleted) {
      float totalInterval = _intervalMoving;
      if (_deltaTime < totalInterval) {
        _currentSpeed = _baseSpeed;
      }
      else {
        float amountReached = totalInterval;
        int numWheelsCounted = 0;
        bool increaseSpeed = false;
        bool decreaseSpeed = false;
        bool equilibrium = false;

        while (!(increaseSpeed || decreaseSpeed || equilibrium) && numWheelsCounted < _raftWheels.Length) {
          bool isColliding   = _raftWheels[numWheelsCounted]._pIsColliding;
          totalInterval     += isColliding ? _raftWheels[numWheelsCounted]._collisionInterval : _raftWheels[numWheelsCounted]._airborneInterval;
          increaseSpeed      = !isColliding && _deltaTime < totalInterval;
          decreaseSpeed      = isColliding && _deltaTime < totalInterval;
          equilibrium        = _deltaTime == totalInterval;
          numWheelsCounted++;

          if (increaseSpeed) {
            _potentialSpeed = Mathf.Min(_raftWheels.Length * _wheelSpeedEffector + _baseSpeed, _potentialSpeed + _wheelSpeedEffector);
          }
        }

        if (decreaseSpeed) {
          _potentialSpeed -= _wheelSpeedEffector;
          _potentialSpeed = _potentialSpeed <= _baseSpeed ? _baseSpeed : _potentialSpeed;
        }
      }
    }
    else {
      float totalInterval = _intervalFtue;
      if (_deltaTime < totalInterval) {
        _currentSpeed = _ftueSpeed;
      }
      else {
        _currentSpeed = Mathf.Min(_baseSpeed, _currentSpeed + _baseSpeed * _deltaTime);
      }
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
    if (!GameData._pInstance._ftue._pFtueCompleted) {
      interval = GameData._pInstance._zombieBoardingIntervalFTUE;
    }
    else {
      interval = GameData._pInstance._zombieBoardingInterval;
    }

    if (!_isMoving) {
      _zombieBoardIntervalReached = false;
      _zombieBoardIntervalTimer = interval;
      _zombieHoardeBoardIntervalReached = false;
      _zombieHoardeBoardIntervalTimer = SpawnHordeManager._pinstance.GetHordeInterval();
    }

    if (!_zombieHoardeBoardIntervalReached) {
      _zombieHoardeBoardIntervalTimer -= _deltaTime;
      if (_zombieHoardeBoardIntervalTimer <= 0.0f) {
        SpawnHordeManager._pinstance.BoardZombieHorde();
        _zombieHoardeBoardIntervalReached = true;
      }
    }

    if (_zombieBoardIntervalReached) {
      return;
    }

    _zombieBoardIntervalTimer -= _deltaTime;

    if (_zombieBoardIntervalTimer <= 0.0f) {
      _zombieBoardIntervalReached = true;

      if (CanZombieBoard()) {
        float rnd = Random.value;
        if (rnd < GameData._pInstance._zombieBoardingProbability) {
          ZombieSpawnManager._pinstance.BoardZombie();
        }
      }
    }
  }

  //---------------------------------------------------------------------------

  private void UpdateAgents() {
    float amount = _currentSpeed * _deltaTime;

    foreach (NavMeshAgent agent in _agentsOnRaft) {
      agent.transform.position += Vector3.right * amount;
    }
  }

  //---------------------------------------------------------------------------

  public void RegisterWorldResetMember() {
    WorldReset._pinstance.RegisterMember(WorldReset.EResetMemberType.RAFT, this);
  }

  //---------------------------------------------------------------------------

  public void UnRegisterWorldResetMember() {
    WorldReset._pinstance.UnRegisterMember(WorldReset.EResetMemberType.RAFT);
  }

  //---------------------------------------------------------------------------

  public void ResetWorldPosition(float offsetPosition) {
    _transform.position = new Vector3(offsetPosition, 0.0f, 0.0f);
  }
}
