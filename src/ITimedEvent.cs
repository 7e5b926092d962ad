using System;

/// <summary> Simple manager for timing related gameplay events. 
/// All timed actions should implement this interface. To execute timed actions,
/// the implementing class should register itself and pass a timed action object and an ITimedEvent interface as parameter.
/// </summary>
public interface ITimedEvent
{
    /// <summary> Returns the unique ID for this timed event instance. </summary>
    string _pTimedEventId { get; }

    /// <summary> Starts timed event. </summary>
    ///
    /// <param name="timedEvent"> The ITimedEvent implementing object initiating the timed event. </param>
    /// <param name="duration">  The amount of time until the event is to be fired. </param>
    void StartTimedEvent(ITimedEvent timedEvent, double duration);

    /// <summary> Registers itself to be notified by the TimedEventManager when the timed event with given ID elapses 
    /// and gets fired by the TimedEventManager. 
    /// </summary> 
    ///
    /// <param name="timedEvent"> The ITimedEvent implementing object holding its own timed action unique ID. </param>
    /// <param name="onComplete">  OnComplete Action delegate to be invoked when the timed event elapses. </param>
    void RegisterTimedEvent(ITimedEvent timedEvent, Action onComplete);

    /// <summary> UnRegisters itself upon receiving fired event from the TimedEventManager. </summary> 
    ///
    /// <param name="timedEvent"> The ITimedEvent implementing object holding its own timed action unique ID. </param>
    void UnRegisterTimedEvent(ITimedEvent timedEvent);
}
