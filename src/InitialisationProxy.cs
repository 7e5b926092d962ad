using System;
using System.Collections.Generic;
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
    private Action _extraInit;
    private static readonly HashSet<MonoBehaviour> _proxiedScripts = new HashSet<MonoBehaviour>();

    protected override void Awake()
    {
        _target = _targetScript as ITarget;
        if (_target == null)
        {
            Debug.LogError(LOG_TAG + name + ": the target script does not implement InitialisationProxy.ITarget");
            return;
        }
        _proxiedScripts.Add(_targetScript);
        base.Awake();
    }

    protected override void OnDestroy()
    {
        _proxiedScripts.Remove(_targetScript);
        base.OnDestroy();
    }

    public static bool IsProxied(MonoBehaviour script)
    {
        return script != null && _proxiedScripts.Contains(script);
    }

    /// <summary>
    /// Gives a script a proxy at run time, on a child object, unless one already forwards to it.
    /// </summary>
    public static InitialisationProxy TryCreate(MonoBehaviour script)
    {
        if (script == null || IsProxied(script))
            return null;
        // Built inactive, so that the target is set before the proxy's Awake registers it.
        GameObject proxyObject = new GameObject(script.name + " " + LOG_TAG.Trim());
        proxyObject.SetActive(false);
        proxyObject.transform.SetParent(script.transform, false);
        InitialisationProxy proxy = proxyObject.AddComponent<InitialisationProxy>();
        proxy._targetScript = script;
        proxyObject.SetActive(true);
        return proxy;
    }

    /// <summary>
    /// As TryCreate(script), and extraInit runs when the target's turn comes, just before it starts.
    /// The dependencies are scene objects that the target uses; they wake with the scene.
    /// </summary>
    public static InitialisationProxy TryCreate(MonoBehaviour script, GameObject[] dependencies, Action extraInit)
    {
        InitialisationProxy proxy = TryCreate(script);
        if (proxy != null)
            proxy._extraInit = extraInit;
        return proxy;
    }

    public override void startInitialising()
    {
        _extraInit?.Invoke();
        _target._pInitialisationState = InitialisationState.INITIALISING;
        _target.OnStartInitialising();
    }

    public override InitialisationState updateInitialisation()
    {
        InitialisationState state = _target.OnUpdateInitialising();
        _target._pInitialisationState = state;
        return state;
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
