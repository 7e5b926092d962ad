using UnityEngine;

public class BehaviourHelperSave : BehaviourBase
{
    /// <summary>
    /// The trailing space keeps the prefix apart from the logged message.
    /// </summary>
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperSave] ";

    public override EBehaviour _pBehaviour => default(EBehaviour);

    public override void Start(params object[] parameters)
    {
    }

    public BehaviourHelperSave()
    {
    }
}
