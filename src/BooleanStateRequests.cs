using System;
using System.Collections.Generic;

/// <summary>
/// An on/off state decided by requests: each requester holds one request with a priority. The
/// state is the one asked by the highest priority; at equal priority "on" wins; with no request
/// standing for "on" the state is off.
/// </summary>
public class BooleanStateRequests
{
    private struct Request
    {
        public bool State;
        public int Priority;
    }

    /// <summary> A requester key for callers that have no object of their own to request with. </summary>
    public sealed class Context
    {
    }

    private readonly Dictionary<object, Request> _requests = new Dictionary<object, Request>();
    private readonly Action<bool> _onStateChanged;
    private bool _currentState;

    public BooleanStateRequests()
    {
    }

    public BooleanStateRequests(Action<bool> onStateChanged)
    {
        _onStateChanged = onStateChanged;
    }

    public bool _pCurrentState => _currentState;

    public static bool GetCurrentState(BooleanStateRequests requests)
    {
        return requests != null && requests._currentState;
    }

    public void RequestBooleanState(object requester, bool state, int priority = 0)
    {
        _requests[requester] = new Request { State = state, Priority = priority };
        Refresh();
    }

    private void Refresh()
    {
        bool newState = false;
        int bestPriority = int.MinValue;
        foreach (Request request in _requests.Values)
        {
            if (request.Priority > bestPriority || (request.Priority == bestPriority && request.State))
            {
                bestPriority = request.Priority;
                newState = request.State;
            }
        }
        if (newState == _currentState)
            return;
        _currentState = newState;
        _onStateChanged?.Invoke(_currentState);
    }
}
