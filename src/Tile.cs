/*
 * Raft and island tiles that the player buys with resources, showing a tilting lock visual while
 * they are for sale. Initialise fills the runtime requirements, loads saved state or works out
 * grid indices, and raises the unlock events. The first play-mode Update decides whether the tile
 * can be bought. After that, while Purchase has set the purchasing flag, every 0.3 s a coroutine
 * spends what the player can afford and calls Unlock once nothing is owed. A tile with a master
 * tile reads its lock state, level gate, visibility and purchasing flag from that master, and it
 * unlocks along with the master through the master's _OnUnlock event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

/// <summary>
/// Awake and Update also run in the editor. Both check Application.isPlaying, so edit-mode runs
/// neither lift the tile nor register it for culling or purchase ticks.
/// </summary>
[ExecuteInEditMode]
public class Tile : MonoBehaviour, CullingGroupManager.IDynamicMember {
    private const string DEBUG_LOG_PREFIX = "[Tile] ";
    /// <summary>
    /// This is the collider footprint as a share of the rendered bounds. Initialise gives a tile 2
    /// units wide a collider 1.9 units wide.
    /// </summary>
    private const float SKIN_WIDTH = 0.95f;
    private const float INIT_UNLOCK_EFFECT_DELAY = 5.0f;
    /// <summary>
    /// Degrees per second at which the tilt eases back to level once the lock visual is no longer
    /// visible.
    /// </summary>
    private const float TILT_REBOUND_SPEED = 1.0f;
    /// <summary>
    /// Degrees per second at which the tile tilts toward _tiltMaxAngle while its lock is visible.
    /// With a maximum of 3 it reaches full tilt in 2 seconds.
    /// </summary>
    private const float TILT_SPEED = 1.5f;

    [SerializeField] private string _id = "";
    /// <summary>
    /// Unlock marks each of these tiles as on the linear path and re-checks it. An entry that is
    /// this tile itself is skipped.
    /// </summary>
    [SerializeField] [Header(header: "Linked Tiles")] private List<Tile> _linearTilePathUnlocks = null;
    [SerializeField] private ResourceRequirement[] _resourceRequirements = null;
    [SerializeField] private float _tiltMaxAngle = 0.0f;
    [SerializeField] private bool _snapToGrid = false;
    [SerializeField] private bool _animateUnlock = false;
    [SerializeField] private bool _isBridge = false;
    /// <summary>
    /// When set, lock state, purchasing flag, level gate, lock visibility and the unlock check are
    /// all taken from this master. Unlocking this tile unlocks the master first.
    /// </summary>
    [SerializeField] private Tile _masterTile = null;
    /// <summary>
    /// A tile without a lock visual is never shown for sale, and TryUnlockOrRefreshUI leaves it
    /// untouched after its zero-requirement checks.
    /// </summary>
    [SerializeField] private TileLocked _tileLocked = null;
    [SerializeField] private GameObject _unlocked = null;
    [SerializeField] private TileLevelLocked _levelUpTile = null;
    [SerializeField] private ParticleSystem _unlockedPfx = null;
    [SerializeField] private GameObject _spawnedPfx = null;
    [SerializeField] private GameObject _lockedCanvas = null;
    /// <summary>
    /// When set, UpdateTilt keeps the saved rotation with its x and z angles zeroed instead of
    /// tilting the tile.
    /// </summary>
    [SerializeField] private bool _removeTilt = false;
    [SerializeField] [Header(header: "Ad")] private bool _isAd = false;
    [SerializeField] private Sprite _adIcon = null;
    [SerializeField] [Header(header: "Workbench")] private TileSpawner _tileSpawner = null;
    [SerializeField] public TileSpawner.SpawnType _spawnedType = TileSpawner.SpawnType.None;
    [SerializeField] public TileSpawner.SpawnType _bluePrintSpawnType = TileSpawner.SpawnType.None;
    [SerializeField] public TileSpawner.TileType _tileType = TileSpawner.TileType.Blank;
    [SerializeField] [Header(header: "Blueprint")] public BlueprintAttributes _workbenchAttributes = null;

    private BoxCollider _collider = null;
    private bool _isUnlocked = false;
    private bool _linearPathUnlocked = false;
    private int _xPos = 0;
    private int _zPos = 0;
    private bool _hasDoneFirstUpdate = false;
    private bool _isInitialised = false;
    /// <summary>
    /// Row and column neighbours from GameManager. They are cached in Initialise and are null
    /// before it runs.
    /// </summary>
    private Tile[] _neighbours = null;
    /// <summary>
    /// Set by the first Update, by Unlock and by DisablePurchasing. While it is true, the lock
    /// visual stays hidden and TryUnlockOrRefreshUI returns early.
    /// </summary>
    private bool _isPurchasingDisabled = false;
    private Quaternion _originalRotation = default(Quaternion);
    /// <summary>
    /// Current tilt in degrees. UpdateTilt clamps it between 0 and _tiltMaxAngle.
    /// </summary>
    private float _currentAngle = 0.0f;
    /// <summary>
    /// Set by Purchase and cleared by StopPurchasing and by the purchase coroutine. A linked tile
    /// reads its master's flag instead of its own.
    /// </summary>
    private bool _isPurchasing = false;
    /// <summary>
    /// Seconds accumulated toward the next purchase tick, which fires at 0.3.
    /// </summary>
    private float _purchaseInterval = 0.0f;
    /// <summary>
    /// The amounts still owed. The purchase coroutine subtracts from these objects as it pays, so
    /// progress carries over between ticks.
    /// </summary>
    private ResourceRequirement[] _runtimeResourceRequirements = null;
    private Renderer[] _renderers = null;
    /// <summary>
    /// Union of the bounds of every child renderer, inactive ones included, taken in Awake. It sets
    /// the lift, the collider footprint and _pBounds.
    /// </summary>
    private Bounds _bounds = default(Bounds);
    private Transform _transform = null;
    private Raft _raft = null;
    /// <summary>
    /// A single cached wait, so each purchase coroutine pauses 0.1 s without allocating a new
    /// WaitForSeconds.
    /// </summary>
    private WaitForSeconds _purchaseStep = null;
    private static float _showScreenCooldown = 0.0f;
    private bool _spawnedFromBluePrint = false;
    /// <summary>
    /// Static, so the 0.15 s gap between unlock sounds in Initialise is shared by all tiles. Many
    /// tiles initialising in the same frame play only one sound.
    /// </summary>
    private static float _lastUnlockSfxTime = 0.0f;
    /// <summary>
    /// The building type recorded in the save. Initialise spawns it when it differs from the tile's
    /// own type.
    /// </summary>
    private TileSpawner.SpawnType _savedSpawnType = TileSpawner.SpawnType.None;
    private TileSpawner.TileType _savedTileType = TileSpawner.TileType.Blank;

    [Serializable]
    public class ResourceRequirement {
        public GlobalDefines.EResourceType _resourceType = GlobalDefines.EResourceType.WOOD;
        /// <summary>
        /// Units still owed. Payment lowers it and never takes it below zero.
        /// </summary>
        public int _amount = 0;
    }

    [Serializable]
    public class BlueprintAttributes {
        public string _workbenchName = "";
        public int _workbenchCost = 0;
        public Sprite _workbenchIcon = null;

        /// <summary> Whether the workbench offers this blueprint. </summary>
        public bool _pIsUnlocked { get; private set; }

        /// <summary> A blueprint with a workbench cost is offered at the workbench. </summary>
        public void ApplyIfUnlocked() {
            _pIsUnlocked = _workbenchCost > 0;
        }
    }

    public bool _pIsUnlocked { get { return _isUnlocked; } }
    public List<Tile> _pTilePathUnlocks { get { return _linearTilePathUnlocks; } }
    public int _pXPos { get { return _xPos; } }
    public int _pZPos { get { return _zPos; } }
    public Vector3 _pPosition { get { return transform.position; } }
    public bool _pIsBridge { get { return _isBridge; } }
    public string _pSaveKey { get { return _id; } }
    public TileSpawner.SpawnType _pSpawnType { get { return _spawnedType; } }
    public TileSpawner.TileType _pTileType { get { return _tileType; } }
    public Tile _pMasterTile { get { return _masterTile; } }
    public bool _pIsInitialised { get { return _isInitialised; } }
    public string _pId { get { return _id; } }
    public string _pID { get { return _id; } }
    public bool _pIsPurchasingDisabled { get { return _isPurchasingDisabled; } }
    public bool _pDidSpawnFromBlueprint { get { return _spawnedFromBluePrint; } }
    public Bounds _pBounds { get { return _bounds; } }
    public bool _pIsVisible { get; set; }
    public bool _pWasVisible { get; set; }
    public ResourceRequirement[] _pRuntimeResourceRequirements { get { return _runtimeResourceRequirements; } }
    public Sprite _pAdIcon { get { return _adIcon; } }
    public bool _pIsEmpty { get { return _tileType == TileSpawner.TileType.Blank; } }
    /// <summary>
    /// True only when a level-up tile exists, found through the master chain, and it is not yet
    /// unlocked.
    /// </summary>
    public bool _pIsLocked { get { return GetLevelUpTile() != null && GetLevelUpTile().GetIsUnlocked() == false; } }
    public bool _pIsRaftWheelTile { get { return _tileType == TileSpawner.TileType.Wheel; } }
    /// <summary>
    /// A tile that holds a building is that building, so its own GameObject is returned. A blank
    /// tile returns null.
    /// </summary>
    public GameObject _pSpawnedBuilding { get { return _pIsEmpty ? null : gameObject; } }
    public bool _pHasSpawnedBuilding { get { return _pSpawnedBuilding != null; } }
    public bool _pIsActive { get { return gameObject.activeInHierarchy; } }
    /// <summary>
    /// Occupied means a RaftWheel somewhere under this tile reports that it is powered.
    /// </summary>
    public bool _pIsOccupied { get { RaftWheel wheel = GetComponentInChildren<RaftWheel>(); return wheel != null && wheel._pIsPowered; } }

    public event Action<bool> _OnUnlock;
    public event Action _OnInitialised;
    public static event Action<Tile> _OnAnyTileUnlocked;
    /// <summary>
    /// The second argument is the load flag passed into Initialise, and false for an unlock bought
    /// in play. As a static event, its handlers stay attached across scene changes.
    /// </summary>
    public static event Action<Tile, bool> _OnAnyTileUnlocked_SurvivesLevelLoad;

    private void Awake() {
        _pIsVisible = false;
        _pWasVisible = false;
        _purchaseStep = new WaitForSeconds(0.1f);
        _collider = GetComponent<BoxCollider>();
        _originalRotation = transform.localRotation;
        _renderers = GetComponentsInChildren<Renderer>(true);
        _bounds = new Bounds();
        // Bounds start from the first renderer and grow to enclose the rest. With no renderers
        // they stay empty at the origin, so the lift is zero and so is the collider footprint.
        for (int i = 0; i < _renderers.Length; ++i) {
            if (i > 0) {
                _bounds.Encapsulate(_renderers[i].bounds);
            } else {
                _bounds = _renderers[0].bounds;
            }
        }
        _transform = transform;
        _raft = GetComponentInParent<Raft>();
        var localPosition = _transform.localPosition;
        // Lifts the tile by half its rendered height in play only, so edit-mode runs do not add up; a
        // tile 2 units tall moves up 1.
        localPosition.y += Application.isPlaying ? _bounds.size.y * 0.5f : 0f;
        _transform.localPosition = localPosition;
        if (Application.isPlaying) {
            // Culling registration happens only in play. OnDestroy always unregisters.
            RegisterCullingMember();
        }
    }

    private void OnDestroy() {
        UnRegisterCullingMember();
    }

    /// <summary>
    /// Update runs in two phases. The first play-mode frame only sorts the tile into purchasable or
    /// not. Later frames, once Initialise has run, drive the tilt and the timed purchase ticks.
    /// </summary>
    private void Update() {
        if (Application.isPlaying) {
            if (!_hasDoneFirstUpdate) {
                _hasDoneFirstUpdate = true;
                var isMasterTileAndNotLocked = _masterTile == null && _tileLocked == null;
                var isLinkedTileAndIsUnlocked = _masterTile != null && _isUnlocked;
                // Tiles with no master and no locked visual, and linked tiles flagged unlocked,
                // take this branch and never purchase. If already unlocked, they stay as they are.
                if (isMasterTileAndNotLocked || isLinkedTileAndIsUnlocked) {
                    _isPurchasingDisabled = true;
                    UpdateTilt();
                    if (_isUnlocked) {
                        _purchaseInterval = float.MaxValue;
                        return;
                    }
                    // A linked tile whose master is already unlocked is unlocked with it. Otherwise
                    // it waits on the master's unlock event with purchasing off.
                    if (_masterTile != null) {
                        if (_masterTile._isUnlocked) {
                            _purchaseInterval = float.MaxValue;
                            Unlock(false);
                            return;
                        }
                        DisablePurchasing();
                        // OnMasterTileUnlocked removes this subscription when it fires.
                        _masterTile._OnUnlock += OnMasterTileUnlocked;
                    }
                } else {
                    _isPurchasingDisabled = false;
                    // A purchasable linked tile asks its master's spawner, not its own, to choose
                    // tile types.
                    TileSpawner workbenchSpawner = _tileSpawner;
                    if (_masterTile != null) {
                        workbenchSpawner = _masterTile._tileSpawner;
                    }
                    if (workbenchSpawner != null) {
                        workbenchSpawner.ChooseTileTypes();
                    }
                    if (_tileLocked != null) {
                        // Passing duringGameplay false means a tile that already owes nothing
                        // unlocks here without sound, particles or a save.
                        TryUnlockOrRefreshUI(false);
                        return;
                    }
                }
                return;
            }
            if (!_isInitialised) {
                return;
            }
            // A linked tile buys through its master's purchasing flag.
            var isPurchasing = _isPurchasing;
            if (_masterTile != null) {
                isPurchasing = _masterTile._isPurchasing;
            }
            UpdateTilt();
            if (_isAd || _isUnlocked || isPurchasing == false || GetLockedVisible() == false) {
                return;
            }
            _purchaseInterval += Time.deltaTime;
            var purchaseSpeed = 0.3f;
            // Each tick resets the timer and starts one payment coroutine. Holding Purchase for 1
            // s starts three.
            if (_purchaseInterval >= purchaseSpeed) {
                _purchaseInterval = 0.0f;

                IEnumerator PurchaseCoroutine() {
                    var canPay = true;
                    ResourceRequirement requirement;
                    // Requirements are paid in order. A null entry ends the list, and a
                    // requirement already at zero is skipped.
                    for (int i = 0; i < _runtimeResourceRequirements.Length; ++i) {
                        requirement = _runtimeResourceRequirements[i];
                        if (requirement == null) {
                            break;
                        }
                        if (requirement._amount <= 0) {
                            continue;
                        }
                        // This checks that at least one unit is affordable, and amountCanAfford
                        // gives how many are. For example, with 10 wood owed and 4 affordable, the
                        // partial branch spends 4, leaves 6, and stops the scan, so later
                        // requirements wait for the next tick.
                        var canAfford = ResourceManager.CanAfford(requirement._resourceType, 1, out var amountCanAfford);
                        if (canAfford) {
                            var amountToUse = requirement._amount;
                            // Full payment: with 10 owed and 25 affordable, 10 are spent, the
                            // amount drops to 0 and the scan moves to the next requirement.
                            if (amountCanAfford >= amountToUse) {
                                ResourceManager.SpendResource(requirement._resourceType, amountToUse);
                                requirement._amount -= amountToUse;
                                SendResource(transform.position, requirement._resourceType);
                                continue;
                            }
                        }
                        if (amountCanAfford > 0) {
                            ResourceManager.SpendResource(requirement._resourceType, amountCanAfford);
                            requirement._amount -= amountCanAfford;
                            SendResource(transform.position, requirement._resourceType);
                        }
                        canPay = false;
                        break;
                    }
                    // The checks below use the state as it is after the wait. A master's _OnUnlock
                    // event may have unlocked this tile in the meantime.
                    yield return _purchaseStep;
                    if (_isUnlocked) {
                        _isPurchasing = false;
                        UpdateLockedVisual();
                        Lock();
                        yield break;
                    }
                    var isLocked = false;
                    // For a linked tile whose master is still locked and has a lock visual, only
                    // the master's visual is refreshed and the tick ends. The linked tile does not
                    // unlock itself here.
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
                    // canPay is still true only if every requirement was zero or fully paid this
                    // tick. For example, with 10 wood and 5 stone owed, 20 wood and 2 stone leave
                    // stone at 3 and canPay false.
                    if (canPay) {
                        if (_isUnlocked == false) {
                            Unlock(true);
                        }
                        _isPurchasing = false;
                        UpdateLockedVisual();
                        Lock();
                    } else {
                        // Part paid: the lock shows what is still owed.
                        UpdateLockedVisual();
                    }
                }
                // DisablePurchasing's StopAllCoroutines also stops these coroutines.
                StartCoroutine(PurchaseCoroutine());
            }
            return;
        }
    }

    /// <summary>
    /// Must run after Awake has filled _bounds and _collider. Update does nothing past its first
    /// frame until this sets _isInitialised. load chooses saved state over fresh-placement
    /// defaults, and setZXPositionValues lets a fresh raft tile compute its grid indices.
    /// </summary>
    public void Initialise(bool load = true, bool setZXPositionValues = true) {
        // This starts from the serialized array itself, so payments change those same requirement
        // objects. Load may then replace the array with saved amounts.
        _runtimeResourceRequirements = _resourceRequirements;
        // The collider height is set to 1 here, and SnapTileToGridAndSetColliderSize then raises
        // it to float.MaxValue.
        _collider.size = new Vector3(_bounds.size.x * SKIN_WIDTH, 1.0f, _bounds.size.z * SKIN_WIDTH);
        var unlockEffect = false;
        if (load) {
            Load();
            SnapTileToGridAndSetColliderSize();
        } else {
            SnapTileToGridAndSetColliderSize();
            // Tiles that are not on a raft are island tiles.
            if (_raft != null) {
                if (setZXPositionValues) {
                    var raft = _raft;
                    var halfZWidth = GlobalDefines.TILE_SIZE * 0.5f;
                    var halfXWidth = GlobalDefines.TILE_SIZE * 0.5f;
                    // Turns the offset from the raft origin into a cell index. Example: half width
                    // 1 and offset 3 give round(4 / 2) = 2.
                    var xIndex = Mathf.RoundToInt(((transform.position - raft.transform.position).x + halfXWidth) / (halfXWidth * 2.0f));
                    var zIndex = Mathf.RoundToInt(((transform.position - raft.transform.position).z + halfZWidth) / (halfZWidth * 2.0f));
                    _xPos = xIndex;
                    _zPos = zIndex;
                }
                // Freshly placed raft tiles of no spawn type begin unlocked.
                if (_spawnedType == TileSpawner.SpawnType.None) {
                    _isUnlocked = true;
                }
            } else {
                _linearPathUnlocked = true;
            }
            // Only freshly placed tiles get the unlock sound and particles below. Loaded tiles do
            // not.
            unlockEffect = true;
        }
        _isInitialised = true;
        // _OnInitialised fires before the static unlock events.
        _OnInitialised?.Invoke();
        if (_isUnlocked) {
            _OnAnyTileUnlocked?.Invoke(this);
            _OnAnyTileUnlocked_SurvivesLevelLoad?.Invoke(this, load);
            // A tile still flagged as purchasable goes through the full Unlock with duringGameplay
            // false. One with purchasing off only shows its unlocked object, refreshes its
            // spawner's choices and, when freshly placed, plays the effects.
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
                    workbenchSpawner.ChooseTileTypes();
                }
                if (unlockEffect) {
                        // Tiles initialising at 1.00 s and 1.10 s play one sound between them. A
                        // third tile at 1.20 s plays again, because 0.2 is at least 0.15.
                        if ((Time.time - _lastUnlockSfxTime) >= 0.15f) {
                            _lastUnlockSfxTime = Time.time;
                            AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_TILE_UNLOCK, _transform.position);
                        }
                    if (_unlockedPfx != null) {
                        _unlockedPfx.Play();
                    }
                }
            }
        }
        // GetRandomUnlockedNeighbourTile reads this cached list, and UpdateTilt below gives the
        // first tilt step.
        _neighbours = GameManager.GetTileNeighbours(this);
        UpdateTilt();
        // A building saved on this tile's place is put back.
        if (load && _savedTileType != _tileType && _tileSpawner != null) {
            _tileSpawner.SpawnTile(_savedSpawnType, _savedTileType, this, _isUnlocked);
        }
    }

    /// <summary>
    /// Replaces both arrays, so the amounts owed restart from the ones given.
    /// </summary>
    public void OverrideResourcesForFtue(ResourceRequirement[] resourceRequirements) {
        _resourceRequirements = resourceRequirements;
        _runtimeResourceRequirements = resourceRequirements;
    }

    /// <summary>
    /// Calling it again repeats the layer change and the events and, in play, the effects and the
    /// save. The master is unlocked first, so the whole master chain unlocks. Every child renderer,
    /// inactive ones included, is moved to the NavMeshGround layer.
    /// </summary>
    public void Unlock(bool duringGameplay) {
        if (_masterTile != null) {
            _masterTile.Unlock(duringGameplay);
        }
        _isUnlocked = true;
        _isPurchasingDisabled = true;
        _linearPathUnlocked = true;
        var renderers = GetComponentsInChildren<Renderer>(true);
        foreach (var ren in renderers) {
            ren.gameObject.layer = LayerMask.NameToLayer("NavMeshGround");
        }
        if (_linearTilePathUnlocks != null) {
            for (int i = 0; i < _linearTilePathUnlocks.Count; ++i) {
                var linearTile = _linearTilePathUnlocks[i];
                if (linearTile.transform.gameObject == gameObject) {
                    continue;
                }
                // Each linked path tile becomes eligible for sale and gets Lock(false), which runs
                // TryUnlockOrRefreshUI in play mode. The tile unlocks at once if it owes nothing;
                // otherwise its lock visual is refreshed.
                linearTile._linearPathUnlocked = true;
                linearTile.Lock(false);
            }
        }
        if (_unlocked != null) {
            _unlocked.SetActive(true);
        }
        HideLockedVisual();
        // Linked tiles waiting in OnMasterTileUnlocked unlock from this event.
        _OnUnlock?.Invoke(duringGameplay);
        if (duringGameplay == false) {
            return;
        }
        // Bought in play: the unlock is celebrated and saved, the tiles around may now be bought,
        // and a blank tile offers its buildings.
        _OnAnyTileUnlocked?.Invoke(this);
        _OnAnyTileUnlocked_SurvivesLevelLoad?.Invoke(this, false);
        if (_unlockedPfx != null) {
            _unlockedPfx.Play();
        }
        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_TILE_UNLOCK, _transform.position);
        // The spawner overlay opens only for a blank tile that has a spawner, and only when the
        // overlay exists.
        if (_tileSpawner != null && _tileType == TileSpawner.TileType.Blank && ScreenOverlayTileSpawner.Instance != null) {
            _tileSpawner.ChooseTileTypes();
            ScreenOverlayTileSpawner.Instance._pTile = this;
            ScreenOverlayTileSpawner.Instance._pTileSpawner = _tileSpawner;
            ScreenOverlayTileSpawner.Instance.ShowScreen();
        }
        GameManager.SetupPurchasingForStageOnTileUnlock(duringGameplay);
        GameManager.Save();
    }

    /// <summary>
    /// Given requirements change _spawnedType only when a second requirement exists and is still
    /// owed. For example, wood 5 with stone 3 sets it, while wood 5 with stone 0 leaves it. No
    /// requirements at all always set it.
    /// </summary>
    public void SetSpawnedFromBluePrint(TileSpawner.SpawnType spawnType, ResourceRequirement[] tileResources, bool blueprint = true) {
        _spawnedFromBluePrint = blueprint;
        _bluePrintSpawnType = spawnType;
        if (tileResources != null) {
            if (tileResources.Length > 1 && tileResources[1]._amount > 0) {
                _spawnedType = spawnType;
            }
        } else {
            _spawnedType = spawnType;
        }
        // With blueprint false the tile keeps its current requirements.
        if (_pDidSpawnFromBlueprint) {
            OverrideResourcesForFtue(tileResources);
        }
    }

    /// <summary>
    /// Copies spawner, blueprint, visual, effect and ad references from the tile being replaced.
    /// The id, master, requirements, grid flags and tilt settings are not copied.
    /// </summary>
    public void SetupInherited(Tile srcTile, TileSpawner.SpawnType spawnType, TileSpawner.TileType tileType) {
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

    /// <summary>
    /// Follows the master chain up to the top tile's level gate.
    /// </summary>
    public TileLevelLocked GetLevelUpTile() {
        if (_masterTile != null) {
            return _masterTile.GetLevelUpTile();
        }
        return _levelUpTile;
    }

    /// <summary>
    /// Each unit paid is heard at the tile.
    /// </summary>
    private void SendResource(Vector3 fromPos, GlobalDefines.EResourceType resourceType) {
        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_RESOURCE, fromPos);
    }

    private void SnapTileToGridAndSetColliderSize() {
        var position = _transform.position;
        if (_snapToGrid) {
            // Rounds x and z to the nearest multiple of TILE_SIZE and keeps y. With a size of 2, x
            // = 3.2 becomes 4.
            var gridPos = new Vector3(Mathf.Round(position.x / GlobalDefines.TILE_SIZE) * GlobalDefines.TILE_SIZE, position.y, Mathf.Round(position.z / GlobalDefines.TILE_SIZE) * GlobalDefines.TILE_SIZE);
            _transform.position = new Vector3(gridPos.x, position.y, gridPos.z);
        }
        var size = _collider.size;
        // The collider becomes unbounded in height, replacing the height of 1 set in Initialise.
        size.y = float.MaxValue;
        _collider.size = size;
    }

    /// <summary>
    /// Looks up, by _id, the unlock state and remaining requirements. For tiles not on the home
    /// raft it also reads the saved building type and the blueprint flag. Initialise calls this
    /// before the grid snap.
    /// </summary>
    public void Load() {
        // Home raft tiles keep their own save list. A missing key leaves the tile as it was.
        SaveData saveData = GameManager._pSaveData;
        bool isUnlocked;
        ResourceRequirement[] resources;
        _savedTileType = _tileType;
        // Nothing saved yet: a raft tile of no spawn type starts unlocked, as a freshly placed one does.
        _isUnlocked = _raft != null && _spawnedType == TileSpawner.SpawnType.None;
        if (saveData == null) {
            return;
        }
        if (_raft is HomeRaft) {
            if (saveData.TryGetSafeAreaTileData(_id, out isUnlocked, out resources)) {
                _isUnlocked = isUnlocked;
                // A null saved array keeps the current requirements.
                _runtimeResourceRequirements = resources ?? _runtimeResourceRequirements;
            }
        } else if (saveData.TryGetLevelTileData(_id, out isUnlocked, out resources, out _savedSpawnType, out _savedTileType, out _spawnedFromBluePrint)) {
            _isUnlocked = isUnlocked;
            _runtimeResourceRequirements = resources ?? _runtimeResourceRequirements;
        }
    }

    /// <summary> The tile's place keeps its save key when a building replaces it. </summary>
    public void SetSaveKey(string id) {
        _id = id;
    }

    /// <summary> The player stepping into the workbench's zone on this tile opens the workbench. </summary>
    public void OnWorkbenchZoneEnter(GameObject obj) {
        if (obj.CompareTag(GlobalDefines.TAG_PLAYER)) {
            ScreenOverlayWorkbench.Instance.ShowScreen();
        }
    }

    /// <summary> The player stepping into the armory's zone on this tile opens the armory. </summary>
    public void OnArmoryZoneEnter(GameObject obj) {
        if (obj.CompareTag(GlobalDefines.TAG_PLAYER)) {
            ScreenOverlayArmory.Instance.ShowScreen();
        }
    }

    /// <summary> Offers a locked tile for sale; home raft tiles are left alone when bypassed. </summary>
    public void SetupForPurchasing(bool bypassHomeBaseTiles = false) {
        if (_isUnlocked || (bypassHomeBaseTiles && _raft is HomeRaft)) {
            return;
        }
        EnablePurchasing();
    }

    /// <summary> Some tile was unlocked, so this one may now border the raft. </summary>
    public void OnTilePosSpawned(bool unlockedDuringGameplay) {
        if (_isUnlocked == false && _isPurchasingDisabled == false) {
            UpdateLockedVisual();
        }
    }

    public void UpdateLockedVisuals() {
        UpdateLockedVisual();
    }

    public void ToggleLockedVisuals(bool isShown) {
        if (isShown) {
            UpdateLockedVisual();
        } else {
            HideLockedVisual();
        }
    }

    public void StopPurchasing() {
        _isPurchasing = false;
    }

    public void Purchase() {
        // Update and the purchase coroutine act on this flag until StopPurchasing or a finished
        // tick clears it.
        _isPurchasing = true;
        // An ad tile is bought by watching an ad instead of paying.
        ScreenOverlayTileAd adScreen = ScreenOverlayTileAd.Instance;
        if (_isAd && !_isUnlocked && adScreen != null && !adScreen._pIsShowing) {
            adScreen._pTile = this;
            adScreen.ShowScreen();
        }
    }

    public bool GetLockedVisible() {
        if (_masterTile != null) {
            return _masterTile.GetLockedVisible();
        }
        // A tile parented under the raft's mount tile is always eligible to be shown.
        var isConnectedToMaster = _raft != null && _raft._raftMountTile != null && transform.IsChildOf(_raft._raftMountTile.transform);
        // Tiles off a raft, on islands, may always be bought.
        var isTilePlane = _raft == null;
        var linearPathUnlocked = _linearPathUnlocked;
        var hasValidPathToMasterTile = HasValidPathToMasterTile();
        // Any one route is enough. An island tile passes on isTilePlane alone but still waits for
        // its level gate.
        var result = (isConnectedToMaster || isTilePlane || linearPathUnlocked || hasValidPathToMasterTile);
        return result && IsLevelUnlocked();
    }

    public bool HasValidPathToMasterTile() {
        if (_raft == null) {
            return false;
        }
        // A locked tile joins the raft when a tile one step away in its row or column is unlocked.
        Tile[] neighbours = GameManager.GetTileNeighbours(this);
        for (int i = 0; neighbours != null && i < neighbours.Length; ++i) {
            if (neighbours[i]._isUnlocked) {
                return true;
            }
        }
        return false;
    }

    public bool HasValidPathToTarget(Vector3 target, LayerMask layer) {
        // Both ends are raised 0.1 above the positions. The path counts as valid when nothing on
        // the given layers lies between them.
        bool wall = Physics.Linecast(_transform.position + new Vector3(0.0f, 0.1f, 0.0f), target + new Vector3(0.0f, 0.1f, 0.0f), layer);
        return wall == false;
    }

    public Tile GetRandomUnlockedNeighbourTile(Tile[] excludedTiles = null) {
        // Before Initialise caches neighbours, the tile returns itself.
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
            if (excludedTiles != null) {
                for (int j = 0; j < excludedTiles.Length; ++j) {
                    // Unity's Vector3 == compares approximately, so tiles at nearly the same local
                    // position are also excluded.
                    if (neighbour.transform.localPosition == excludedTiles[j].transform.localPosition) {
                        isExcluded = true;
                        break;
                    }
                }
            }
            if (isExcluded == false) {
                result.Add(neighbour);
            }
        }
        // If nothing qualifies, the tile returns itself. Otherwise one candidate is picked
        // uniformly: with 3 candidates, an index from 0 to 2.
        return result.Count == 0 ? this : result[Random.Range(0, result.Count)];
    }

    public void DisablePurchasing(bool updateCanvas = true) {
        _isPurchasingDisabled = true;
        // This stops every coroutine on the tile, including a purchase tick still in its 0.1 s
        // wait.
        StopAllCoroutines();
        if (updateCanvas) {
            // Passing false keeps UpdateLockedVisual from entering DisablePurchasing again through
            // its master check.
            UpdateLockedVisual(false);
        }
    }

    public void EnablePurchasing(bool updateCanvas = true) {
        _isPurchasingDisabled = false;
        if (updateCanvas) {
            UpdateLockedVisual();
        }
    }

    /// <summary>
    /// With checkLinked, a linked tile whose master is already unlocked turns its own purchasing
    /// off instead of showing a lock.
    /// </summary>
    public void UpdateLockedVisual(bool checkLinked = true) {
        if (_tileLocked == null) {
            return;
        }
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
        // Read before ToggleVisual(true), so it reflects whether the lock was showing before this
        // call.
        var wasShowing = IsTileLockShowing();
        _tileLocked.ToggleVisual(true);
        _tileLocked.Setup(_runtimeResourceRequirements, _tileSpawner, _isAd);
        bool anyRequirementsMet = false;
        // Only requirements still owed count. One affordable type is enough to trigger the pop.
        for (int i = 0; i < _runtimeResourceRequirements.Length; ++i) {
            var requirement = _runtimeResourceRequirements[i];
            if (requirement == null) {
                break;
            }
            if (requirement._amount <= 0.0f) {
                continue;
            }
            bool result = ResourceManager.CanAfford(requirement._resourceType);
            if (result) {
                anyRequirementsMet = true;
            }
        }
        // A lock coming into view with something the player can pay pops.
        if (wasShowing == false && rendererVisible && anyRequirementsMet) {
            _tileLocked.DoScalePopAnimation();
        }
    }

    public void HideLockedVisual() {
        if (_tileLocked != null) {
            _tileLocked.ToggleVisual(false);
        }
    }

    public void Shake(float duration, float strength) {
        // Shakes only while the lock visual is hidden. A tile without a lock visual never shakes.
        if (_tileLocked != null && _tileLocked.IsLockedVisualVisible() == false) {
            transform.DOShakeRotation(duration, strength);
        }
    }

    public void Lock(bool displayCanvas = true) {
        // Runs TryUnlockOrRefreshUI with duringGameplay true.
        TryUnlockOrRefreshUI();
    }

    /// <summary>
    /// Linked tiles act through their master. The tile unlocks when nothing is owed; otherwise its
    /// lock visual is refreshed and popped when it is showing and no purchase is running.
    /// </summary>
    public void TryUnlockOrRefreshUI(bool duringGameplay = true) {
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
        // Payment never takes an amount below zero, so all zeros means fully paid. Wood 0 with
        // stone 0 unlocks; wood 0 with stone 3 does not.
        if (_runtimeResourceRequirements.Count(requirement => requirement._amount == 0) == _runtimeResourceRequirements.Length) {
            Unlock(duringGameplay);
            return;
        }
        if (_tileLocked == null) {
            return;
        }
        UpdateLockedVisual();
        var shouldVisible = GetLockedVisible();
        // A purchase in progress also hides the lock here.
        if (_tileLocked == null || _pIsUnlocked || _isPurchasingDisabled || (_isPurchasing) || _tileLocked.IsLockedVisualVisible() == false || shouldVisible == false) {
            HideLockedVisual();
            return;
        }
        if (GetLockedVisible() == false) {
            HideLockedVisual();
        } else {
            _tileLocked.DoScalePopAnimation();
        }
    }

    private bool IsTileLockShowing() {
        var locked = GetLockedVisible();
        if (locked == false) {
            return false;
        }
        return _tileLocked != null && _tileLocked.IsLockedVisualVisible();
    }

    private bool IsLevelUnlocked() {
        // A tile gated by the home raft's level opens with that level.
        var levelUpTile = GetLevelUpTile();
        // A tile with no level gate counts as reached.
        var isLevelReached = levelUpTile == null || levelUpTile.GetIsUnlocked();
        return isLevelReached;
    }

    /// <summary>
    /// Each call moves the angle by one frame's deltaTime, toward _tiltMaxAngle while the lock is
    /// visible and back toward 0 otherwise. The tilt is about the local x axis.
    /// </summary>
    private void UpdateTilt() {
        if (_removeTilt) {
            transform.localRotation = _originalRotation;
            var angle = transform.eulerAngles;
            angle.x = 0.0f;
            angle.z = 0.0f;
            transform.eulerAngles = angle;
            return;
        }
        var lockedVisible = GetLockedVisible();
        Vector3 euler = Vector3.right;

        // With a maximum of 6, a visible lock reaches full tilt in 4 s, and a hidden one returns
        // to level in 6 s.
        if (lockedVisible == false && _currentAngle > 0.0f) {
            _currentAngle -= Time.deltaTime * TILT_REBOUND_SPEED;
            _currentAngle = Mathf.Clamp(_currentAngle, 0.0f, _tiltMaxAngle);
        }
        else if (lockedVisible == true && _currentAngle < _tiltMaxAngle) {
            _currentAngle += Time.deltaTime * TILT_SPEED;
            _currentAngle = Mathf.Clamp(_currentAngle, 0.0f, _tiltMaxAngle);
        }
        // Each component of the tilt axis scales the angle, and the result is applied on top of the
        // rotation saved in Awake.
        var quat = Quaternion.Euler(_currentAngle * euler.x, _currentAngle * euler.y, _currentAngle * euler.z);
        transform.localRotation = quat * _originalRotation;
    }
    /// <summary>
    /// The handler removes itself before calling Unlock, so when Unlock re-enters the master and
    /// fires _OnUnlock again, this handler does not run a second time. EnablePurchasing(false) then
    /// clears the flag that Unlock set, without refreshing the visual.
    /// </summary>
    void OnMasterTileUnlocked(bool duringGameplay) {
        if (_masterTile != null) {
            _masterTile._OnUnlock -= OnMasterTileUnlocked;
            Unlock(duringGameplay);
            EnablePurchasing(false);
        }
    }

    public void RegisterCullingMember() {
        int registerCullingId = 1;
        // Ad tiles count as culling group 0, all others as group 1.
        if (_isAd) {
            registerCullingId = 0;
        }
        // The tile passes itself, and the manager then calls OnVisible and OnInvisible on it.
        CullingGroupManager.RegisterDynamicCullingMember(this);
    }

    public void UnRegisterCullingMember() {
        CullingGroupManager.UnRegisterDynamicCullingMember(this);
    }

    /// <summary>
    /// When a locked tile with a lock visual comes into view, the visual is refreshed and pops if
    /// the tile may be shown.
    /// </summary>
    public void OnVisible() {
        bool doTimers = false;
        if (_pIsUnlocked == false && _tileLocked != null) {
            UpdateLockedVisual();
            bool locked = GetLockedVisible();
            doTimers = locked;
        }
        if (GetLockedVisible() == false) {
            doTimers = false;
        }
        if (doTimers) {
            _tileLocked.DoScalePopAnimation();
        }
    }

    public void OnInvisible() {
        // Only a locked tile with a lock visual is affected. The visual is toggled off when
        // IsLockedVisualVisible reports it is not visible.
        if (_pIsUnlocked == false && _tileLocked != null) {
            if (_tileLocked.IsLockedVisualVisible() == false) {
                _tileLocked.ToggleVisual(false);
            }
        }
    }
}
