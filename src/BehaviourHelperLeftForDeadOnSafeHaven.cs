using UnityEngine;

/// <summary>
/// Defaults to WAIT_FOR_SAFE_HAVEN_DESTROY until assigned, because that is the enum's zero value.
/// </summary>
public class BehaviourHelperLeftForDeadOnSafeHaven : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperLeftForDeadOnSafeHaven] ";
    private Emoji _emoji;
    private EState _state;
    private SafeHaven _safeHaven;

    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    private void SwitchState(EState state)
    {
    }

    public override void OnUpdate(float deltaTime)
    {
    }

    private void OnFinishOrAbort()
    {
    }

    public override void Finish()
    {
    }

    public override void Abort()
    {
    }

    public BehaviourHelperLeftForDeadOnSafeHaven()
    {
    }

    /// <summary>
    /// Member order matters: the first member is the value of any unassigned EState field.
    /// </summary>
    private enum EState
    {
        WAIT_FOR_SAFE_HAVEN_DESTROY,
        EATEN
    }
}
