using UnityEngine;

public class BehaviourHelperOpeningCutScene : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperOpeningCutScene] ";

    public override EBehaviour _pBehaviour => default(EBehaviour);

    /// <summary>
    /// Because of params, a call with no arguments passes an empty array, not null.
    /// </summary>
    public override void Start(params object[] parameters)
    {
    }

    public BehaviourHelperOpeningCutScene()
    {
    }
}
