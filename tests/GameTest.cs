using System.Linq;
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
        FirstScene.Load();
        Xunit.Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 300));
        // Interstitials fall due by the wall clock, which the frames outrun; no test here is about them.
        ProjectAdFacade.BlockInterstitials(typeof(GameTest));
    }

    /// <summary> Quits (which saves), then starts again on the same persistent data. </summary>
    protected static void Restart()
    {
        EngineHost.Quit();
        EngineHost.Reset();
        Start();
    }

    /// <summary> Quits and starts again on level 1 at its first haven, on a raft that sails (the home raft stays put). </summary>
    protected static void RestartOnLevelOne()
    {
        EngineHost.Quit();
        SaveData save = SaveData.Load();
        save._level = 1;
        save._safeHavenIndex = 1;
        save.Save();
        PlayerPrefs.Save();
        EngineHost.Reset();
        Start();
    }

    protected static Player ThePlayer => (Player)GameManager._pPlayer;

    /// <summary> The game's states in the order they were entered since the test began. </summary>
    protected readonly System.Collections.Generic.List<GameManager.EGameState> States = new System.Collections.Generic.List<GameManager.EGameState>();

    public override void Dispose()
    {
        GameManager._OnGameStateChanged -= States.Add;
        Raft._pIsZombieBoardingBlocked = false;
        Raft._pIsMovementBlocked = false;
        base.Dispose();
    }

    /// <summary> Records the states entered from now on, and keeps zombies away so nothing else happens. </summary>
    protected void WatchStates()
    {
        GameManager._OnGameStateChanged += States.Add;
        CalmZombies();
    }

    /// <summary> No zombie rises or boards (after a scene load too: the manager's rate is scene data). </summary>
    protected static void CalmZombies()
    {
        Raft._pIsZombieBoardingBlocked = true;
        EngineHost.SetField(ZombieManager._pInstance, "_maxZombies", 0);
    }

    /// <summary> Lets the opening cut scene play out, to the raft moving state. </summary>
    protected static void SkipOpening()
    {
        Xunit.Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.MOVE_RAFT, 300));
    }

    /// <summary> Steps until the reloaded scene's start-up has finished. </summary>
    protected static void StepUntilLoaded()
    {
        EngineHost.Step();
        Xunit.Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance != null && InitialisationManager._pInstance._pIsFinished && GameManager._pIsInitialised, 300));
    }

    /// <summary> Loads the next level and keeps its zombies calm. </summary>
    protected static void LoadNextLevel()
    {
        GameManager.SwitchGameState(GameManager.EGameState.LOAD_NEXT_LEVEL);
        StepUntilLoaded();
        CalmZombies();
    }

    /// <summary> The player walks with the joystick into the raft's wheel and runs in it. </summary>
    protected static RaftWheel EnterTheWheel(Raft raft)
    {
        RaftWheel wheel = raft.GetComponentInChildren<RaftWheel>();
        Vector3 toWheel = (wheel.transform.position - ThePlayer.transform.position).normalized * 100f;
        Drag(new Vector2(300f, 300f), new Vector2(300f + toWheel.x, 300f + toWheel.z), 0);
        Xunit.Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.PLAYER_ENTER_WHEEL, 300));
        Input.SetTouches();
        Xunit.Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.POWERING_WHEEL, 120));
        return wheel;
    }

    /// <summary> A finger goes down at from, drags to to, and stays there for the frames given. </summary>
    protected static void Drag(Vector2 from, Vector2 to, int frames)
    {
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
        EngineHost.Step(frames);
    }

    /// <summary> Watches the fake rewarded video to its end: its panel, then its reward panel. </summary>
    protected static void WatchAd()
    {
        Click("Show Reward Video Ad (OK)");
        Click("Rewarded! (OK)");
        Xunit.Assert.True(EngineHost.StepUntil(() => !Object.FindObjectOfType<PrinoLix.Ads.AdFacade>()._pIsShowingFullScreenAd, 60));
    }

    /// <summary> The button pressed with no internet: the ad fails. </summary>
    protected static void FailAd(System.Action onButton)
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        onButton();
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
    }

    /// <summary> Steps until the fake ad's panel shows, then clicks its OK button. </summary>
    private static void Click(string panel)
    {
        Xunit.Assert.True(EngineHost.StepUntil(() => GUI.Drawn.Any(c => c.text == panel), 150));
        Vector2 at = GUI.Drawn.Last(c => c.text == "OK").rect.center;
        Input.mousePosition = new Vector3(at.x, Screen.height - at.y, 0f);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
    }

    /// <summary> The raft's tile of the id. </summary>
    protected static Tile TileOf(string id) => System.Array.Find(GameManager._pTiles, t => t && t._pId == id);
}
