using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the start-up steps one after another: each registered InitialisationObject is started once,
/// in the order it registered, and polled every frame until it reports FINISHED. Scripts that are
/// not InitialisationObjects take part through RegisterTarget, which gives them a proxy.
/// </summary>
public class InitialisationManager : MonoBehaviour
{
    private const string LOG_TAG = "[InitialisationManager] ";

    /// <summary>
    /// The steps not yet finished, in order; the first is the running one. Steps register in their
    /// Awake, which may come before the manager's own, so the list is static.
    /// </summary>
    private static readonly List<InitialisationObject> _steps = new List<InitialisationObject>();
    private static InitialisationManager _instance;

    private InitialisationState _currentState;
    private int _finishedCount;

    public static InitialisationManager _pInstance => _instance;

    /// <summary> True once every registered step has reported FINISHED. </summary>
    public bool _pIsFinished => _steps.Count == 0;

    public static void Register(InitialisationObject step)
    {
        if (!_steps.Contains(step))
            _steps.Add(step);
    }

    public static void Unregister(InitialisationObject step)
    {
        // Removing the running step gives it up; the next one starts afresh.
        if (_instance != null && _steps.Count > 0 && _steps[0] == step)
            _instance._currentState = InitialisationState.WAITING_TO_START;
        _steps.Remove(step);
    }

    /// <summary>
    /// Adds a script that implements InitialisationProxy.ITarget as a step, unless a proxy in the
    /// scene already forwards to it.
    /// </summary>
    public void RegisterTarget(InitialisationProxy.ITarget target)
    {
        MonoBehaviour script = target as MonoBehaviour;
        if (script == null || InitialisationProxy.IsProxied(script))
            return;
        InitialisationProxy.TryCreate(script);
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    private void Update()
    {
        while (_steps.Count > 0)
        {
            InitialisationObject step = _steps[0];
            if (_currentState == InitialisationState.WAITING_TO_START)
            {
                Debug.Log(LOG_TAG + "Starting " + step.name + " (" + (_finishedCount + 1) + "/" + (_finishedCount + _steps.Count) + ")");
                _currentState = InitialisationState.INITIALISING;
                step.startInitialising();
                // The step may have been destroyed while starting.
                if (_steps.Count == 0 || _steps[0] != step)
                    continue;
            }
            _currentState = step.updateInitialisation();
            if (_currentState != InitialisationState.FINISHED)
                return;
            Debug.Log(LOG_TAG + step.name + " FINISHED");
            _steps.RemoveAt(0);
            _finishedCount++;
            _currentState = InitialisationState.WAITING_TO_START;
        }
    }
}
