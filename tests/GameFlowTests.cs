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
        // The player has the raft to walk on (and, standing still at an edge, hooks).
        Assert.Contains(ThePlayer.GetBehaviour(), new[] { BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, BehaviourBase.EBehaviour.USE_HOOK });
        Assert.True(ScreenGame.Instance._pContentVisible);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HelpersBroughtAlongToTheOpeningAreCarriedInCryingThenWalkTheRaft()
    {
        PlayerPrefs.SetInt(GlobalDefines.SK_NUM_HELPERS_TAKEN_NEXT_LEVEL, 2);
        Restart();
        Assert.Equal(2, GameManager._pHelpersOnRaft.Count);
        Assert.All(GameManager._pHelpersOnRaft, h => Assert.Equal(BehaviourBase.EBehaviour.HELPER_OPENING_CUT_SCENE, h.GetBehaviour()));
        SkipOpening();
        Assert.All(GameManager._pHelpersOnRaft, h => Assert.Equal(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT, h.GetBehaviour()));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheGameMovesFromStateToStateAndTellsItsListeners()
    {
        WatchStates();
        SkipOpening();
        EngineHost.Step();

        // The next level loads with a raft that moves.
        LoadNextLevel();
        Assert.IsNotType<HomeRaft>(GameManager._pRaft);
        Assert.Equal(GameManager.EGameState.RESUME_LEVEL, GameManager._pGameState);

        // The raft sets off, docks at the haven ahead, and sets off again.
        GameManager.OnRaftMove();
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 60 * 40));
        GameManager.OnRaftMove();
        Assert.Equal(new[] { GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.LOAD_NEXT_LEVEL, GameManager.EGameState.RESUME_LEVEL,
            GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.SAFE_HAVEN, GameManager.EGameState.MOVE_RAFT }, States);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheFirstSurvivorLeftOnAHavenIsShownBeingEatenLaterOnesAreNot()
    {
        RestartOnLevelOne();
        CalmZombies();
        CinemachineVirtualCamera closeUp = GameObject.Find("CM LeftForDead").GetComponent<CinemachineVirtualCamera>();
        Helper survivor = null;
        for (int i = 0; i < 2; ++i)
        {
            // The raft docks at a haven and sets off again without its survivor.
            GameManager.OnRaftMove();
            Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 60 * 40), "dock " + i);
            survivor = GameManager._pCurrentSafeHaven._pHelper;
            GameManager.OnRaftMove();
            EngineHost.Step();
            if (i == 1)
                break;

            // The first time the camera closes in on it as it runs and is eaten; seen, that is remembered.
            Assert.Equal(BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD, survivor.GetBehaviour());
            Assert.Equal((20, survivor.transform), (closeUp.Priority, closeUp.Follow));
            Assert.True(EngineHost.StepUntil(() => survivor._pIsDead, 1800));
            Assert.Equal(0, closeUp.Priority);
            Restart();
            CalmZombies();
            Assert.True(GameManager._pHasSeenLeftForDeadCutscene);
        }
        Assert.Equal(BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD_ON_SAFE_HAVEN, survivor.GetBehaviour());
        Assert.Equal(0, closeUp.Priority);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RepairingTheBeaconCallsTheHelicopterThatRescuesEveryoneToTheNextLevel()
    {
        WatchStates();
        SkipOpening();
        GameManager.AddExtraHelpers(1);
        Assert.True(EngineHost.StepUntil(() => GameManager._pHelpersOnRaft.Count == 1, 10));
        CharacterBase helper = GameManager._pHelpersOnRaft[0];
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 100);
        CurrencyManager.AddCoinUI(Vector3.zero, 100);

        // The player at the beacon pays its wood and coins; a helper coming by lends a hand. The
        // broken beacon's hum loops until then.
        SosBeacon beacon = Object.FindObjectOfType<SosBeacon>();
        AudioSource hum = beacon.GetComponentsInChildren<AudioSource>().Single(a => a.clip && a.clip.name == "BeaconHum");
        Assert.True(hum.isPlaying);
        helper.InitialisePosition(TileOf("R_-1_-1").transform.position);
        ThePlayer.InitialisePosition(beacon.transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins < 100, 300));
        Assert.Equal(100 - 10, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));
        Assert.Equal(GameManager.EGameState.MOVE_RAFT, GameManager._pGameState);
        helper.InitialisePosition(beacon.transform.position);

        // Repaired, the beacon calls the helicopter; everyone boards it and the next level loads.
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.HELICOPTER_RESCUE, 150));
        Assert.True(beacon._pIsFixed);
        Assert.False(hum.isPlaying);
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.RESCUED && helper.GetBehaviour() == BehaviourBase.EBehaviour.RESCUED, 150));
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.LOAD_NEXT_LEVEL, 300));
        StepUntilLoaded();
        Assert.IsNotType<HomeRaft>(GameManager._pRaft);
        Assert.Single(GameManager._pHelpersOnRaft);
        Assert.Equal(new[] { GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.HELICOPTER_RESCUE, GameManager.EGameState.LOAD_NEXT_LEVEL, GameManager.EGameState.RESUME_LEVEL }, States);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ProgressIsSavedAndRestoredAfterARestart()
    {
        WatchStates();
        SkipOpening();
        EngineHost.Step();
        LoadNextLevel();
        int biome = GameManager.GetBiomeIndex(), raft = GameManager._p_CurrentRaftIndex, stage = GameManager.GetStage();

        // A tile bought with wood, coins earned, the beacon partly repaired.
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 7);
        ThePlayer.InitialisePosition(TileOf("L_2_0").transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => TileOf("L_2_0")._pIsUnlocked, 120));
        CurrencyManager.AddCoinUI(Vector3.zero, 25);
        SosBeacon beacon = Object.FindObjectOfType<SosBeacon>();
        ThePlayer.InitialisePosition(beacon.transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD) == 0, 120));
        EngineHost.Step(30);

        Restart();
        WatchStates();
        Assert.False(GameManager._pIsFtue);
        Assert.IsNotType<HomeRaft>(GameManager._pRaft);
        Assert.Equal(GameManager.EGameState.RESUME_LEVEL, GameManager._pGameState);
        Assert.Equal((biome, raft, stage), (GameManager.GetBiomeIndex(), GameManager._p_CurrentRaftIndex, GameManager.GetStage()));
        Assert.True(TileOf("L_2_0")._pIsUnlocked);
        Assert.False(TileOf("L_-2_0")._pIsUnlocked);
        Assert.Equal(25, CurrencyManager._pCoins);

        // The beacon takes up its repair where it was left: the two units of wood already paid.
        beacon = Object.FindObjectOfType<SosBeacon>();
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 100);
        CurrencyManager.AddCoinUI(Vector3.zero, 100);
        ThePlayer.InitialisePosition(beacon.transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins < 125, 300));
        Assert.Equal(100 - 13, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void RescuedSurvivorsLevelUpTheHomeRaftWhoseTownHallPaysItsVisitors()
    {
        WatchStates();
        SkipOpening();
        HomeRaft home = (HomeRaft)GameManager._pRaft;
        Tile levelTile = Object.FindObjectsOfType<Tile>(true).Single(t => t._pId == "H_Level1");
        Assert.False(levelTile.gameObject.activeInHierarchy);

        // Survivors wait at the raft's edge; the player comes by each and saves it.
        for (int i = 0; i < 3; ++i)
        {
            Helper survivor = GameManager._pInstance.SpawnHelperAt(TileOf("R_1_-1").transform.position);
            survivor.Initialise(BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED);
            ThePlayer.InitialisePosition(survivor.transform.position + Vector3.left);
            Assert.True(EngineHost.StepUntil(() => survivor.GetBehaviour() == BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT, 60));
            Assert.Equal(i == 2 ? 1 : 0, home._level);
        }

        // The third makes level 1: the town hall grows, then the tiles of level 1 open for sale.
        Assert.Equal(1, PlayerPrefs.GetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL));
        Assert.True(home._pTownHall.transform.Find("Level1").gameObject.activeSelf);
        Assert.False(home._pTownHall.transform.Find("Level0").gameObject.activeSelf);
        Assert.True(levelTile.gameObject.activeInHierarchy);
        Assert.True(EngineHost.StepUntil(() => levelTile.GetLevelUpTile().GetIsUnlocked(), 150));
        Assert.False(levelTile._pIsPurchasingDisabled);
        Assert.False(Object.FindObjectsOfType<Tile>(true).Single(t => t._pId == "H_Level2").GetLevelUpTile().GetIsUnlocked());

        // A helper visiting the town hall is paid for the visit; the level's reward and the raft's
        // goal (two survivors saved) paid too, once their coins have flown to the HUD.
        int visits = home._helpersVisitedTownHallCount;
        Helper visitor = GameManager._pInstance.SpawnHelperAt(home._pTownHall.transform.position);
        visitor.Initialise(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
        Assert.True(EngineHost.StepUntil(() => visitor._pVisitedTownHall, 10));
        Assert.Equal(visits + 1, home._helpersVisitedTownHallCount);
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins == 10 + 10 + 5 * home._helpersVisitedTownHallCount, 150));
        Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ALevelsRescueFliesHomeWhereTheSurvivorsLevelTheTownHallThenTheGameSailsOnToAFreshLevel()
    {
        WatchStates();
        SkipOpening();
        LoadNextLevel();
        Assert.Equal(1, GameManager.GetStage());

        // On level 1 three survivors join, a tile is bought, and the beacon is repaired.
        GameManager.AddExtraHelpers(3);
        Assert.True(EngineHost.StepUntil(() => GameManager._pHelpersOnRaft.Count == 3, 10));
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 105);
        CurrencyManager.AddCoinUI(Vector3.zero, 100);
        ThePlayer.InitialisePosition(TileOf("L_2_0").transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => TileOf("L_2_0")._pIsUnlocked, 120));
        SosBeacon beacon = Object.FindObjectOfType<SosBeacon>();
        CharacterBase helper = GameManager._pHelpersOnRaft[0];
        helper.InitialisePosition(TileOf("R_-1_-1").transform.position);
        ThePlayer.InitialisePosition(beacon.transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins < 100, 300));
        helper.InitialisePosition(beacon.transform.position);

        // The helicopter takes everyone home; its arrival is shown, then the survivors level the town hall.
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.LOAD_CURRENT_LEVEL, 600));
        StepUntilLoaded();
        HomeRaft home = Assert.IsType<HomeRaft>(GameManager._pRaft);
        Assert.Equal(GameManager.EGameState.HELICOPTER_ARRIVE_HOME_SAFE_AREA, GameManager._pGameState);
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.HOME_SAFE_AREA, 150));
        Assert.Equal(1, home._level);
        Tile levelTile = System.Array.Find(GameManager._pTiles, t => t._pId == "H_Level1");
        Assert.True(EngineHost.StepUntil(() => levelTile.GetLevelUpTile().GetIsUnlocked(), 300));

        // Helpers roaming home visit the town hall for coins.
        int coins = CurrencyManager._pCoins;
        Assert.True(EngineHost.StepUntil(() => home._helpersVisitedTownHallCount > 0, 1200));
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins > coins, 150));

        // Back home later, the arrival is not shown again.
        Restart();
        CalmZombies();
        Assert.Equal(GameManager.EGameState.RESUME_SAFE_AREA, GameManager._pGameState);
        Assert.True(GameManager.IsAtHomeSafeArea());
        Assert.Equal(1, GameManager.GetStage());

        // The player sets off from home: the helicopter leaves for level 2, with a broken beacon and its tiles for sale.
        ThePlayer.InitialisePosition(TileOf("R_0_-1").transform.position + Vector3.up);
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.LOAD_NEXT_LEVEL, 300));
        StepUntilLoaded();
        Assert.IsNotType<HomeRaft>(GameManager._pRaft);
        Assert.Equal((2, 2), (GameManager.GetStage(), GameManager._pSaveData._level));
        Assert.False(TileOf("L_2_0")._pIsUnlocked);
        beacon = Object.FindObjectOfType<SosBeacon>();
        Assert.True(EngineHost.StepUntil(() => beacon._pIsInitialised, 10));
        Assert.False(beacon._pIsFixed);
        Assert.False(PlayerPrefs.HasKey(beacon._pSaveKey + 0));
        Assert.Equal(new[] { GameManager.EGameState.MOVE_RAFT, GameManager.EGameState.LOAD_NEXT_LEVEL, GameManager.EGameState.RESUME_LEVEL,
            GameManager.EGameState.HELICOPTER_RESCUE, GameManager.EGameState.LOAD_CURRENT_LEVEL, GameManager.EGameState.HELICOPTER_ARRIVE_HOME_SAFE_AREA,
            GameManager.EGameState.HOME_SAFE_AREA, GameManager.EGameState.RESUME_SAFE_AREA, GameManager.EGameState.HELICOPTER_LEAVE_HOME_SAFE_AREA,
            GameManager.EGameState.LOAD_NEXT_LEVEL, GameManager.EGameState.RESUME_LEVEL }, States);
        Assert.True(Debug.Errors.Count == 0, string.Join("\n", Debug.Errors));
    }
}
