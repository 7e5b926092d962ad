/*
 * Gives plain code per-frame callbacks by routing them through one hidden MonoBehaviour, whose
 * Update invokes every registered delegate with Time.deltaTime. Each static call first makes sure
 * the handler exists, creating it on demand and keeping it across scene loads.
 */
using UnityEngine;

public static class UpdateManager {

    public class UpdateHandler : MonoBehaviour
	{
        public delegate void OnUpdate(float deltaTime);

        private event OnUpdate _onUpdate;

        void Update()
		{
            _onUpdate?.Invoke(Time.deltaTime);
		}

        public void AddUpdate(OnUpdate update)
		{
            _onUpdate += update;
        }

        public void RemoveUpdate(OnUpdate update)
		{
            // Removing a delegate that was never added leaves the event unchanged.
            _onUpdate -= update;
        }

        public void RemoveAll()
        {
            // Drops every subscriber at once; later AddUpdate calls start from an empty list.
            _onUpdate = null;
        }
    }

    static UpdateHandler _updateHandler;

    const string DEBUG_LOG_PREFIX = "[UpdateManager] ";

    public static void AddUpdate(UpdateHandler.OnUpdate update)
	{
        EnsureHandler();
        _updateHandler.AddUpdate(update);
    }

    public static void RemoveUpdate(UpdateHandler.OnUpdate update)
	{
        EnsureHandler();
        _updateHandler.RemoveUpdate(update);
    }

    public static void RemoveAllUpdates()
	{
        EnsureHandler();
        _updateHandler.RemoveAll();
    }

    static void EnsureHandler()
	{
        // Unity's overloaded bool check is also true for a destroyed handler, so a new one is
        // created after destruction.
        if (!_updateHandler)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + "UpdateManager has not been initialized with a mono instance. Please confer with Cynetra");
            _updateHandler = new GameObject("UpdateHandler").AddComponent<UpdateHandler>();
            // Without this, a scene change would destroy the handler and lose its subscribers.
            Object.DontDestroyOnLoad(_updateHandler.gameObject);
        }
	}
}
