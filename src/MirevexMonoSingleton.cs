using UnityEngine;

/// <summary>
/// A MonoBehaviour of which the scene holds one: the first to wake becomes _pInstance; a later one
/// is destroyed unless the current instance lets it take over.
/// </summary>
public abstract class MirevexMonoSingleton<T> : MonoBehaviour where T : MirevexMonoSingleton<T>
{
    private static T _instance;

    public static T _pInstance => _instance;

    protected virtual void Awake()
    {
        if (_instance != null && _instance != this)
        {
            if (!_instance.OnResolveSingletonConflict((T)this))
            {
                Debug.LogWarning("[MirevexMonoSingleton] A second " + typeof(T).Name + " was destroyed: " + name);
                Destroy(this);
                return;
            }
        }
        _instance = (T)this;
        OnInitialise();
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary> Called once this object has become the instance. </summary>
    protected virtual void OnInitialise()
    {
    }

    /// <summary> Called on the current instance when another wakes; true hands the role to the new one. </summary>
    protected virtual bool OnResolveSingletonConflict(T newInstance)
    {
        return false;
    }
}
