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
        Assert.Contains(ThePlayer.GetBehaviour(), new[] { BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, BehaviourBase.EBehaviour.USE_HOOK });
        Assert.True(ScreenGame.Instance._pContentVisible);
        Assert.Empty(Debug.Errors);
    }
}
