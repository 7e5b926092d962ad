using UnityEngine;

public class BehaviourHelperWaitingToBeSaved : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWaitingToBeSaved] ";

    /// <summary>
    /// default(EBehaviour) is the enum's zero-valued member.
    /// </summary>
    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    public BehaviourHelperWaitingToBeSaved()
    {
    }
}
