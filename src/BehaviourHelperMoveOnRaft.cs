/*
 * Makes a helper wander the raft: it walks to a random unlocked tile, pauses for two to four
 * seconds on arrival, then picks another tile. While a move coroutine is running, OnUpdate does
 * nothing but set the animator's move speed. Once the coroutine clears itself, the next arrival
 * check can start a new one.
 */
using UnityEngine;

public class BehaviourHelperMoveOnRaft : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperMoveOnRaft] ";
    private Tile _destinationTile;
    private Coroutine _moveCoroutine;
    private Helper _helper;

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_MOVE_ON_RAFT;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        _helper = (Helper)_character;
        // The helper is cleared from any work tile, so roaming replaces work.
        _helper.OnAssignedWorkTile(null);
        _helper.WalkNormalSpeed();
        if (GameManager._pRaft != null)
            _helper.SetNavAgentAreaMask(GameManager._pRaft.GetNavMeshLayerMask());
        if (GameManager._pRaft != null)
            GameManager._pRaft.AddAgent(_helper._pNavMeshAgent, false);
        PickDestination();
    }

    public override void OnUpdate(float deltaTime)
    {
        // A running coroutine means the helper is idling, so the walk blend is 1 only while no
        // wait is pending.
        _helper._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, _moveCoroutine == null ? 1f : 0f);
        // Arrived, or stopped where it stood (Raft.StopAllPathMovers): it waits, then picks its way again.
        if (_moveCoroutine == null && (_destinationTile == null || (_helper._pPosition - _helper._pNavMeshAgent.destination).sqrMagnitude < 1f))
            _moveCoroutine = StartCoroutine(WaitThenMove());
    }

    public override void Finish()
    {
        StopCoroutine(_moveCoroutine);
        _moveCoroutine = null;
        _helper._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
    }

    public override void Abort()
    {
        Finish();
    }

    /// <summary>
    /// Roams to a random unlocked tile, away from wheels and the beacon.
    /// </summary>
    private void PickDestination()
    {
        // If no tile comes back, no path is set. OnUpdate then sees a null destination and retries
        // after another wait.
        _destinationTile = GameManager.GetRandomUnlockedTile(true, true);
        if (_destinationTile != null)
            _helper.UpdatePath(_destinationTile.transform.position, _helper._pMoveSpeed);
    }

    /// <summary>
    /// Idles a few seconds on arrival, then walks on.
    /// </summary>
    private System.Collections.IEnumerator WaitThenMove()
    {
        // Clearing the handle before picking lets OnUpdate start the next wait once this path
        // ends.
        yield return new WaitForSeconds(Random.Range(2f, 4f));
        _moveCoroutine = null;
        PickDestination();
    }

    public BehaviourHelperMoveOnRaft()
    {
    }
}
