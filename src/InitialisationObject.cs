using UnityEngine;

/// <summary>
/// Base of the game's start-up steps. Each registers with the InitialisationManager when it wakes,
/// which starts it once, in registration order, and polls it each frame until it reports FINISHED.
/// </summary>
public abstract class InitialisationObject : MonoBehaviour
{
    protected virtual void Awake()
    {
        InitialisationManager.Register(this);
    }

    protected virtual void OnDestroy()
    {
        InitialisationManager.Unregister(this);
    }

    /// <summary> Called once, when this step's turn comes. </summary>
    public virtual void startInitialising()
    {
    }

    /// <summary> Polled each frame after the start; the next step starts once this reports FINISHED. </summary>
    public virtual InitialisationState updateInitialisation()
    {
        return InitialisationState.FINISHED;
    }
}
