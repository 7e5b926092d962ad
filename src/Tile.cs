using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using PathfindingNavMesh = UnityEngine.AI.NavMesh;
using PathCalculateStatus = UnityEngine.AI.NavMeshPathStatus;

/// <summary>
/// A map tile that is either unlocked, and so on the pathfinding layer, or locked and paid for in
/// steps. A tile with _masterTile set defers purchasing, lock visibility and unlocking to that
/// master.
/// </summary>
[ExecuteInEditMode]
public class Tile : MonoBehaviour, CullingGroupManager.IDynamicMember {
    private const string DEBUG_LOG_PREFIX = "[Tile] ";
    private const float SKIN_WIDTH = 0.95f;
    private const float INIT_UNLOCK_EFFECT_DELAY = 5.0f;
    private const float TILT_REBOUND_SPEED = 1.0f;
    private const float TILT_SPEED = 1.5f;

    [SerializeField] private string _id = "";
    [SerializeField] [Header(header: "Linked Tiles")] private List<Tile> _linearTilePathUnlocks = null;
    [SerializeField] private ResourceRequirement[] _resourceRequirements = null;
    [SerializeField] private float _tiltMaxAngle = 0.0f;
    [SerializeField] private bool _snapToGrid = false;
    [SerializeField] private bool _animateUnlock = false;
    [SerializeField] private bool _isBridge = false;
    [SerializeField] private Tile _masterTile = null;
    [SerializeField] private TileLocked _tileLocked = null;
    [SerializeField] private GameObject _unlocked = null;
    [SerializeField] private TileLevelLocked _levelUpTile = null;
    [SerializeField] private ParticleSystem _unlockedPfx = null;
    [SerializeField] private GameObject _spawnedPfx = null;
    [SerializeField] private GameObject _lockedCanvas = null;
    [SerializeField] private bool _removeTilt = false;
    [SerializeField] [Header(header: "Ad")] private bool _isAd = false;
    [SerializeField] private Sprite _adIcon = null;
    [SerializeField] [Header(header: "Workbench")] private TileSpawner _tileSpawner = null;
    [SerializeField] public TileSpawner.SpawnType _spawnedType = TileSpawner.SpawnType.START;
    [SerializeField] public TileSpawner.SpawnType _bluePrintSpawnType = TileSpawner.SpawnType.START;
    [SerializeField] public TileSpawner.TileType _tileType = TileSpawner.TileType.WORKBENCH;
    [SerializeField] [Header(header: "Blueprint")] public BlueprintAttributes _workbenchAttributes = null;

    private BoxCollider _collider = null;
    private bool _isUnlocked = false;
    private bool _linearPathUnlocked = false;
    private int _xPos = 0;
    private int _zPos = 0;
    private bool _hasDoneFirstUpdate = false;
    private bool _isInitialised = false;
    private Tile[] _neighbours = null;
    private bool _isPurchasingDisabled = false;
    private Quaternion _originalRotation = default(Quaternion);
    private float _currentAngle = 0.0f;
    private bool _isPurchasing = false;
    private float _purchaseInterval = 0.0f;
    private ResourceRequirement[] _runtimeResourceRequirements = null;
    private Renderer[] _renderers = null;
    private Bounds _bounds = default(Bounds);
    private Transform _transform = null;
    private Raft _raft = null;
    private WaitForSeconds _purchaseStep = null;
    private static float _showScreenCooldown = 0.0f;
    private bool _spawnedFromBluePrint = false;
    private static float _lastUnlockSfxTime = 0.0f;

    [Serializable]
    public class ResourceRequirement {
        public GlobalDefines.EResourceType _resourceType = GlobalDefines.EResourceType.WOOD;
        public int _amount = 0;
    }

    [Serializable]
    public class BlueprintAttributes {
        public string _workbenchName = "";
        public int _workbenchCost = 0;
        public Sprite _workbenchIcon = null;
    }

    public bool _pIsUnlocked { get { return _isUnlocked; } }
    public List<Tile> _pTilePathUnlocks { get { return _linearTilePathUnlocks; } }
    public int _pXPos { get { return _xPos; } }
    public int _pZPos { get { return _zPos; } }
    public bool _pIsBridge { get { return _isBridge; } }
    public string _pSaveKey { get { return _id; } }
    public TileSpawner.SpawnType _pSpawnType { get { return _spawnedType; } }
    public TileSpawner.TileType _pTileType { get { return _tileType; } }
    public Tile _pMasterTile { get { return _masterTile; } }
    public bool _pIsInitialised { get { return _isInitialised; } }
    public string _pId { get { return _id; } }
    public bool _pIsPurchasingDisabled { get { return _isPurchasingDisabled; } }
    public bool _pDidSpawnFromBlueprint { get { return _spawnedFromBluePrint; } }
    public Bounds _pBounds { get { return _bounds; } }
    public bool _pIsVisible { get; set; }
    public bool _pWasVisible { get; set; }
    public ResourceRequirement[] _pRuntimeResourceRequirements { get { return _runtimeResourceRequirements; } }
    public Sprite _pAdIcon { get { return _adIcon; } }

    public event Action<bool> _OnUnlock;
    public event Action _OnInitialised;
    public static event Action<Tile> _OnAnyTileUnlocked;
    public static event Action<Tile, bool> _OnAnyTileUnlocked_SurvivesLevelLoad;

    private void Awake() {
        _pIsVisible = false;
        _pWasVisible = false;
        // Cached so every purchase step reuses one 0.1 s wait.
        _purchaseStep = new WaitForSeconds(0.1f);
        _collider = GetComponent<BoxCollider>();
        _originalRotation = transform.localRotation;
        _renderers = GetComponentsInChildren<Renderer>(true);
        _bounds = new Bounds();
        // Combines all child renderer bounds, inactive ones included. With no renderers, the
        // bounds stay empty at the origin.
        for (int i = 0; i < _renderers.Length; ++i) {
            if (i > 0) {
                _bounds.Encapsulate(_renderers[i].bounds);
            } else {
                _bounds = _renderers[0].bounds;
            }
        }
        _transform = transform;
        var localPosition = _transform.localPosition;
        // Lifts the tile by half its rendered height; a tile 2 units tall moves up 1.
        localPosition.y += _bounds.size.y * 0.5f;
        _transform.localPosition = localPosition;
        // Awake also runs in edit mode under ExecuteInEditMode. Culling registration, like
        // Update's logic, is play-only.
        if (Application.isPlaying) {
            RegisterCullingMember();
        }
    }

    private void OnDestroy() {
        UnRegisterCullingMember();
    }

    private void Update() {
        if (Application.isPlaying) {
            if (!_hasDoneFirstUpdate) {
                _hasDoneFirstUpdate = true;
                var isMasterTileAndNotLocked = _masterTile == null && _tileLocked == null;
                var isLinkedTileAndIsUnlocked = _masterTile != null && _isUnlocked;
                // Tiles with no master and no locked visual, and linked tiles flagged unlocked,
                // take this branch and never purchase. If already unlocked, they fire the unlock
                // events, fly their cost icons to the UI and destroy themselves.
                if (isMasterTileAndNotLocked || isLinkedTileAndIsUnlocked) {
                    _isPurchasingDisabled = true;
                    UpdateTilt();
                    if (_isUnlocked) {
                        _purchaseInterval = float.MaxValue;
                        _OnAnyTileUnlocked?.Invoke(this);
                        _OnAnyTileUnlocked_SurvivesLevelLoad?.Invoke(this, false);
                        for (int i = 0; i < _resourceRequirements.Length; ++i) {
                            UIFromToMover.RequestUIMover(true, transform.position, _resourceRequirements[i]._resourceType, false, false, null);
                        }
                        Destroy(gameObject);
                        return;
                    }
                    // A linked tile whose master is already unlocked goes the same way. Otherwise
                    // it waits on the master's unlock event with purchasing off.
                    if (_masterTile != null) {
                        if (_masterTile._isUnlocked) {
                            _purchaseInterval = float.MaxValue;
                            _OnAnyTileUnlocked?.Invoke(this);
                            _OnAnyTileUnlocked_SurvivesLevelLoad?.Invoke(this, false);
                            for (int i = 0; i < _resourceRequirements.Length; ++i) {
                                UIFromToMover.RequestUIMover(true, transform.position, _resourceRequirements[i]._resourceType, false, false, null);
                            }
                            Destroy(gameObject);
                            return;
                        }
                        DisablePurchasing();
                        _masterTile._OnUnlock += OnMasterTileUnlocked;
                    }
                } else {
                    // Every other tile may purchase. Its workbench, or its master's, still has its
                    // unlock action run at start.
                    _isPurchasingDisabled = false;
                    TileSpawner workbenchSpawner = _tileSpawner;
                    if (_masterTile != null) {
                        workbenchSpawner = _masterTile._tileSpawner;
                    }
                    if (workbenchSpawner != null) {
                        TileSpawner.Workbench workbench = workbenchSpawner.GetWorkbench(_spawnedType);
                        if (workbench != null) {
                            workbench._OnUnlockAction(true);
                        }
                    }
                    if (_tileLocked != null) {
                        TryUnlockOrRefreshUI(false);
                        return;
                    }
                }
                return;
            }
            if (!_isInitialised) {
                return;
            }
            // Linked tiles follow their master's purchasing flag, so holding the master charges
            // every linked tile.
            var isPurchasing = _isPurchasing;
            if (_masterTile != null) {
                isPurchasing = _masterTile._isPurchasing;
            }
            UpdateTilt();
            // Ad tiles never pay with resources here, and nothing is charged while the locked
            // visual is hidden.
            if (_isAd || _isUnlocked || isPurchasing == false || GetLockedVisible() == false) {
                return;
            }
            _purchaseInterval += Time.deltaTime;
            var purchaseSpeed = 0.3f;
            // Starts a payment step at most once every 0.3 s of purchasing.
            if (_purchaseInterval >= purchaseSpeed) {
                _purchaseInterval = 0.0f;

                IEnumerator PurchaseCoroutine() {
                    var canPay = true;
                    ResourceRequirement requirement;
                    for (int i = 0; i < _runtimeResourceRequirements.Length; ++i) {
                        requirement = _runtimeResourceRequirements[i];
                        // A null entry ends the scan with canPay still true, so entries after it
                        // are never charged or checked.
                        if (requirement == null) {
                            break;
                        }
                        if (requirement._amount <= 0) {
                            continue;
                        }
                        // CanAfford is asked for one unit and reports the full held amount through
                        // amountCanAfford. A requirement is paid whole when that covers it;
                        // otherwise whatever is held is paid and the loop stops. Example: 10 wood
                        // owed with 4 held pays 4, leaves 6 and sets canPay false.
                        var canAfford = Player.I.CanAfford(requirement._resourceType, 1, out var amountCanAfford);
                        if (canAfford) {
                            var amountToUse = requirement._amount;
                            if (amountCanAfford >= amountToUse) {
                                Player.I.PurchaseResource(requirement._resourceType, amountToUse);
                                requirement._amount -= amountToUse;
                                SendResource(transform.position, requirement._resourceType);
                                continue;
                            }
                        }
                        if (amountCanAfford > 0) {
                            Player.I.PurchaseResource(requirement._resourceType, amountCanAfford);
                            requirement._amount -= amountCanAfford;
                            SendResource(transform.position, requirement._resourceType);
                        }
                        canPay = false;
                        break;
                    }
                    // Waits 0.1 s before deciding, so an unlock made elsewhere during the wait is
                    // seen by the checks below.
                    yield return _purchaseStep;
                    if (_isUnlocked) {
                        _isPurchasing = false;
                        UpdateLockedVisual();
                        Lock();
                        yield break;
                    }
                    var isLocked = false;
                    // A linked tile never unlocks itself while its locked master is still locked;
                    // it only refreshes the master's cost visual.
                    if ((_masterTile != null) && (_masterTile._tileLocked != null) && (_masterTile._isUnlocked == false)) {
                        _masterTile.UpdateLockedVisual();
                        isLocked = true;
                    }
                    if (_isUnlocked || isLocked) {
                        _isPurchasing = false;
                        UpdateLockedVisual();
                        if (_isUnlocked) {
                            Lock();
                        }
                        yield break;
                    }
                    // canPay is true only when every charged requirement was fully paid this step,
                    // so the unlock waits for the step that settles the last amount.
                    if (canPay) {
                        if (_isUnlocked == false) {
                            Unlock(true);
                        }
                        _isPurchasing = false;
                        UpdateLockedVisual();
                        Lock();
                    }
                }
                StartCoroutine(PurchaseCoroutine());
            }
            return;
        }
    }

    public void Initialise(bool load = true, bool setZXPositionValues = true) {
        // Assigns the same array, not a copy, and ResourceRequirement is a class, so paying down
        // _amount in the purchase loop also lowers this instance's serialized
        // _resourceRequirements entries.
        _runtimeResourceRequirements = _resourceRequirements;
        // The collider footprint is 95% of the rendered footprint, so neighbouring colliders don't
        // touch. For example, 2 x 2 bounds give a 1.9 x 1.9 collider. The height set here is
        // replaced in SnapTileToGridAndSetColliderSize.
        _collider.size = new Vector3(_bounds.size.x * SKIN_WIDTH, 1.0f, _bounds.size.z * SKIN_WIDTH);
        var unlockEffect = false;
        if (load) {
            Load();
            SnapTileToGridAndSetColliderSize();
        } else {
            SnapTileToGridAndSetColliderSize();
            if (_tileType != TileSpawner.TileType.ISLAND) {
                if (setZXPositionValues) {
                    RaycastHit rayHit = default;
                    // Precondition: a collider on the abandoned boat layer must lie below the
                    // tile, with a Raft on its parent; otherwise rayHit.collider is null and the
                    // next line throws.
                    PhysicsUtils.RayCast(out _, transform.position, Vector3.down, out rayHit, float.MaxValue, Player.I._pBoatAbandonedLayer, QueryTriggerInteraction.UseGlobal);
                    var raft = rayHit.collider.transform.parent.GetComponent<Raft>();
                    _raft = raft;
                    var halfZWidth = raft._pHalfZWidth;
                    var halfXWidth = raft._pHalfXWidth;
                    // Turns the offset from the raft origin into a cell index. Example: half width
                    // 1 and offset 3 give round(4 / 2) = 2. Results are clamped into the grid.
                    var xIndex = Mathf.RoundToInt(((transform.position - raft.transform.position).x + halfXWidth) / (halfXWidth * 2.0f));
                    var zIndex = Mathf.RoundToInt(((transform.position - raft.transform.position).z + halfZWidth) / (halfZWidth * 2.0f));
                    _xPos = Mathf.Clamp(xIndex, 0, raft._pMaxTilesX - 1);
                    _zPos = Mathf.Clamp(zIndex, 0, raft._pMaxTilesZ - 1);
                }
                // Freshly placed non-island tiles of START spawn type begin unlocked.
                if (_spawnedType == TileSpawner.SpawnType.START) {
                    _isUnlocked = true;
                }
            } else {
                // Island tiles count as being on an unlocked line straight away.
                _linearPathUnlocked = true;
            }
            // Only freshly placed tiles play unlock effects; loaded tiles come back silently.
            unlockEffect = true;
        }
        _isInitialised = true;
        _OnInitialised?.Invoke();
        if (_isUnlocked) {
            _OnAnyTileUnlocked?.Invoke(this);
            // The second argument tells listeners whether the unlock came from save data.
            _OnAnyTileUnlocked_SurvivesLevelLoad?.Invoke(this, load);
            if (_isPurchasingDisabled == false) {
                Unlock(false);
            } else {
                if (_unlocked != null) {
                    _unlocked.SetActive(true);
                }
                TileSpawner workbenchSpawner = _tileSpawner;
                if (_masterTile != null) {
                    workbenchSpawner = _masterTile._tileSpawner;
                }
                if (workbenchSpawner != null) {
                    TileSpawner.Workbench workbench = workbenchSpawner.GetWorkbench(_spawnedType);
                    if (workbench != null) {
                        workbench._OnUnlockAction(true);
                    }
                }
                if (unlockEffect) {
                    if (ResourcesDefines._pPlayAudioPfx) {
                        // The time stamp is static, so across all tiles the unlock sound plays at
                        // most once per 0.15 s and a batch of unlocks doesn't stack it.
                        if ((Time.time - _lastUnlockSfxTime) >= 0.15f) {
                            _lastUnlockSfxTime = Time.time;
                            PlayerAudio.I.PlayAtPosition(PlayerAudio.I._pTileUnlock, _transform.position, 2.0f);
                        }
                    }
                    TileLocked.PlayUnlockEffect(transform.position + new Vector3(0.0f, _bounds.extents.y, 0.0f));
                }
            }
        }
        UpdateTilt();
    }

    public void OverrideResourcesForFtue(ResourceRequirement[] resourceRequirements) {
        _resourceRequirements = resourceRequirements;
        _runtimeResourceRequirements = resourceRequirements;
    }

    public void Unlock(bool duringGameplay) {
        UIFromToMover.RequestUIMover(_isInitialised, transform.position, GlobalDefines.EResourceType.COINS, false, false, null);
        // The master is unlocked first, which walks up the whole master chain.
        if (_masterTile != null) {
            _masterTile.Unlock(duringGameplay);
        }
        if (DataSaver._pGameSave != null) {
            // The save entry is keyed by _id, which Load reads back; tiles sharing an id share one
            // entry.
            DataSaver._pGameSave._tileSaves[_id] = true;
        }
        _isUnlocked = true;
        _isPurchasingDisabled = true;
        _linearPathUnlocked = true;
        var renderers = GetComponentsInChildren<Renderer>(true);
        foreach (var ren in renderers) {
            // Moving every child renderer onto the pathfinding layer is what adds the tile to the
            // walkable area.
            ren.gameObject.layer = Player.I._pPathfindLayer;
        }
        if (_linearTilePathUnlocks != null) {
            for (int i = 0; i < _linearTilePathUnlocks.Count; ++i) {
                var linearTile = _linearTilePathUnlocks[i];
                // A tile may list itself; that entry is skipped.
                if (linearTile.transform.gameObject == gameObject) {
                    continue;
                }
                linearTile._linearPathUnlocked = true;
                linearTile.Lock(false);
            }
        }
        if (_isAd == false) {
            if (AdManager.I._pHasData) {
                if (DataSaver._pIsInitialised && DataSaver._pIslandsSave._pIsInitialised) {
                    // _showScreenCooldown is static and shared by all tiles. It grows by 1.5 after
                    // each request, so the lifetime count must meet a different divisor next time.
                    if (duringGameplay && ((DataSaver._pIslandsSave._pLifeTimeTilesUnlocked >= GlobalDefines.FTUE_ISLANDS_LEVEL) && ((DataSaver._pIslandsSave._pLifeTimeTilesUnlocked % _showScreenCooldown) == 0.0f))) {
                        if (AdManager._pShowIsReady) {
                            _showScreenCooldown += 1.5f;
                            AdManager._pOnInitiliased = false;
                            AdManager.I.GetPrize(() => {
                            }, AdManager.Ad.SKIP_TILE_UNLOCK);
                        }
                    }
                }
            }
        } else {
            var adPrize = AdManager.I._pPrize;
            switch (adPrize) {
                // Prize 0 greys the tile. Visible tiles tween to the final colour over one second;
                // off-screen ones get it at once. Reading .material gives each renderer its own
                // material instance.
                case 0: {
                    for (int i = 0; i < renderers.Length; ++i) {
                        var ren = renderers[i];
                        var baseColor = (ren is MeshRenderer) ? ren.material.GetColor("_BaseColor") : ren.material.color;
                        var color = ren.material.color;
                        color.r = color.g = color.b = ren.material.color.grayscale;
                        ren.material.color = color;
                        color = baseColor;
                        color.r = baseColor.grayscale;
                        if (_pIsVisible) {
                            ren.material.DOColor(color, "_BaseColor", 1.0f);
                        } else {
                            if (ren is MeshRenderer) {
                                ren.material.SetColor("_BaseColor", color);
                            } else {
                                ren.material.color = color;
                            }
                        }
                    }
                    AdManager.HasSeenAdTile(_id);
                    break;
                }
                case 1: {
                    // The skip-tile ad is offered only while every requirement still equals its
                    // start amount, meaning nothing has been paid. Any payment returns early.
                    for (int i = 0; i < _runtimeResourceRequirements.Length; ++i) {
                        if (_runtimeResourceRequirements[i]._amount != GlobalDefines.E_RESOURCE_START_AMOUNT[(int)_runtimeResourceRequirements[i]._resourceType]) {
                            return;
                        }
                    }
                    GetComponentInChildren<TileUnlockAdManager>().CreateSMRAd();
                    break;
                }
            }
        }
    }

    public void SetSpawnedFromBluePrint(TileSpawner.SpawnType spawnType, ResourceRequirement[] tileResources, bool blueprint = true) {
        _spawnedFromBluePrint = blueprint;
        _bluePrintSpawnType = spawnType;
        if (tileResources != null) {
            // The spawn type is adopted only when no resources are given or the second requirement
            // is still owed. Requirements are replaced only for blueprint spawns.
            if (tileResources.Length > 1 && tileResources[1]._amount > 0) {
                _spawnedType = spawnType;
            }
        } else {
            _spawnedType = spawnType;
        }
        if (_pDidSpawnFromBlueprint) {
            OverrideResourcesForFtue(tileResources);
        }
    }

    public void SetupInherrited(Tile srcTile, TileSpawner.SpawnType spawnType, TileSpawner.TileType tileType) {
        // Copies presentation and workbench references only. Id, master, requirements and grid
        // position stay this tile's own.
        _workbenchAttributes = srcTile._workbenchAttributes;
        _tileSpawner = srcTile._tileSpawner;
        _spawnedType = spawnType;
        _tileType = tileType;
        _levelUpTile = srcTile._levelUpTile;
        _unlockedPfx = srcTile._unlockedPfx;
        _spawnedPfx = srcTile._spawnedPfx;
        _unlocked = srcTile._unlocked;
        _lockedCanvas = srcTile._lockedCanvas;
        _tileLocked = srcTile._tileLocked;
        _isAd = srcTile._isAd;
        _adIcon = srcTile._adIcon;
    }

    public void SpawnFX() {
        if (_spawnedPfx != null) {
            _spawnedPfx.SetActive(true);
        }
    }

    public TileLevelLocked GetLevelUpTile() {
        if (_masterTile != null) {
            return _masterTile.GetLevelUpTile();
        }
        return _levelUpTile;
    }

    /// <summary>
    /// This is async void, so callers cannot await it. A null mover means no flight started and no
    /// sound plays. Coins have no merge sound.
    /// </summary>
    private async void SendResource(Vector3 fromPos, GlobalDefines.EResourceType resourceType) {
        var uiMover = await UIFromToMover.RequestUIMover(true, fromPos, resourceType);
        if (uiMover == null) {
            return;
        }
        uiMover.PlayExplosion(uiMover._pCachedTransform.position);
        switch (resourceType) {
            case GlobalDefines.EResourceType.WOOD: {
                PlayerAudio.I.PlayAtPosition(PlayerAudio.I._pMergeWoodInto, uiMover._pCachedTransform.position, 4.0f);
                break;
            }
            case GlobalDefines.EResourceType.METAL: {
                PlayerAudio.I.PlayAtPosition(PlayerAudio.I._pMergeMetalInto, uiMover._pCachedTransform.position, 4.0f);
                break;
            }
            case GlobalDefines.EResourceType.BRICK: {
                PlayerAudio.I.PlayAtPosition(PlayerAudio.I._pMergeBrickInto, uiMover._pCachedTransform.position, 4.0f);
                break;
            }
            case GlobalDefines.EResourceType.PAINT: {
                PlayerAudio.I.PlayAtPosition(PlayerAudio.I._pMergePaintInto, uiMover._pCachedTransform.position, 4.0f);
                break;
            }
            case GlobalDefines.EResourceType.COINS: {
                break;
            }
        }
    }

    private void SnapTileToGridAndSetColliderSize() {
        var position = _transform.position;
        if (_snapToGrid) {
            // Only x and z snap; the height lifted in Awake is kept.
            var gridPos = VectorUtils.SnapToGrid(position);
            _transform.position = new Vector3(gridPos.x, position.y, gridPos.z);
        }
        var size = _collider.size;
        // float.MaxValue height makes the collider span every height while x and z keep the
        // skin-width footprint.
        size.y = float.MaxValue;
        _collider.size = size;
    }

    public void Load() {
        // Requires DataSaver._pGameSave. A missing key leaves _isUnlocked as it was.
        if (DataSaver._pGameSave._tileSaves.ContainsKey(_id)) {
            _isUnlocked = DataSaver._pGameSave._tileSaves[_id];
        }
    }

    public void StopPurchasing() {
        _isPurchasing = false;
    }

    public void Purchase() {
        _isPurchasing = true;
    }

    public bool GetLockedVisible() {
        // Linked tiles show their lock exactly when their master does.
        if (_masterTile != null) {
            return _masterTile.GetLockedVisible();
        }
        var isConnectedToMaster = _raft != null && transform.IsChildOf(_raft._pMasterTile.transform);
        var isTilePlane = _tileType == TileSpawner.TileType.TILE_PLANE;
        var linearPathUnlocked = _linearPathUnlocked;
        var hasValidPathToMasterTile = HasValidPathToMasterTile();
        // Any one route to visibility is enough, but the tile's level must also be reached.
        var result = (isConnectedToMaster || isTilePlane || linearPathUnlocked || hasValidPathToMasterTile);
        return result && IsLevelUnlocked();
    }

    public bool HasValidPathToMasterTile() {
        if (_raft == null) {
            return false;
        }
        // Scans the 3x3 block around this tile and skips cells outside the raft grid. Only cells
        // in the same row or column reach a branch below. This tile's own cell passes neither the
        // greater nor the lesser test, so diagonals and the tile itself never count.
        for (int ztt = (_zPos - 1); ztt <= (_zPos + 1); ++ztt) {
            for (int xtt = (_xPos - 1); xtt <= (_xPos + 1); ++xtt) {
                if (xtt < 0 || xtt >= _raft._pMaxTilesX || ztt < 0 || ztt >= _raft._pMaxTilesZ) {
                    continue;
                }
                var isConnectedToMaster = transform.IsChildOf(_raft._pMasterTile.transform);
                if (isConnectedToMaster) {
                    return true;
                }
                // The grid is row-major: with _pMaxTilesX 5, cell x 2, z 3 is index 17.
                var tileIndex = (ztt * _raft._pMaxTilesX) + xtt;
                var tileIsBridge = _raft._pTiles[tileIndex]._pIsBridge;
                var tileLineUnlocked = _raft._pTiles[tileIndex]._linearPathUnlocked;
                var tileIsUnlocked = _raft._pTiles[tileIndex]._isUnlocked;
                // A bridge neighbour counts when its own line is unlocked and the cell one step
                // further out on the same axis is still locked.
                if (tileIsBridge) {
                    if (xtt == _xPos) {
                        if (ztt > _zPos) {
                            if ((_raft._pTiles[((ztt + 1) * _raft._pMaxTilesX) + xtt]._isUnlocked == false) && tileLineUnlocked) {
                                return true;
                            }
                        }
                        if (ztt < _zPos) {
                            if ((_raft._pTiles[((ztt - 1) * _raft._pMaxTilesX) + xtt]._isUnlocked == false) && tileLineUnlocked) {
                                return true;
                            }
                        }
                    }
                    if (ztt == _zPos) {
                        if (xtt > _xPos) {
                            if ((_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt + 1]._isUnlocked == false) && tileLineUnlocked) {
                                return true;
                            }
                        }
                        if (xtt < _xPos) {
                            if ((_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt - 1]._isUnlocked == false) && tileLineUnlocked) {
                                return true;
                            }
                        }
                    }
                } else {
                    // A plain neighbour counts when it is unlocked and on an unlocked line, the
                    // cell beyond it is locked, and neither cell flanking it across the axis is a
                    // bridge.
                    if (tileIsUnlocked) {
                        if (tileLineUnlocked) {
                            if (xtt == _xPos) {
                                if (ztt > _zPos) {
                                    if ((_raft._pTiles[((ztt + 1) * _raft._pMaxTilesX) + xtt]._isUnlocked == false) && tileLineUnlocked) {
                                        if (_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt + 1]._isBridge || _raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt - 1]._isBridge) {
                                        } else {
                                            return true;
                                        }
                                    }
                                }
                                if (ztt < _zPos) {
                                    if ((_raft._pTiles[((ztt - 1) * _raft._pMaxTilesX) + xtt]._isUnlocked == false) && tileLineUnlocked) {
                                        if (_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt + 1]._isBridge || _raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt - 1]._isBridge) {
                                        } else {
                                            return true;
                                        }
                                    }
                                }
                            }
                            if (ztt == _zPos) {
                                if (xtt > _xPos) {
                                    if ((_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt + 1]._isUnlocked == false) && tileLineUnlocked) {
                                        if (_raft._pTiles[((ztt + 1) * _raft._pMaxTilesX) + xtt]._isBridge || _raft._pTiles[((ztt - 1) * _raft._pMaxTilesX) + xtt]._isBridge) {
                                        } else {
                                            return true;
                                        }
                                    }
                                }
                                if (xtt < _xPos) {
                                    if ((_raft._pTiles[(ztt * _raft._pMaxTilesX) + xtt - 1]._isUnlocked == false) && tileLineUnlocked) {
                                        if (_raft._pTiles[((ztt + 1) * _raft._pMaxTilesX) + xtt]._isBridge || _raft._pTiles[((ztt - 1) * _raft._pMaxTilesX) + xtt]._isBridge) {
                                        } else {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool HasValidPathToTarget(Vector3 target, LayerMask layer) {
        // Both ends are raised 0.1 above their points. Any hit on the layer counts as blocked.
        bool wall = Physics.Linecast(_transform.position + new Vector3(0.0f, 0.1f, 0.0f), target + new Vector3(0.0f, 0.1f, 0.0f), layer);
        bool result = wall == false;
        return result;
    }

    public Tile GetRandomUnlockedNeighbourTile(Tile[] excluedTiles = null) {
        // With no neighbour list, or no neighbour qualifying, the tile returns itself.
        if (_neighbours == null) {
            return this;
        }
        var result = new List<Tile>();
        for (int i = 0; i < _neighbours.Length; ++i) {
            var neighbour = _neighbours[i];
            var isMasterTile = _masterTile == neighbour;
            if (neighbour == null || neighbour._isUnlocked == false || neighbour._isAd || isMasterTile) {
                continue;
            }
            var isExcluded = false;
            if (excluedTiles != null) {
                for (int j = 0; j < excluedTiles.Length; ++j) {
                    // Exclusion compares local positions, not identity, so any tile at an excluded
                    // local position is skipped.
                    if (neighbour.transform.localPosition == excluedTiles[j].transform.localPosition) {
                        isExcluded = true;
                        break;
                    }
                }
            }
            if (isExcluded == false) {
                result.Add(neighbour);
            }
        }
        return result.Count == 0 ? this : result[Random.Range(0, result.Count)];
    }

    public void DisablePurchasing(bool updateCanvas = true) {
        _isPurchasingDisabled = true;
        // Also cancels any purchase coroutine waiting on its step, so an interrupted step cannot
        // reach its unlock.
        StopAllCoroutines();
        if (updateCanvas) {
            UpdateLockedVisual(false);
        }
    }

    public void EnablePurchasing(bool updateCanvas = true) {
        _isPurchasingDisabled = false;
        if (updateCanvas) {
            UpdateLockedVisual();
        }
    }

    public void UpdateLockedVisual(bool checkLinked = true) {
        if (_tileLocked == null) {
            return;
        }
        // With checkLinked, an unlocked master shuts purchasing off here. DisablePurchasing calls
        // back with checkLinked false, which keeps this from recursing.
        if (checkLinked && _masterTile != null) {
            if (_masterTile._isUnlocked) {
                this.DisablePurchasing();
                return;
            }
        }
        var shouldVisible = GetLockedVisible();
        if ((_removeTilt == false) && (_tileLocked != null) && (_pIsUnlocked == false)) {
            UpdateTilt();
        }
        if (_tileLocked == null || _pIsUnlocked || _isPurchasingDisabled || shouldVisible == false) {
            HideLockedVisual();
            return;
        }
        var rendererVisible = _renderers.Any((Renderer r) => r.isVisible);
        _tileLocked.SetLockedVisible(true, rendererVisible);
        TileLocked.Type showType = TileLocked.Type.None;
        bool anyRequirmentsMet = false;
        for (int i = 0; i < _runtimeResourceRequirements.Length; ++i) {
            var requirement = _runtimeResourceRequirements[i];
            if (requirement == null) {
                break;
            }
            if (requirement._amount <= 0.0f) {
                continue;
            }
            bool result = Player.I.CanAfford(requirement._resourceType);
            if (result) {
                anyRequirmentsMet = true;
                // Later affordable entries overwrite earlier ones, so the last affordable
                // requirement in array order picks the icon.
                showType = TileLocked.GetEResourceTypeAsLockedType(requirement._resourceType);
            }
        }
        // With nothing affordable, the icon falls back to the first entry, so a shown lock needs
        // at least one requirement.
        if (anyRequirmentsMet == false) {
            _tileLocked.UnPulseAndNotAffordableVisual();
            showType = TileLocked.GetEResourceTypeAsLockedType(_runtimeResourceRequirements[0]._resourceType);
        }
        var masterTile = _masterTile != null ? _masterTile : this;
        var masterTileLocked = masterTile._tileLocked != null ? masterTile._tileLocked : _tileLocked;
        var islandLevelCosts = masterTile._pRuntimeResourceRequirements;
        if (islandLevelCosts == null) {
            islandLevelCosts = _runtimeResourceRequirements;
        }
        var playerIsInDanger = Player.I._pIsInDanger;
        var tilLevelDescription = TileManager.I._pTileLevelDescription[masterTileLocked._pTileLocked._pTileLevel];
        var iconTransform = ResourcesDefines._pIconTransform;
        // Level text appears only past the FTUE island count and below the last level name.
        // TILE_PLANE tiles show no resource type. When the player is in danger, or there are five
        // costs, the icon offset becomes the tile's full height.
        _tileLocked.SetRequirementIcon(Player.I._pGameplayOrFTUEOrST() == false, false, iconTransform._iconPosition, iconTransform._angle, iconTransform._scale, ((DataSaver._pIsInitialised && DataSaver._pIslandsSave._pIsInitialised && (DataSaver._pIslandsSave._pLifeTimeTilesUnlocked > GlobalDefines.FTUE_ISLANDS_LEVEL) && (masterTileLocked._pTileLocked._pTileLevel < (GlobalDefines.E_RESOURCE_TYPE_NAMES.Length - 1))) ? tilLevelDescription : ""), _pTileType == TileSpawner.TileType.TILE_PLANE ? default : showType, playerIsInDanger || islandLevelCosts.Length == 5 ? _pBounds.extents.y * 2.0f : iconTransform._cameraOffset);
        if (IsTileLockShowing() == false) {
            _tileLocked.SetShowRequirementTimes(0, 1.5f, 1.0f, Random.Range(0.0f, 1.5f));
        }
    }

    public void HideLockedVisual() {
        if (_tileLocked != null) {
            _tileLocked.SetLockedVisible(false, false);
            // Only alpha is zeroed, so the cost image and text keep their colours for fading back
            // in.
            _tileLocked._pTileLockCostImage.color = new Vector4(0.0f, 1.0f, 0.55f, 0.0f);
            _tileLocked._pTileLockCostText.color = new Vector4(0.0f, 1.0f, 1.0f, 0.0f);
        }
    }

    public void Shake(float duration, float strength) {
        // Shakes only while the locked canvas is hidden.
        if (_tileLocked != null && _tileLocked.GetLockedVisible() == false) {
            transform.DOShakeRotation(duration, strength);
        }
    }

    public void Lock(bool dispayCanvas = true) {
        // The flag is ignored; this is a plain refresh.
        TryUnlockOrRefreshUI();
    }

    public void TryUnlockOrRefreshUI(bool duringGameplay = true) {
        // Linked tiles always defer to their master.
        if (_masterTile != null) {
            _masterTile.TryUnlockOrRefreshUI(duringGameplay);
            return;
        }
        if (_isUnlocked || _isPurchasingDisabled) {
            return;
        }
        if (_runtimeResourceRequirements.Length == 0) {
            Unlock(duringGameplay);
            return;
        }
        // Unlocks once every amount is exactly zero. The purchase loop never pays more than is
        // owed, so amounts stop at zero.
        if (_runtimeResourceRequirements.Count(requirement => requirement._amount == 0) == _runtimeResourceRequirements.Length) {
            Unlock(duringGameplay);
            return;
        }
        if (_tileLocked == null) {
            return;
        }
        UpdateLockedVisual();
        var shouldVisible = GetLockedVisible();
        if (_tileLocked == null || _pIsUnlocked || _isPurchasingDisabled || (_isPurchasing) || _tileLocked.GetLockedVisible() == false || shouldVisible == false) {
            HideLockedVisual();
            return;
        }
        if (GetLockedVisible() == false) {
            _tileLocked.HideShowTimersAndCircles();
        } else {
            _tileLocked.SetShowRequirementTimes(200, 1.0f, 1.0f, Random.Range(0.0f, 1.0f));
        }
    }

    private bool IsTileLockShowing() {
        var locked = GetLockedVisible();
        if (locked == false) {
            return false;
        }
        return _tileLocked != null && _tileLocked._pTileLocked._pLockedCanvasPfx.isPlaying;
    }

    private bool IsLevelUnlocked() {
        // The tile type value minus one must not exceed the level count; a type with value 3 needs
        // a count of at least 2.
        var isLevelReached = DataSaver._pIslandsSave._pTileLevelCount >= (int)_tileType - 1;
        var result = isLevelReached;
        return result;
    }

    private void UpdateTilt() {
        // Restores the original rotation, then flattens world x and z, keeping only the heading.
        if (_removeTilt) {
            transform.localRotation = _originalRotation;
            var angle = transform.eulerAngles;
            angle.x = 0.0f;
            angle.z = 0.0f;
            transform.eulerAngles = angle;
            return;
        }
        var lockedVisible = GetLockedVisible();
        Vector3 euler = DataSaver._pIslandsSave._pTranformTileLockForward;

        // The angle falls at 1 per second while hidden and rises at 1.5 per second while shown,
        // clamped to [0, _tiltMaxAngle]. For example, a max of 6 is reached from zero in 4 s.
        if (lockedVisible == false && _currentAngle > 0.0f) {
            _currentAngle -= Time.deltaTime * 1.0f;
            _currentAngle = Mathf.Clamp(_currentAngle, 0.0f, _tiltMaxAngle);
        }
        else if (lockedVisible == true && _currentAngle < _tiltMaxAngle) {
            _currentAngle += Time.deltaTime * 1.5f;
            _currentAngle = Mathf.Clamp(_currentAngle, 0.0f, _tiltMaxAngle);
        }
        // Each component of the saved forward vector scales the angle, and the result is applied
        // on top of the rotation saved in Awake.
        var quat = Quaternion.Euler(_currentAngle * euler.x, _currentAngle * euler.y, _currentAngle * euler.z);
        transform.localRotation = quat * _originalRotation;
    }
    void OnMasterTileUnlocked(bool duringGameplay) {
        if (_masterTile != null) {
            // Unsubscribes before unlocking so the handler runs only once.
            _masterTile._OnUnlock -= OnMasterTileUnlocked;
            Unlock(duringGameplay);
            EnablePurchasing(false);
        }
    }

    public void RegisterCullingMember() {
        int registerCullingId = 1;
        // Ad tiles register in culling group 0, all others in group 1.
        if (_isAd) {
            registerCullingId = 0;
        }
        if (CullingGroupManager.I != null) {
            CullingGroupManager.I.RegisterDynamicMember(this, registerCullingId); 
        }
    }

    public void UnRegisterCullingMember() {
        if (CullingGroupManager.I != null)
        {
            CullingGroupManager.I.UnRegisterDynamicMember(this);
        }
    }

    public void OnVisible() {
        bool doTimers = false;
        if (_pIsUnlocked == false && _tileLocked != null) {
            UpdateLockedVisual();
            bool locked = GetLockedVisible();
            doTimers = locked;
        }
        // Timers start only when the locked visual should show.
        if (GetLockedVisible() == false) {
            doTimers = false;
        }
        if (doTimers) {
            _tileLocked.SetShowRequirementTimes(200, 1.0f, 1.0f, Random.Range(0.0f, 1.0f));
        }
    }

    public void OnInvisible() {
        if (_pIsUnlocked == false && _tileLocked != null) {
            // Resets timers only once the canvas is already hidden.
            if (_tileLocked.GetLockedVisible() == false) {
                _tileLocked.SetLockedVisible(false, false);
                _tileLocked.SetShowRequirementTimes(0, 1.5f, 1.0f, Random.Range(0.0f, 1.5f));
            }
        }
    }
}
