using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class Player : CharacterBase {
    public bool _pIsInitialised {
        get {
            return default(bool);
        }
    }

    public Tile _pTile {
        get {
            return default(Tile);
        }
    }

    public static event Action _OnTileChanged {
        add {
        }
        remove {
        }
    }

    protected override void Awake() {
    }

    private void OnDestroy() {
    }

    private void Update() {
    }

    public override void OnBehaviourStart(BehaviourBase.EBehaviour behaviour) {
    }

    public override void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour) {
    }

    public override void OnAbortBehaviour(BehaviourBase.EBehaviour behaviour) {
    }

    public override void UpdateLocomotion(float deltaTime) {
    }

    public override void UpdateTileUnderFoot() {
    }

    public override void UpdateTilePurchasing() {
    }

    public override bool UpdateCheckForSafeHaven() {
        return default(bool);
    }

    public override void UpdateCheckForRaft() {
    }

    public void ToggleOpeningCutSceneTextActive(bool isActive) {
    }

    public void OnZombieAttackRangeStay(GameObject obj) {
    }

    public void OnZombieAttackRangeExit(GameObject obj) {
    }

    public void EquipBat(bool isEquppied) {
    }

    private void OnAttack() {
    }

    private void OnTileUnderFootChanged() {
    }

    private void OnGameStateChanged(GameManager.EGameState state) {
    }

    private void OnWorldResetBegin() {
    }

    private void OnWorldResetEnd() {
    }

    /// <summary>
    /// Returns true only for an enabled BoxCollider carrying an IAttack whose zombie is alive.
    /// Every early return leaves zombie null.
    /// </summary>
    private bool IsValidZombieAttack(GameObject obj, out CharacterBase zombie) {
        zombie = default(CharacterBase);
        BoxCollider component = obj.GetComponent<BoxCollider>();
        if (component == null) {
            return false;
        }
        // A disabled collider means the hitbox is switched off, so it does not count as an attack.
        if (component != null && !component.enabled) {
            return false;
        }
        IAttack component2 = obj.GetComponent<IAttack>();
        if (component2 == null) {
            return false;
        }
        // The first Zombie seen for an instance ID is cached, null included. Later calls reuse
        // that entry even if IAttack.Zombie has since changed.
        if (!this._objToZombieLookUpDict.ContainsKey(obj.GetInstanceID())) {
            this._objToZombieLookUpDict.Add(obj.GetInstanceID(), component2.Zombie);
        }
        zombie = this._objToZombieLookUpDict[obj.GetInstanceID()];
        // On a dead zombie this returns false but still hands it back through zombie, so callers
        // must check the result, not just whether zombie is null.
        return zombie != null && !zombie._isDead;
    }

    public override void TakeDamage(int damage, CharacterBase attacker) {
    }

    public Player() {
    }

    private const string DEBUG_LOG_PREFIX = "[Player] ";

    private const float TILE_RAY_DOWN_DIST = 5f;

    private const float TILE_RAY_FORWARD_DIST = 1.5f;

    private const float TILE_RAY_FORWARD_RAFT_TO_HAVEN_DIST = 8.5f;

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

    private RaycastHit _hit;

    private Vector3 _targetPosition;

    private AnimationEvents _animationEvents;

    private bool _wasAgentEnabledBeforeReset;

    private Tile _purchasingTile;

    private NavMeshAgent _agent;

    private bool _isInitialised;

    private Tile _prevTileUnderFoot;

    private Tile _lastwalkedTileUnderFoot;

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

    private List<CharacterBase> _zombiesInAttackRange;

    /// <summary>
    /// Maps a hitbox GameObject's instance ID to the zombie that owns it. It is filled lazily by
    /// IsValidZombieAttack.
    /// </summary>
    private Dictionary<int, CharacterBase> _objToZombieLookUpDict;

    private bool _hasStartedPurchasing;
}
