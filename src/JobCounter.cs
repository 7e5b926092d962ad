using System;

/// <summary>
/// Counts jobs in flight and calls a response once none is left active.
/// </summary>
public class JobCounter
{
    private const string LOG_TAG = "[JobCounter] ";

    private readonly string _name;
    private int _activeJobs;
    private Action _onNoJobsActive;

    public JobCounter()
    {
    }

    /// <summary> The response runs each time the last active job completes. </summary>
    public JobCounter(Action onNoJobsActive)
    {
        _onNoJobsActive = onNoJobsActive;
    }

    public JobCounter(string name)
    {
        _name = name;
    }

    public int _pActiveJobs => _activeJobs;

    public void addNewJob()
    {
        _activeJobs++;
    }

    public void markJobAsComplete()
    {
        if (_activeJobs <= 0)
        {
            UnityEngine.Debug.LogError(LOG_TAG + _name + ": a job was completed that was never added");
            return;
        }
        _activeJobs--;
        if (_activeJobs == 0)
            _onNoJobsActive?.Invoke();
    }

    /// <summary> Completes every active job at once. </summary>
    public void DecreaseAllJobs()
    {
        if (_activeJobs == 0)
            return;
        _activeJobs = 0;
        _onNoJobsActive?.Invoke();
    }

    /// <summary> Runs the response now if no job is active, otherwise once the last one completes. </summary>
    public void setResponseIfNoJobsActive(Action response)
    {
        _onNoJobsActive = response;
        if (_activeJobs == 0)
            _onNoJobsActive?.Invoke();
    }
}
