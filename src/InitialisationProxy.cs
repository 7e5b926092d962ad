using UnityEngine;

public class InitialisationProxy : InitialisationObject
{
    private const string LOG_TAG = "[InitialisationProxy] ";
    /// <summary>
    /// Stored as MonoBehaviour because Unity's inspector cannot serialize an interface-typed field.
    /// </summary>
    [SerializeField]
    private MonoBehaviour _targetScript;
    private ITarget _target;

    protected override void Awake()
    {
    }

    protected override void OnDestroy()
    {
    }

    public static bool IsProxied(MonoBehaviour script)
    {
        return default(bool);
    }

    public override void startInitialising()
    {
    }

    public override InitialisationState updateInitialisation()
    {
        return default(InitialisationState);
    }

    /// <summary>
    /// Contract for forwarded scripts: a call to begin loading and a poll that reports state.
    /// </summary>
    public interface ITarget
    {
        InitialisationState _pInitialisationState { get; set; }
        void OnStartInitialising();
        InitialisationState OnUpdateInitialising();
    }
}
