/*
 * Sends a bat-carrying helper to stand 2 units in world -z from its armory work tile, where it
 * idles and defends the raft. It reads the raft's closest zombie while walking or idling, chases
 * it at a faster speed, then swings at it inside a 3-unit range. If the target dies or goes
 * missing, it walks back to its spot. SwitchState sets the animator and agent speed for each
 * state, while OnUpdate handles transitions and re-pathing.
 */
using UnityEngine;

public class BehaviourHelperWorkArmory : BehaviourBase
{
    private enum EState
    {
        WALK_TO_ARMORY,
        IDLE,
        CHASE_ZOMBIE,
        PERFORM_ATTACK
    }

    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkArmory] ";

    private const float ATTACK_RANGE_DIST = 3f;

    private const float MOVE_SPEED_NORMAL = 5f;

    private const float MOVE_SPEED_CHASE = 8f;

    private readonly Vector3 WORK_TILE_OFFSET = new Vector3(0f, 0f, -2f);

    private EState _state;

    private Tile _workTile;

    private bool _hasBatEquipped;

    private CharacterBase _targetZombie;

    private const float ATTACK_INTERVAL = 0.7f;

    private float _attackTimer;

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_WORK_ARMORY;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        _workTile = _character._pWorkTile;
        ((Helper)_character).ToggleBatActive(true);
        _hasBatEquipped = true;
        SwitchState(EState.WALK_TO_ARMORY);
    }

    public override void OnUpdate(float deltaTime)
    {
        switch (_state)
        {
            case EState.WALK_TO_ARMORY:
                UpdateWalkToArmory(deltaTime);
                // The zombie check runs after the arrival check, so a zombie spotted the same
                // frame overrides the switch to IDLE.
                UpdateCheckForZombie();
                break;
            case EState.IDLE:
                UpdateCheckForZombie();
                break;
            case EState.CHASE_ZOMBIE:
                // A dead or null target sends the helper back to its post, which re-issues the
                // path home.
                if (_targetZombie == null || _targetZombie._pIsDead)
                {
                    SwitchState(EState.WALK_TO_ARMORY);
                }
                else if ((_targetZombie._pPosition - _character._pPosition).sqrMagnitude <= ATTACK_RANGE_DIST * ATTACK_RANGE_DIST)
                {
                    SwitchState(EState.PERFORM_ATTACK);
                }
                else
                {
                    // The path is refreshed every frame so the chase follows the moving zombie.
                    _character.UpdatePath(_targetZombie._pPosition, MOVE_SPEED_CHASE);
                }
                break;
            case EState.PERFORM_ATTACK:
                // The hit reaches the zombie through the helper's OnAttack.
                if (_targetZombie == null || _targetZombie._pIsDead)
                {
                    _character.SetEnemy(null);
                    SwitchState(EState.WALK_TO_ARMORY);
                }
                else if ((_targetZombie._pPosition - _character._pPosition).sqrMagnitude > ATTACK_RANGE_DIST * ATTACK_RANGE_DIST)
                {
                    SwitchState(EState.CHASE_ZOMBIE);
                }
                else
                {
                    _character.FaceTowards(_targetZombie._pPosition, 10f);
                    _attackTimer -= deltaTime;
                    // The timer starts at 0.7 s on entering the attack, so the first swing lands
                    // 0.7 s in and then every 0.7 s while the target stays in range.
                    if (_attackTimer <= 0f)
                    {
                        _attackTimer = ATTACK_INTERVAL;
                        AnimationEvents animationEvents = _character.GetComponentInChildren<AnimationEvents>();
                        if (animationEvents != null)
                            animationEvents.OnAttack();
                    }
                }
                break;
        }
    }

    private void SwitchState(EState stage)
    {
        _state = stage;
        switch (stage)
        {
            case EState.WALK_TO_ARMORY:
                // Walking uses the normal 5 speed with bat animations off.
                SetAgentAndAnimatorParams(1f, false, false, false, MOVE_SPEED_NORMAL);
                _character.UpdatePath(_workTile.transform.position + WORK_TILE_OFFSET, MOVE_SPEED_NORMAL);
                break;
            case EState.IDLE:
                // The idle-with-bat pose depends on the flag, which Start sets true.
                SetAgentAndAnimatorParams(0f, false, _hasBatEquipped, false, 0f);
                break;
            case EState.CHASE_ZOMBIE:
                // No path is set here; the CHASE_ZOMBIE case in OnUpdate supplies it from the next
                // frame on.
                SetAgentAndAnimatorParams(1f, false, false, false, MOVE_SPEED_CHASE);
                break;
            case EState.PERFORM_ATTACK:
                _attackTimer = ATTACK_INTERVAL;
                _character.SetEnemy(_targetZombie);
                // The agent speed is 0 and root motion is on, so the attack animation, not the nav
                // agent, drives the helper while it swings.
                SetAgentAndAnimatorParams(0f, true, false, true, 0f);
                break;
        }
    }

    private void UpdateWalkToArmory(float deltaTime)
    {
        // Arrival is within 1 unit of the offset point (squared distance below 1).
        if ((_character._pPosition - (_workTile.transform.position + WORK_TILE_OFFSET)).sqrMagnitude < 1f)
            SwitchState(EState.IDLE);
    }

    private void UpdateCheckForZombie()
    {
        CharacterBase zombie;
        // The target is taken only if the raft exists and reports a live zombie; otherwise the
        // state is left unchanged.
        if (GameManager._pRaft != null && GameManager._pRaft.TryGetClosestZombie(_character._pPosition, out zombie) && zombie != null && !zombie._pIsDead)
        {
            _targetZombie = zombie;
            SwitchState(EState.CHASE_ZOMBIE);
        }
    }

    private void SetAgentAndAnimatorParams(float animMoveSpeedParam, bool animAttackWithBatParam, bool animIdleWithBatParam, bool applyRootMotion, float agentSpeed)
    {
        _character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, animMoveSpeedParam);
        _character._pAnimator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT, animAttackWithBatParam);
        _character._pAnimator.SetBool(GlobalDefines.ANIM_IS_IDLE_WITH_BAT, animIdleWithBatParam);
        _character._pAnimator.applyRootMotion = applyRootMotion;
        _character.SetNavAgentSpeed(agentSpeed);
    }

    public BehaviourHelperWorkArmory()
    {
    }
}
