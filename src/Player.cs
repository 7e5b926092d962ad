/*
 * Drives the player character each frame: it moves a NavMeshAgent from camera-turned joystick
 * input, finds the tile underfoot and buys locked tiles by raycasts, jumps between raft and safe
 * haven, and hits zombies in reach with a bat. Awake registers every behaviour and subscribes to
 * game-state and animation attack events, and OnDestroy unsubscribes from both. Behaviours are
 * chained: when one finishes, OnBehaviourFinish starts the next, most of them falling back to
 * walking. The trigger callbacks and the animation attack event share the zombie range list and
 * its instance-id lookup. A static event tells listeners when the tile underfoot changes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using RatKingAssets.MobileInputManager;

public class Player : CharacterBase {
    /// <summary>
    /// Becomes true at the end of Awake, after all behaviours are added and both event
    /// subscriptions are made.
    /// </summary>
    public bool _pIsInitialised {
        get {
            return _isInitialised;
        }
    }

    /// <summary>
    /// Falls back to the last non-null tile walked on, so it still returns a tile while the player
    /// is in the air or off the tiles. It is null only before any tile has been hit.
    /// </summary>
    public Tile _pTile {
        get {
            return _tileUnderFoot != null ? _tileUnderFoot : _lastWalkedTileUnderFoot;
        }
    }

    /// <summary>
    /// Static backing delegate shared by every Player instance. The explicit event accessors
    /// forward to it, and OnTileUnderFootChanged invokes it.
    /// </summary>
    private static Action _onTileChanged;

    public static event Action _OnTileChanged {
        add {
            _onTileChanged += value;
        }
        remove {
            _onTileChanged -= value;
        }
    }

    protected override void Awake() {
        base.Awake();
        _agent = _navMeshAgent;
        _animationEvents = GetComponentInChildren<AnimationEvents>();
        // Damage comes from the animation's attack event, not from input, so it lands on the swing
        // frame of the clip.
        _animationEvents._OnAttack += OnAttack;
        _hookArcLineRend = _LineObj.GetComponent<LineRenderer>();
        _zombiesInAttackRange = new List<CharacterBase>();
        _objToZombieLookUpDict = new Dictionary<int, CharacterBase>();

        // All behaviours are registered before the game-state subscription below, so
        // OnGameStateChanged can already start any of them.
        InitialiseAndAddBehaviour<BehaviourPlayerOpeningCutScene>(true);
        InitialiseAndAddBehaviour<BehaviourPlayerMoveOnRaft>(true);
        InitialiseAndAddBehaviour<BehaviourPlayerEnterWheel>(false);
        InitialiseAndAddBehaviour<BehaviourPlayerPoweringWheel>(true);
        InitialiseAndAddBehaviour<BehaviourPlayerExitWheel>(false);
        InitialiseAndAddBehaviour<BehaviourEjectFromWheel>(false);
        InitialiseAndAddBehaviour<BehaviourJumpToSafeHaven>(false);
        InitialiseAndAddBehaviour<BehaviourJumpToRaft>(false);
        InitialiseAndAddBehaviour<BehaviourPlayerMoveOnSafeHaven>(true);
        InitialiseAndAddBehaviour<BehaviourAttack>(true);
        InitialiseAndAddBehaviour<BehaviourRepairBeacon>(true);
        InitialiseAndAddBehaviour<BehaviourUseHook>(true);
        InitialiseAndAddBehaviour<BehaviourBoardHelicopter>(true);
        InitialiseAndAddBehaviour<BehaviourRescued>(true);
        InitialiseAndAddBehaviour<BehaviourPlayerRescue>(true);
        InitialiseAndAddBehaviour<BehaviourCharacterLeaveSafeAreaCutScene>(false);
        InitialiseAndAddBehaviour<BehaviourTakeDamage>(false);

        // Paired with the removal in OnDestroy. A static event keeps a reference to this handler's
        // target until it is removed.
        GameManager._OnGameStateChanged += OnGameStateChanged;
        _isInitialised = true;
    }

    private void OnDestroy() {
        GameManager._OnGameStateChanged -= OnGameStateChanged;
        _animationEvents._OnAttack -= OnAttack;
    }

    private void Update() {
        base.Update();
        // Prunes destroyed (Unity-null) or dead zombies each frame, so the range list that
        // OnAttack and RemoveZombieInAttackRange read holds live entries.
        _zombiesInAttackRange.RemoveAll(zombie => zombie == null || zombie._pIsDead);
    }

    public override Vector3 GetPlayerInputVector() {
        // The joystick is screen-relative, so it is turned by the camera's heading.
        Vector3 input = MobileInputManager._pJoystickVector;
        // Example: with the camera yawed 90 degrees, a joystick push of (0,0,1) becomes world
        // (1,0,0), so pushing up always moves away from the camera.
        return Quaternion.Euler(0f, GameManager._pMainCamera.transform.eulerAngles.y, 0f) * input;
    }

    /// <summary>
    /// Only these behaviours switch the camera. Every other behaviour keeps whichever camera is
    /// current.
    /// </summary>
    public override void OnBehaviourStart(BehaviourBase.EBehaviour behaviour) {
        if (behaviour == BehaviourBase.EBehaviour.POWERING_WHEEL) {
            GameManager.SwitchCamera(GameManager.ECamera.WHEEL);
        } else if (behaviour == BehaviourBase.EBehaviour.USE_HOOK) {
            GameManager.SwitchCamera(GameManager.ECamera.HOOK);
        } else if (behaviour == BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT || behaviour == BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN) {
            GameManager.SwitchCamera(GameManager.ECamera.FOLLOW);
        }
    }

    public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour) {
        // Chain: cut scene to raft walking, entering the wheel to powering it (with _raftWheel as
        // the argument), powering to exiting, haven jump to haven walking, and helicopter to
        // rescued. The short actions in the last group return to walking. Finishing the walking,
        // rescued or rescue behaviours starts nothing.
        switch (behaviour) {
            case BehaviourBase.EBehaviour.PLAYER_OPENING_CUT_SCENE:
                TryStartBehaviour(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT);
                break;
            case BehaviourBase.EBehaviour.PLAYER_ENTER_WHEEL:
                TryStartBehaviour(BehaviourBase.EBehaviour.POWERING_WHEEL, new object[] { _raftWheel });
                break;
            case BehaviourBase.EBehaviour.POWERING_WHEEL:
                TryStartBehaviour(BehaviourBase.EBehaviour.PLAYER_EXIT_WHEEL);
                break;
            case BehaviourBase.EBehaviour.JUMP_TO_SAFE_HAVEN:
                TryStartBehaviour(BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN);
                break;
            case BehaviourBase.EBehaviour.BOARD_HELICOPTER:
                TryStartBehaviour(BehaviourBase.EBehaviour.RESCUED);
                break;
            case BehaviourBase.EBehaviour.PLAYER_EXIT_WHEEL:
            case BehaviourBase.EBehaviour.EJECT_FROM_WHEEL:
            case BehaviourBase.EBehaviour.JUMP_TO_RAFT:
            case BehaviourBase.EBehaviour.ATTACK:
            case BehaviourBase.EBehaviour.TAKE_DAMAGE:
            case BehaviourBase.EBehaviour.REPAIR_SOS_BEACON:
            case BehaviourBase.EBehaviour.USE_HOOK:
            case BehaviourBase.EBehaviour.CHARACTER_LEAVE_SAFE_AREA_CUT_SCENE:
                StartMoveBehaviour();
                break;
        }
    }

    /// <summary>
    /// Any abort resets the animator parameters and the animator's local transform, so the next
    /// behaviour does not inherit the aborted one's pose values.
    /// </summary>
    public override void OnAbortBehaviour(BehaviourBase.EBehaviour behaviour) {
        ResetAnimatorParams();
        ResetAnimatorLocalTransform();
    }

    /// <summary>
    /// Walks on the safe haven while standing on one, otherwise on the raft.
    /// </summary>
    private void StartMoveBehaviour() {
        TryStartBehaviour(_safeHaven != null ? BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN : BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT);
    }

    public override void UpdateLocomotion(float deltaTime) {
        Vector3 input = GetPlayerInputVector();
        // The clamp caps stick magnitude at 1. Below 0.01 the player counts as idle: heading is
        // kept, the speed parameters go to near zero and the dust stops.
        float inputMagnitude = Mathf.Clamp01(input.magnitude);
        bool isMoving = inputMagnitude > 0.01f;

        if (isMoving) {
            _rotationDirection = input.normalized;
            // At 720 degrees per second and 60 fps (deltaTime about 0.0167), the player turns at
            // most 12 degrees per frame, so a full reversal takes about 15 frames.
            _transform.rotation = Quaternion.RotateTowards(_transform.rotation, Quaternion.LookRotation(_rotationDirection), ROTATION_SPEED * deltaTime);
        }

        // The agent walks to a point a short step ahead, so it keeps to the nav mesh.
        _targetPosition = _transform.position + input * _moveSpeed * MOVE_LOOK_AHEAD_TIME;
        // Example: with _moveSpeed 4 at full stick, the target is 1 unit ahead (4 × 0.25) and
        // speed is 4. At half stick it is 0.5 ahead and speed is 2.
        _agent.speed = _moveSpeed * inputMagnitude;
        _agent.SetDestination(_targetPosition);

        _animator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, inputMagnitude);
        _animator.SetFloat(GlobalDefines.ANIM_INPUT_MAGNITUDE, inputMagnitude);
        // The particle system is only toggled when its state differs, so it is not restarted every
        // frame.
        if (_feetDustPfx.isPlaying != isMoving) {
            ToggleFeetDust(isMoving);
        }
    }

    public override void UpdateTileUnderFoot() {
        Tile tile = null;
        // The ray starts one unit above the feet and is 5 units long, so it finds tiles up to 4
        // units below the feet.
        if (Physics.Raycast(_transform.position + Vector3.up, Vector3.down, out _hit, TILE_RAY_DOWN_DIST)) {
            tile = _hit.collider.GetComponentInParent<Tile>();
        }
        // Only a change is handled. Stepping off all tiles (null) counts as a change, but
        // _lastWalkedTileUnderFoot keeps the old tile.
        if (tile == _tileUnderFoot) {
            return;
        }
        _prevTileUnderFoot = _tileUnderFoot;
        _tileUnderFoot = tile;
        if (tile != null) {
            _lastWalkedTileUnderFoot = tile;
        }
        OnTileUnderFootChanged();
    }

    public override void UpdateTilePurchasing() {
        // A locked tile is bought by standing on it or walking into it.
        Tile tile = _tileUnderFoot;
        // The forward ray is used only when not standing on a locked tile, so a locked tile
        // underfoot takes priority over one ahead.
        if ((tile == null || tile._pIsUnlocked) && Physics.Raycast(_transform.position + Vector3.up, _transform.forward, out _hit, TILE_RAY_FORWARD_DIST)) {
            tile = _hit.collider.GetComponentInParent<Tile>();
        }
        // Unlocked or purchase-disabled tiles are never targets. Clearing to null here stops any
        // current purchase below.
        if (tile != null && (tile._pIsUnlocked || tile._pIsPurchasingDisabled)) {
            tile = null;
        }
        // When the target is the same as last frame, the purchase keeps running. Purchase is
        // called once per new target, never every frame.
        if (tile == _purchasingTile) {
            return;
        }
        if (_purchasingTile != null) {
            _purchasingTile.StopPurchasing();
        }
        _purchasingTile = tile;
        _hasStartedPurchasing = tile != null;
        if (tile != null) {
            tile.Purchase();
        }
    }

    public override bool UpdateCheckForSafeHaven() {
        SafeHaven safeHaven = GameManager._pCurrentSafeHaven;
        // A sqrMagnitude of 0.25 means the stick must be pushed at least halfway (magnitude 0.5)
        // before a jump is considered.
        if (safeHaven == null || GetPlayerInputVector().sqrMagnitude < 0.25f) {
            return false;
        }
        // Only from the raft's edge: no tile ahead on the raft, the haven within a jump.
        if (Physics.Raycast(_transform.position + Vector3.up, _transform.forward, out _hit, TILE_RAY_FORWARD_DIST)) {
            return false;
        }
        // The 8.5-unit ray must first hit a collider of the current haven. Anything else hit first
        // blocks the jump.
        if (!Physics.Raycast(_transform.position + Vector3.up, _transform.forward, out _hit, TILE_RAY_FORWARD_RAFT_TO_HAVEN_DIST) || _hit.collider.GetComponentInParent<SafeHaven>() != safeHaven) {
            return false;
        }
        // The player lands on the haven tile nearest the hit point, not on the hit point itself.
        Vector3 landingPosition = safeHaven.GetNearestTile(_hit.point).transform.position;
        // Aborts the walking behaviour before starting the jump. The caller gets back whether the
        // jump started.
        AbortCurrentBehaviour();
        return TryStartBehaviour(BehaviourBase.EBehaviour.JUMP_TO_SAFE_HAVEN, new object[] { landingPosition });
    }

    /// <summary>
    /// Same edge test in the other direction, returning nothing: there must be no hit within 1.5
    /// units, then the long ray must hit a Tile that does not belong to a SafeHaven.
    /// </summary>
    public override void UpdateCheckForRaft() {
        if (GetPlayerInputVector().sqrMagnitude < 0.25f || GameManager._pRaft == null) {
            return;
        }
        if (Physics.Raycast(_transform.position + Vector3.up, _transform.forward, out _hit, TILE_RAY_FORWARD_DIST)) {
            return;
        }
        if (!Physics.Raycast(_transform.position + Vector3.up, _transform.forward, out _hit, TILE_RAY_FORWARD_RAFT_TO_HAVEN_DIST) || _hit.collider.GetComponentInParent<Tile>() == null || _hit.collider.GetComponentInParent<SafeHaven>() != null) {
            return;
        }
        // The landing position is the hit tile's transform position.
        Vector3 landingPosition = _hit.collider.GetComponentInParent<Tile>().transform.position;
        AbortCurrentBehaviour();
        TryStartBehaviour(BehaviourBase.EBehaviour.JUMP_TO_RAFT, new object[] { landingPosition });
    }

    public void ToggleOpeningCutSceneTextActive(bool isActive) {
        _runText.SetActive(isActive);
        _ahhText.SetActive(isActive);
    }

    public void OnZombieAttackRangeStay(GameObject obj) {
        CharacterBase zombie;
        if (!IsValidZombieAttack(obj, out zombie)) {
            return;
        }
        // Each zombie is added once, in order of first contact. The list order decides which
        // zombie becomes the next enemy.
        if (!_zombiesInAttackRange.Contains(zombie)) {
            _zombiesInAttackRange.Add(zombie);
        }
        // Swings only while walking: not in a wheel, a jump or a cut scene.
        BehaviourBase.EBehaviour behaviour = GetBehaviour();
        if (behaviour != BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT && behaviour != BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN) {
            return;
        }
        AbortCurrentBehaviour();
        // The zombie in this call becomes the target, even if others were in range earlier.
        SetEnemy(zombie);
        TryStartBehaviour(BehaviourBase.EBehaviour.ATTACK);
    }

    public void OnZombieAttackRangeExit(GameObject obj) {
        CharacterBase zombie;
        // Only objects previously accepted by IsValidZombieAttack are in the lookup, so any other
        // exiting object is ignored.
        if (!_objToZombieLookUpDict.TryGetValue(obj.GetInstanceID(), out zombie)) {
            return;
        }
        RemoveZombieInAttackRange(zombie);
    }

    /// <summary> Drops a zombie out of reach; the enemy it was becomes the next one in range, or none. </summary>
    private void RemoveZombieInAttackRange(CharacterBase zombie) {
        _zombiesInAttackRange.Remove(zombie);
        // Example: with range [A, B] and enemy A, removing A makes B the enemy. Removing a
        // non-enemy zombie leaves the enemy unchanged.
        if (_enemy == zombie) {
            SetEnemy(_zombiesInAttackRange.Count > 0 ? _zombiesInAttackRange[0] : null);
        }
    }

    public void EquipBat(bool isEquipped) {
        // The armory upgrades the bat: plain, spiked, then wired.
        int batLevel = GameManager._pSaveData != null ? GameManager._pSaveData._data._armoryBatLevel : 0;
        // Level 0 or below shows the plain bat, level 1 the spiked one, and 2 or more the wired
        // one. Unequipping hides all three, and missing save data counts as level 0.
        _batInHand.SetActive(isEquipped && batLevel <= 0);
        _batInHandSpiked.SetActive(isEquipped && batLevel == 1);
        _batInHandWire.SetActive(isEquipped && batLevel >= 2);
    }

    private void OnAttack() {
        int batLevel = GameManager._pSaveData != null ? GameManager._pSaveData._data._armoryBatLevel : 0;
        // Example with BAT_DAMAGE 50: level 0 deals 50, level 1 deals 100, level 2 deals 150 to
        // every zombie in range.
        int damage = BAT_DAMAGE * (1 + batLevel);
        // Iterates backwards because RemoveZombieInAttackRange can remove the current entry during
        // the loop.
        for (int i = _zombiesInAttackRange.Count - 1; i >= 0; --i) {
            CharacterBase zombie = _zombiesInAttackRange[i];
            // A zombie sent back to its pool leaves no trigger exit, so it is dropped here, as on an exit.
            if (zombie == null || zombie._pIsDead || !zombie.gameObject.activeInHierarchy) {
                RemoveZombieInAttackRange(zombie);
                continue;
            }
            // Each hit spawns an effect one unit above the zombie, passed back to the pool with
            // ZOMBIE_HIT_PFX_TIME (1 second) as its return time.
            ObjectPool.ReturnZombieHitPfxToPool(ObjectPool.AllocateZombieHitPfxFromPool(zombie._pPosition + Vector3.up), ZOMBIE_HIT_PFX_TIME);
            zombie.TakeDamage(damage, this);
        }
        // The punch sound plays once per swing, even if no zombie was hit.
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_PUNCH);
    }

    private void OnTileUnderFootChanged() {
        // A purchase stops here only if its tile is the one just left. A tile being bought via the
        // forward ray keeps going.
        if (_purchasingTile != null && _purchasingTile == _prevTileUnderFoot) {
            _purchasingTile.StopPurchasing();
            _purchasingTile = null;
        }
        if (_onTileChanged != null) {
            _onTileChanged();
        }
    }

    /// <summary>
    /// The cut scene and helicopter states interrupt whatever is running. Resume and move states
    /// start walking only when no behaviour runs, so a jump or wheel in progress continues. Level
    /// loads abort, forget the haven and refill health.
    /// </summary>
    private void OnGameStateChanged(GameManager.EGameState state) {
        switch (state) {
            case GameManager.EGameState.OPENING_CUTSCENE:
                AbortCurrentBehaviour();
                TryStartBehaviour(BehaviourBase.EBehaviour.PLAYER_OPENING_CUT_SCENE);
                break;
            case GameManager.EGameState.RESUME_LEVEL:
            case GameManager.EGameState.RESUME_SAFE_AREA:
            case GameManager.EGameState.MOVE_RAFT:
            case GameManager.EGameState.HOME_SAFE_AREA:
                if (GetBehaviour() == BehaviourBase.EBehaviour.NONE) {
                    StartMoveBehaviour();
                }
                break;
            case GameManager.EGameState.HELICOPTER_RESCUE:
                AbortCurrentBehaviour();
                TryStartBehaviour(BehaviourBase.EBehaviour.BOARD_HELICOPTER);
                break;
            case GameManager.EGameState.LOAD_NEXT_LEVEL:
            case GameManager.EGameState.LOAD_RANDOM_LEVEL:
            case GameManager.EGameState.LOAD_CURRENT_LEVEL:
                AbortCurrentBehaviour();
                _safeHaven = null;
                _currentHealth = _maxHealth;
                break;
        }
    }

    private void OnWorldResetBegin() {
        // Remembers the agent state so the end of the reset re-enables the agent only if it was
        // enabled before.
        _wasAgentEnabledBeforeReset = _agent.enabled;
        ToggleNavAgent(false);
    }

    private void OnWorldResetEnd() {
        if (_wasAgentEnabledBeforeReset) {
            ToggleNavAgent(true);
        }
    }

    /// <summary>
    /// Accepts only objects with an enabled BoxCollider and an IAttack component. On first sight it
    /// caches the object's instance id against its zombie, then returns false for a null or dead
    /// zombie.
    /// </summary>
    private bool IsValidZombieAttack(GameObject obj, out CharacterBase zombie) {
        zombie = default(CharacterBase);
        BoxCollider component = obj.GetComponent<BoxCollider>();
        if (component == null) {
            return false;
        }
        if (component != null && !component.enabled) {
            return false;
        }
        IAttack zombieAttack = obj.GetComponent<IAttack>();
        if (zombieAttack == null) {
            return false;
        }
        if (!this._objToZombieLookUpDict.ContainsKey(obj.GetInstanceID())) {
            this._objToZombieLookUpDict.Add(obj.GetInstanceID(), zombieAttack.Zombie);
        }
        zombie = this._objToZombieLookUpDict[obj.GetInstanceID()];
        return zombie != null && !zombie._pIsDead;
    }

    public override void TakeDamage(int damage, CharacterBase attacker) {
        base.TakeDamage(damage, attacker);
        // LOAD_RANDOM_LEVEL is handled in OnGameStateChanged, which restores _currentHealth to
        // _maxHealth.
        if (_currentHealth <= 0) {
            // How did you die: the level starts again.
            AbortCurrentBehaviour();
            GameManager.SwitchGameState(GameManager.EGameState.LOAD_RANDOM_LEVEL);
            return;
        }
        // A hit while in the wheel throws the player out, and a hit while walking plays the damage
        // reaction. During jumps, attacks or cut scenes, damage applies without interrupting the
        // behaviour.
        if (IsInWheel()) {
            AbortCurrentBehaviour();
            TryStartBehaviour(BehaviourBase.EBehaviour.EJECT_FROM_WHEEL);
        } else if (GetBehaviour() == BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT || GetBehaviour() == BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN) {
            AbortCurrentBehaviour();
            TryStartBehaviour(BehaviourBase.EBehaviour.TAKE_DAMAGE);
        }
    }

    public Player() {
    }

    private const string DEBUG_LOG_PREFIX = "[Player] ";

    /// <summary>
    /// Downward tile ray length, measured from one unit above the feet.
    /// </summary>
    private const float TILE_RAY_DOWN_DIST = 5f;

    /// <summary>
    /// Short forward reach, used both to find a tile to buy and to test that the player stands at
    /// an edge.
    /// </summary>
    private const float TILE_RAY_FORWARD_DIST = 1.5f;

    /// <summary>
    /// Forward reach of the jump between raft and haven.
    /// </summary>
    private const float TILE_RAY_FORWARD_RAFT_TO_HAVEN_DIST = 8.5f;

    private const float ROTATION_SPEED = 720f;

    private const float MOVE_LOOK_AHEAD_TIME = 0.25f;

    private const int BAT_DAMAGE = 50;

    private const float ZOMBIE_HIT_PFX_TIME = 1f;

    [SerializeField]
    private GameObject _runText;

    [SerializeField]
    private GameObject _ahhText;

    [SerializeField]
    private GameObject _batInHand;

    [SerializeField]
    private GameObject _batInHandSpiked;

    [SerializeField]
    private GameObject _batInHandWire;

    private Vector3 _rotationDirection;

    /// <summary>
    /// Single hit record reused by every raycast in this class. It is read straight after each
    /// cast.
    /// </summary>
    private RaycastHit _hit;

    private Vector3 _targetPosition;

    private AnimationEvents _animationEvents;

    private bool _wasAgentEnabledBeforeReset;

    /// <summary>
    /// The one tile being bought. StopPurchasing is called on it before the target changes.
    /// </summary>
    private Tile _purchasingTile;

    private NavMeshAgent _agent;

    private bool _isInitialised;

    private Tile _prevTileUnderFoot;

    private Tile _lastWalkedTileUnderFoot;

    private LineRenderer _hookArcLineRend;

    public GameObject _AimObj;

    public GameObject _LineObj;

    public GameObject _castingArcStart;

    public GameObject _castingArcEnd;

    public GameObject _hookLineStart;

    public GameObject _hookLineEnd;

    public GameObject _resourceCollector;

    public GameObject _handHoldingHook;

    public CableProceduralSimple _proceduralLine;

    public Material castingArcMaterialInstance;

    /// <summary>
    /// Zombies in reach in order of first contact. Index 0 becomes the next enemy.
    /// </summary>
    private List<CharacterBase> _zombiesInAttackRange;

    /// <summary>
    /// Keyed by the attack object's instance id. Entries are added in IsValidZombieAttack and never
    /// removed here.
    /// </summary>
    private Dictionary<int, CharacterBase> _objToZombieLookUpDict;

    private bool _hasStartedPurchasing;
}
