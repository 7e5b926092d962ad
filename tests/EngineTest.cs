using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, as the engine is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty world, a fresh clock and its own PlayerPrefs file.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "raft-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineHost.Reset();
        // A new process has read no progress record yet; chance plays out the same way in every run.
        SaveData._saveData = null;
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = DataPath;
        Application.platform = RuntimePlatform.Android;
        // No finger is on the joystick yet (its stand-in keeps a press across tests).
        RatKingAssets.MobileInputManager.MobileInputManager.HandleJoystickEnd();
        // The store's stand-in has sold nothing yet.
        typeof(Purchaser).GetProperty("_pInstance").SetValue(null, new Purchaser());
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    /// <summary>Loads a scene whose objects the build action creates.</summary>
    protected static void Load(Action build) { EngineHost.LoadScene("Test", build); }

    /// <summary>A component on a new object, inactive ones included, with its fields set before it wakes.</summary>
    protected static T Make<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        T c = new GameObject(name).AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        return c;
    }
}
