using UnityEngine;

public class BehaviourHelperMoveOnRaft : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperMoveOnRaft] ";
    private Tile _destinationTile;
    /// <summary>
    /// Keeping the Coroutine handle lets StopCoroutine halt this one move rather than every
    /// coroutine.
    /// </summary>
    private Coroutine _moveCoroutine;
    private Helper _helper;

    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    public override void OnUpdate(float deltaTime)
    {
    }

    public override void Finish()
    {
    }

    public BehaviourHelperMoveOnRaft()
    {
    }
}
