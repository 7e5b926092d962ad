using System.Linq;
using UnityEngine;
using Xunit;

/// <summary> The safe havens (crossing over, pickups, the survivor) and the jet engine and terrain. </summary>
public class HavenAndEngineTests : GameTest
{
    /// <summary> Starts again past the opening level, on a raft that sails. </summary>
    private static void StartOnARaft()
    {
        SkipOpening();
        RestartOnLevelOne();
        CalmZombies();
        EngineHost.Step();
    }

    /// <summary> Holds the joystick pushed toward the point until the condition holds. </summary>
    private static bool WalkToward(System.Func<Vector3> to, System.Func<bool> until, int frames)
    {
        Input.SetTouches(new Touch { position = new Vector2(300f, 300f), phase = TouchPhase.Began });
        EngineHost.Step();
        bool done = EngineHost.StepUntil(() =>
        {
            Vector3 d = (to() - ThePlayer.transform.position).normalized * 100f;
            Input.SetTouches(new Touch { position = new Vector2(300f + d.x, 300f + d.z), phase = TouchPhase.Moved });
            return until();
        }, frames);
        Input.SetTouches();
        EngineHost.Step();
        return done;
    }

    [Fact]
    public void AtADockedHavenThePlayerCrossesOverGathersItsResourcesSavesTheSurvivorAndJumpsBack()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        SafeHaven haven = GameManager._pCurrentSafeHaven;
        Helper survivor = haven._pHelper;
        int helpers = GameManager._pHelpersOnRaft.Count;
        GameManager.OnRaftMove();
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 60 * 40));
        EngineHost.Step();
        Assert.NotEmpty(haven._pPickups);
        int pickups = haven._pPickups.Count;
        int wood = ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD);

        // Across to the haven.
        Assert.True(WalkToward(() => haven.transform.position, () => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.JUMP_TO_SAFE_HAVEN, 60 * 10));
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN, 60 * 2));
        Assert.Same(haven.transform, ThePlayer.transform.parent);

        // The survivor, met where the player lands, jumps across to the raft; then the pickups (those not
        // under foot already), one by one.
        Assert.True(EngineHost.StepUntil(() => survivor.GetBehaviour() == BehaviourBase.EBehaviour.HELPER_SAVE, 60));
        Assert.True(EngineHost.StepUntil(() => survivor.GetBehaviour() != BehaviourBase.EBehaviour.HELPER_SAVE, 60 * 2));
        Assert.Same(raft.transform, survivor.transform.parent);
        Assert.Equal(helpers + 1, GameManager._pHelpersOnRaft.Count);
        Assert.Null(haven._pHelper);
        while (haven._pPickups.Count > 0)
        {
            ResourcePickup pickup = haven._pPickups[0];
            Assert.True(WalkToward(() => pickup.transform.position, () => !haven._pPickups.Contains(pickup), 60 * 10));
        }
        EngineHost.StepSeconds(2f);
        Assert.Equal(wood + pickups, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));

        // Back onto the raft.
        Assert.True(WalkToward(() => raft.transform.position, () => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.JUMP_TO_RAFT, 60 * 10));
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, 60 * 2));
        Assert.Same(raft.transform, ThePlayer.transform.parent);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AJetEngineSpeedsTheRaftTerrainStreamsPastAndTheWorldReCentres()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        Tile tile = TileOf("L_2_0");
        tile.GetComponent<TileSpawner>().SpawnTile(TileSpawner.SpawnType.Movement, TileSpawner.TileType.JetEngine, tile, true);
        EngineHost.Step();
        JetEngine_Controller exhaust = raft.GetComponentInChildren<JetEngine_Controller>();
        Assert.NotNull(exhaust);

        // Docked, then setting off: the raft goes at its base speed and half again.
        GameManager.OnRaftMove();
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 60 * 40));
        GameManager.OnRaftMove();
        EngineHost.StepSeconds(2f);
        Assert.Equal(3f, raft._pCurrentSpeed, 3);
        Assert.True(exhaust.GetComponent<Animator>().GetBool("isMoving"));

        // Terrain lies ahead of the raft; what it has left far behind goes back to its pool.
        TerrainSection[] Sections() => Object.FindObjectsOfType<TerrainSection>();
        TerrainSection first = Sections().OrderBy(t => t.transform.position.z).First();
        Assert.Contains(Sections(), t => t.transform.position.z > raft.transform.position.z + 200f);
        Assert.True(EngineHost.StepUntil(() => !first.gameObject.activeSelf, 60 * 80));

        // Past the reset distance, the world moves back by the raft's way: raft, player, terrain, haven and the zombies out of their pool alike.
        SafeHaven haven = GameManager._pCurrentSafeHaven;
        Zombie[] zombies = Object.FindObjectsOfType<Zombie>();
        Assert.NotEmpty(zombies);
        float[] Ahead() => new[] { ThePlayer.transform.position.z, haven.transform.position.z, Sections().Max(t => t.transform.position.z) }.Concat(zombies.Select(z => z.transform.position.z)).Select(z => z - raft.transform.position.z).ToArray();
        float[] ahead = Ahead();
        EngineHost.SetField(WorldResetManager._pInstance, "_resetDistance", raft.transform.position.z);
        EngineHost.Step();
        Assert.True(raft.transform.position.z < 1f);
        Assert.True(ahead.Zip(Ahead(), (was, now) => Mathf.Abs(was - now) < 0.5f).All(same => same));
        Assert.Empty(Debug.Errors);
    }

    /// <summary> Walks into the locked tile, paying with the wood held, and taps the building of the name offered. </summary>
    private static Tile Build(string id, string building)
    {
        Tile tile = TileOf(id);
        Assert.True(WalkToward(() => tile.transform.position, () => tile._pIsUnlocked, 60 * 10));
        TileSpawnerOption[] options = ScreenOverlayTileSpawner.Instance.GetComponentsInChildren<TileSpawnerOption>();
        options.Single(o => o._spawnerIconImg.sprite.name == building)._spawnerButton.onClick.Invoke();
        EngineHost.Step();
        return TileOf(id);
    }

    [Fact]
    public void AJetEngineAndAClawBuiltByTapsStayAfterARestartAndTheClawGathersAsTheRaftSpeedsOn()
    {
        StartOnARaft();
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 10);
        // Chance picks the building of each kind that a tile offers; these seeds offer the ones wanted.
        Random.InitState(3);
        Assert.True(Build("L_2_0", "JetEngine")._pIsUnlocked);
        Random.InitState(3);
        Assert.True(Build("L_-2_0", "Claw")._pIsUnlocked);

        // After a restart both stand where they were built.
        Restart();
        CalmZombies();
        EngineHost.Step();
        Assert.Equal(TileSpawner.TileType.JetEngine, TileOf("L_2_0")._pTileType);
        Tile clawTile = TileOf("L_-2_0");
        Assert.Equal(TileSpawner.TileType.Claw, clawTile._pTileType);
        Claw claw = clawTile.GetComponentInChildren<Claw>();

        // The player on the claw's tile taps to set a helper to it, then runs in the wheel: the raft
        // goes at half again its speed, and the claw gathers.
        GameManager.AddExtraHelpers(1);
        EngineHost.Step(3);
        ThePlayer.transform.position = clawTile.transform.position;
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayAssignHelper.Instance._pIsShowing, 30));
        ScreenOverlayAssignHelper.Instance.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "BtnAssign").onClick.Invoke();
        Assert.True(EngineHost.StepUntil(() => ((Helper)GameManager._pHelpersOnRaft[0])._pWorkTile == clawTile, 30));
        Tile wheel = TileOf("R_0_-1");
        Assert.True(WalkToward(() => wheel.transform.position, () => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.POWERING_WHEEL, 60 * 10));
        EngineHost.StepSeconds(3f);
        Assert.Equal(7.5f, GameManager._pRaft._pCurrentSpeed, 3);
        Assert.True(EngineHost.StepUntil(() => claw._pResourcePickupsCollected.Count > 0, 60 * 10));
        Assert.Empty(Debug.Errors);
    }
}
