/*
 * Runs a helper's claw job. It walks to a spot 2 units in world -z from the work tile, works the
 * net until the claw has a catch, then collects the pickups one per frame. A hit, received through
 * the character's damage event, interrupts for one second and then resumes the state it broke
 * into. Start subscribes to that event, and both Finish and Abort unsubscribe and reset the
 * animator, so every exit must go through CleanUp.
 */
using UnityEngine;

public class BehaviourHelperWorkClaw : BehaviourBase
{
	private enum EState
	{
		WALK_TO_TILE,
		WAIT_TO_GATHER,
		GATHER_RESOURCES,
		IDLE,
		TAKE_DAMAGE
	}

    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkClaw] ";

    private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);

    private Tile _workTile;

    private float _gatherTimer;

    private EState _state;

    private float _takeDamageCooldown;

    private Helper _helper;

    private Claw _claw;

    private ResourcePickup _pickup;

    private EState _stateBeforeAttack;

    private Vector3 _destination;

    private const float TAKE_DAMAGE_TIME = 1f;

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_WORK_CLAW;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        _helper = (Helper)_character;
        _workTile = _character._pWorkTile;
        _claw = _workTile.GetComponentInChildren<Claw>();
        _destination = _workTile.transform.position + WORK_TILE_OFFSET;
        _gatherTimer = 0f;
        _character._OnTakeDamage += OnTakeDamage;
        SwitchState(EState.WALK_TO_TILE);
    }

    public override void OnUpdate(float deltaTime)
    {
        // The cooldown ticks down in every state, so it is also the gap that must pass before
        // another hit can interrupt.
        _takeDamageCooldown -= deltaTime;
        switch (_state)
        {
            case EState.WALK_TO_TILE: UpdateWalkToTile(); break;
            case EState.WAIT_TO_GATHER: UpdateWaitToGather(deltaTime); break;
            case EState.GATHER_RESOURCES: UpdateGatherResources(); break;
            case EState.IDLE: UpdateIdle(); break;
            case EState.TAKE_DAMAGE:
                // After the 1 s pause, the saved state is re-entered through SwitchState, so its
                // animator flags and triggers fire again.
                if (_takeDamageCooldown <= 0f)
                    SwitchState(_stateBeforeAttack);
                break;
        }
    }

    private void SwitchState(EState state)
    {
        _state = state;
        Animator animator = _character._pAnimator;
        animator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, state == EState.WALK_TO_TILE ? 1f : 0f);
        animator.SetBool(GlobalDefines.ANIM_IS_WORKING_NET, state == EState.WAIT_TO_GATHER);
        animator.SetBool(GlobalDefines.ANIM_IS_GATHERING_RESOURCES, state == EState.GATHER_RESOURCES);
        // Entering the wait always fires the start-net trigger, including after each gathered
        // pickup and after a hit.
        if (state == EState.WAIT_TO_GATHER)
            animator.SetTrigger(GlobalDefines.ANIM_START_WORK_NET);
        else if (state == EState.TAKE_DAMAGE)
            animator.SetTrigger(GlobalDefines.ANIM_TAKE_DAMAGE);
    }

    public override void Finish()
    {
        CleanUp();
    }

    public override void Abort()
    {
        CleanUp();
    }

    private void OnTakeDamage()
    {
        // A hit pauses the work for a moment, then it goes on where it was.
        if (_takeDamageCooldown > 0f || _state == EState.TAKE_DAMAGE)
            return;
        _stateBeforeAttack = _state;
        _takeDamageCooldown = TAKE_DAMAGE_TIME;
        SwitchState(EState.TAKE_DAMAGE);
    }

    private void UpdateWalkToTile()
    {
        if ((_character._pPosition - _destination).sqrMagnitude < 1f)
        {
            // The agent speed is set to 0 on arrival. While walking, the path is re-issued every
            // frame.
            _character.SetNavAgentSpeed(0f);
            _character.FaceTowards(_workTile.transform.position, 5f);
            SwitchState(EState.WAIT_TO_GATHER);
            return;
        }
        _character.UpdatePath(_destination, _character._pMoveSpeed);
    }

    private void UpdateWaitToGather(float deltaTime)
    {
        _gatherTimer += deltaTime;
        // Gathering starts only when the claw exists and holds pickups, and either the gather time
        // has elapsed or the claw is full; a full claw skips the wait.
        if ((_gatherTimer >= GlobalDefines.HELPER_GATHER_RESOURCES_TIME || (_claw != null && _claw._pIsFull)) && _claw != null && _claw._pHasPickups)
            SwitchState(EState.GATHER_RESOURCES);
    }

    private void UpdateGatherResources()
    {
        // The helper hands the claw's catch over, one pickup at a time.
        _gatherTimer = 0f;
        if (_claw == null || _claw._pResourcePickupsCollected.Count == 0)
        {
            SwitchState(EState.IDLE);
            return;
        }
        // Pickups are taken from the front of the list, so they are collected in the order the
        // claw caught them.
        _pickup = _claw._pResourcePickupsCollected[0];
        _claw._pResourcePickupsCollected.RemoveAt(0);
        if (_pickup != null)
            _pickup.Collect();
        _character._pAnimator.SetTrigger(GlobalDefines.ANIM_WORK_NET_END);
        // While pickups remain, the state stays GATHER_RESOURCES, so the next one is taken next
        // frame. Once empty, the wait starts again with the timer reset above.
        SwitchState(_claw._pHasPickups ? EState.GATHER_RESOURCES : EState.WAIT_TO_GATHER);
    }

    private void UpdateIdle()
    {
        // IDLE lasts one frame: it always switches on to gathering or waiting.
        if (_claw != null && _claw._pHasPickups)
            SwitchState(EState.GATHER_RESOURCES);
        else
            SwitchState(EState.WAIT_TO_GATHER);
    }

    private void CleanUp()
    {
        _character._OnTakeDamage -= OnTakeDamage;
        _character.ResetAnimatorParams();
    }

    public BehaviourHelperWorkClaw()
    {
    }
}
