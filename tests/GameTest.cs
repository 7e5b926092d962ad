using UnityEngine;

/// <summary>
/// Base of the game's tests: loads the first scene (start-up, then the game: GameManager, raft, player,
/// HUD) and steps until the start-up has finished. Restart quits and starts the program afresh on
/// the same saved data.
/// </summary>
public abstract class GameTest : EngineTest
{
    protected GameTest()
    {
        Start();
    }

    /// <summary> A fresh start of the program: the scene loads and its start-up runs to the end. </summary>
    protected static void Start()
    {
        // A new process starts with no save record read yet.
        SaveData._saveData = null;
        // Nor the ads' settings and placements.
        foreach (string field in new[] { "_sSettings", "_sRuntimePlacementDataList", "_sRuntimePlacementDataLookup", "_sMainSystems", "_sActiveSystems" })
            typeof(PrinoLix.Ads.AdFacade).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        FirstScene.Load();
        Xunit.Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 300));
    }

    /// <summary> Quits (which saves), then starts again on the same persistent data. </summary>
    protected static void Restart()
    {
        EngineHost.Quit();
        EngineHost.Reset();
        Start();
    }

    protected static Player ThePlayer => (Player)GameManager._pPlayer;
}
