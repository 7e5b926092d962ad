/*
 * Keeps a helper that was left on the safe haven showing a sad emoji until that haven is gone,
 * then switches it to a scared, crying state and sends one zombie at it. Start records the haven
 * and enters the waiting state. OnUpdate polls the haven each frame, and Finish or Abort clear the
 * emoji.
 */
using UnityEngine;

public class BehaviourHelperLeftForDeadOnSafeHaven : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperLeftForDeadOnSafeHaven] ";
    private Emoji _emoji;
    private EState _state;
    private SafeHaven _safeHaven;
    private const float ZOMBIE_SPAWN_DISTANCE = 8f;

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_LEFT_FOR_DEAD_ON_SAFE_HAVEN;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        // The haven is captured once here, so if the game manager's current haven changes later,
        // this behaviour keeps watching the old one.
        _safeHaven = GameManager._pCurrentSafeHaven;
        _emoji = _character.GetComponentInChildren<Emoji>();
        if (_emoji != null)
            _emoji.ShowEmoji(Emoji.EEmoji.SAD);
        SwitchState(EState.WAIT_FOR_SAFE_HAVEN_DESTROY);
    }

    private void SwitchState(EState state)
    {
        _state = state;
        // Only EATEN has entry actions; switching to the waiting state just records it.
        if (state != EState.EATEN)
            return;
        // A zombie rushes the haven for the helper left on it.
        if (_emoji != null)
            _emoji.ShowEmoji(Emoji.EEmoji.SCARED);
        _character._pAnimator.SetBool(GlobalDefines.ANIM_IS_CRYING, true);
        // The spawn point is 8 units behind the helper along its facing, e.g. a helper at the
        // origin facing +z gets its zombie at (0, 0, -8).
        GameObject zombie = ObjectPool.AllocateZombieFromPool(_character._pPosition - _character._pTransform.forward * ZOMBIE_SPAWN_DISTANCE);
        if (zombie != null && zombie.GetComponent<Zombie>() != null)
            zombie.GetComponent<Zombie>().Initialise(EBehaviour.ZOMBIE_RUSH_HAVEN, true, _character);
    }

    public override void OnUpdate(float deltaTime)
    {
        // A null haven counts as gone. Because the check runs only while waiting, EATEN is entered
        // once, and only one zombie is spawned.
        if (_state == EState.WAIT_FOR_SAFE_HAVEN_DESTROY && (_safeHaven == null || _safeHaven._pState == SafeHaven.EState.DESTROYED || _safeHaven._pState == SafeHaven.EState.ABANDON))
            SwitchState(EState.EATEN);
    }

    private void OnFinishOrAbort()
    {
        if (_emoji != null)
            _emoji.RemoveEmoji();
    }

    public override void Finish()
    {
        OnFinishOrAbort();
    }

    public override void Abort()
    {
        OnFinishOrAbort();
    }

    public BehaviourHelperLeftForDeadOnSafeHaven()
    {
    }

    private enum EState
    {
        WAIT_FOR_SAFE_HAVEN_DESTROY,
        EATEN
    }
}
