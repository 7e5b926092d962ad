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

    /// <summary>
    /// Chase speed is 1.6 times the normal speed of 5. For example, 8 units take 1 s when chasing
    /// and 1.6 s when walking.
    /// </summary>
    private const float MOVE_SPEED_CHASE = 8f;

    /// <summary>
    /// Readonly, so only a field initialiser or constructor can set it.
    /// </summary>
    private readonly Vector3 WORK_TILE_OFFSET;

    /// <summary>
    /// Defaults to WALK_TO_ARMORY, the enum's first member, until assigned.
    /// </summary>
    private EState _state;

    private Tile _workTile;

    private bool _hasBatEquipped;

    private CharacterBase _targetZombie;

    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    public override void OnUpdate(float deltaTime)
    {
    }

    private void SwitchState(EState stage)
    {
    }

    private void UpdateWalkToArmory(float deltaTime)
    {
    }

    private void UpdateCheckForZombie()
    {
    }

    private void SetAgentAndAnimatorParams(float animMoveSpeedParam, bool animAttackWithBatParam, bool animIdleWithBatParam, bool applyRootMotion, float agentSpeed)
    {
    }

    public BehaviourHelperWorkArmory()
    {
    }
}
