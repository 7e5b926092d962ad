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

    /// <summary>
    /// Readonly, so only a field initialiser or constructor can set it.
    /// </summary>
    private readonly Vector3 WORK_TILE_OFFSET;

    private Tile _workTile;

    private float _gatherTimer;

    /// <summary>
    /// Defaults to WALK_TO_TILE, the enum's first member, until assigned.
    /// </summary>
    private EState _state;

    private float _takeDamageCooldown;

    private Helper _helper;

    private Claw _claw;

    private ResourcePickup _pickup;

    /// <summary>
    /// Typed as EState, so it holds one of the five states above. Like _state, it is WALK_TO_TILE
    /// until assigned.
    /// </summary>
    private EState _stateBeforeAttack;

    private Vector3 _destination;

    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    public override void OnUpdate(float deltaTime)
    {
    }

    private void SwitchState(EState state)
    {
    }

    public override void Finish()
    {
    }

    public override void Abort()
    {
    }

    private void OnTakeDamage()
    {
    }

    private void UpdateWalkToTile()
    {
    }

    private void UpdateWaitToGather(float deltaTime)
    {
    }

    private void UpdateGatherResources()
    {
    }

    private void UpdateIdle()
    {
    }

    private void CleanUp()
    {
    }

    public BehaviourHelperWorkClaw()
    {
    }
}
