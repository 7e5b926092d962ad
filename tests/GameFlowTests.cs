using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's scene and its flow: a run starts, moves between its states, plays its cut scenes,
/// saves and restores progress, is rescued to the next level, and grows the home raft.
/// </summary>
public class GameFlowTests : GameTest
{
    [Fact]
    public void ARunStartsOnTheHomeRaftWithTheOpeningChaseAndTheHud()
    {
        Assert.True(GameManager._pIsInitialised);
        Assert.IsType<HomeRaft>(GameManager._pRaft);
        Assert.Equal(GameManager.EGameState.OPENING_CUTSCENE, GameManager._pGameState);
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_OPENING_CUT_SCENE, ThePlayer.GetBehaviour());
        Assert.Equal("ScreenGame", ScreenFacade._pInstance._pCurrentScreen._pScreenName);

        // Start tiles are unlocked, the tiles for sale are locked, and the follow camera holds the raft.
        Tile[] tiles = GameManager._pTiles;
        Assert.True(tiles.Single(t => t._pId == "R_0_0")._pIsUnlocked);
        Assert.False(tiles.Single(t => t._pId == "L_2_0")._pIsUnlocked);
        Assert.Equal(GameManager._pRaft.transform, GameManager._pInstance._pCameraParams_Follow._virtualCamera.Follow);

        // Zombies chase the player onto the raft, and go once the cut scene is over.
        Assert.Equal(3, Object.FindObjectsOfType<Zombie>().Count(z => z.GetBehaviour() == BehaviourBase.EBehaviour.ZOMBIE_OPENING_CUTSCENE));
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.MOVE_RAFT, 300));
        EngineHost.Step();
        Assert.DoesNotContain(Object.FindObjectsOfType<Zombie>(), z => z.GetBehaviour() == BehaviourBase.EBehaviour.ZOMBIE_OPENING_CUTSCENE);
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());
        Assert.True(ScreenGame.Instance._pContentVisible);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheGameMovesFromStateToStateAndTellsItsListeners()
    {
        WatchStates();
        SkipOpening();
        EngineHost.Step();

        // The next level loads with a raft that moves.
        GameManager.SwitchGameState(GameManager.EGameState.LOAD_NEXT_LEVEL);
        StepUntilLoaded();
        CalmZombies();
        Assert.IsNotType<HomeRaft>(GameManager._pRaft);
        Assert.Equal(GameManager.EGameState.RESUME_LEVEL, GameManager._pGameState);

        // The player steps into the wheel: the raft sets off, towards the safe haven ahead.
        ThePlayer.InitialisePosition(TileOf("R_0_-1").transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.POWERING_WHEEL, 60));
        Assert.True(GameManager.IsRaftMoving());
        SafeHaven haven = GameManager._pCurrentSafeHaven;
        Assert.NotNull(haven);
        Assert.True(haven.transform.position.z > GameManager._pRaft.transform.position.z);

        // It docks there and stops.
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 900));
        Assert.False(GameManager.IsRaftMoving());
        Assert.Equal(new[] { GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.LOAD_NEXT_LEVEL, GameManager.EGameState.RESUME_LEVEL,
            GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.SAFE_HAVEN }, States);
        Assert.Empty(Debug.Errors);
    }
}
