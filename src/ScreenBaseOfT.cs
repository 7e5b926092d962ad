using UnityEngine;

/// <summary>
/// Base of the game's screens: one of each, reached through Instance once it has woken.
/// </summary>
public abstract class ScreenBase<T> : SingletonScreenBase where T : ScreenBase<T>
{
    public static T Instance { get; private set; }

    protected ScreenBase _screen
    {
        get { return this; }
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Shows this screen as a popup overlay over the current one.
    /// </summary>
    public void ShowScreen()
    {
        ScreenFacade._pInstance.ShowPopupOverlay(this);
    }

    /// <summary>
    /// Ends the flow that shows this screen.
    /// </summary>
    public void HideScreen()
    {
        EndFlow();
    }

    /// <summary>
    /// Registers a companion screen: a layer is added to this screen's layers.
    /// </summary>
    public void RegisterScreen(ScreenBase other)
    {
        if (other._pIsLayer)
        {
            AddLayer(other);
        }
    }

    public void Log(string message)
    {
        Debug.Log("[" + GetType().Name + "] " + message, this);
    }
}
