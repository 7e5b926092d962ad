/*
 * Plays the game's own scene through its screens and input to check the HUD, tiles and rewarded
 * offers. Most tests first call Play to reach the raft. They then move the player by setting its
 * position or by Steer, which feeds pointer events to the player control layer, and press buttons
 * with Tap, which fails on a hidden button. Overlays are awaited with StepUntil and a frame limit,
 * and ads are watched to the end with WatchAd or made to fail with FailAd. Amounts are checked
 * only after their fly-in icons land, and each test ends by requiring that nothing logged an
 * error.
 */
using System.Linq;
using RatKingAssets.MobileInputManager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The HUD, tiles and rewards: counters, slots and arrows, icons that fly to the HUD, the joystick,
/// buying tiles and buildings, the workbench, chests and the rewarded offers, the armory, helpers'
/// posts, the shop and the hook's stop button, all by the scene's buttons.
/// </summary>
public class HudAndTilesTests : GameTest
{
    /// <summary> Steps past the opening chase to the run on the raft. </summary>
    private static void Play()
    {
        // Up to 300 frames for the opening chase, then one more so the raft state has run a frame.
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.MOVE_RAFT, 300));
        EngineHost.Step();
    }

    /// <summary>
    /// The name may be a path under the screen, such as LockCanvas/_amountText.
    /// </summary>
    private static string Text(Component screen, string name) { return screen.transform.Find(name).GetComponent<TMP_Text>().text; }

    /// <summary> Presses on the player control layer and drags by the offset (none: lets go). </summary>
    private static void Steer(Vector2? drag)
    {
        // Press and position start at the same point, so the drag offset alone sets the direction:
        // +x steers right and +y forward.
        var pointer = new PointerEventData(null) { position = new Vector2(540f, 600f), pressPosition = new Vector2(540f, 600f) };
        if (drag == null)
        {
            // Lifting needs no drag, and the player stops.
            ScreenLayerPlayerControl.Instance.OnPointerUp(pointer);
            return;
        }
        ScreenLayerPlayerControl.Instance.OnPointerDown(pointer);
        pointer.position += drag.Value;
        Input.mousePosition = pointer.position;
        ScreenLayerPlayerControl.Instance.OnPointerDrag(pointer);
    }

    [Fact]
    public void TheHudCountsAndPulsesCoinsAndResourcesWhenTheirIconsLand()
    {
        Play();
        ScreenGame hud = ScreenGame.Instance;
        Assert.Equal("x0", Text(hud, "_coinAmount"));
        Assert.Equal("x" + GameManager._pHelpersOnRaft.Count, Text(hud, "_helpersAmount"));

        // A chest's wood and a coin fly from the raft; each is counted when its icon lands.
        ResourceManager.AddResource(GameManager._pRaft.transform.position, GlobalDefines.EResourceType.WOOD, 3);
        CurrencyManager.AddCoin(GameManager._pRaft.transform.position, 2);
        EngineHost.Step();
        Assert.Equal(0, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));
        Assert.Equal(0, CurrencyManager._pCoins);
        // The coin's mover is found by its icon's sprite.
        UIFromToMover coin = ScreenLayerEffects.Instance.GetComponentsInChildren<UIFromToMover>().Single(m => m.transform.Find("_image").GetComponent<UnityEngine.UI.Image>().sprite.name == "Coin");
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins == 2, 120));
        // It lands on the HUD's coin position.
        Assert.Equal(hud._pCoinPosition, coin.transform.position);
        Assert.Equal("x2", Text(hud, "_coinAmount"));
        Transform coins = hud.transform.Find("_coinsRect");
        EngineHost.Step();
        // Landing pulses the coin counter up in scale, and it is back to 1 half a second later.
        Assert.True(coins.localScale.x > 1f);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(Vector3.one, coins.localScale);
        Assert.True(EngineHost.StepUntil(() => ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD) == 3, 120));
        // The wood slot exists once wood is held.
        Assert.True(hud.HasResourceSlot(GlobalDefines.EResourceType.WOOD));
        Assert.Equal("3", hud.GetComponentsInChildren<ResourceSlot>().Single().transform.Find("_amountText").GetComponent<TMP_Text>().text);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HudArrowsPointAtOffScreenZombies()
    {
        Play();
        ScreenGame hud = ScreenGame.Instance;
        // BoardZombie adds a zombie, which is the last in the list.
        ZombieManager._pInstance.BoardZombie();
        Zombie zombie = ZombieManager._pInstance._pZombies.Last();
        Transform view = Camera.main.transform;
        // 30 ahead of the camera and 300 to its left: well off screen on the left.
        zombie.transform.position = view.position + view.forward * 30f - view.right * 300f;
        EngineHost.Step();
        // Indicators are numbered helpers first, then zombies, so the last zombie's arrow is the
        // count of both, less one.
        int i = GameManager._pHelpersOnRaft.Count + ZombieManager._pInstance._pZombies.Count - 1;
        RectTransform arrow = hud.transform.Find("Indicator" + i).GetComponent<RectTransform>();
        Assert.True(arrow.gameObject.activeSelf && arrow.GetComponent<UnityEngine.UI.Image>().enabled);
        // Held at the left edge, x = 0, and turned so that its up points left.
        Assert.Equal(0f, arrow.localPosition.x);
        Assert.True(Vector3.Angle(arrow.localRotation * Vector3.up, Vector3.left) < 1f);

        // In view: no arrow shows.
        zombie.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 20f;
        EngineHost.Step();
        Assert.False(arrow.GetComponent<UnityEngine.UI.Image>().enabled);

        // A centred point (-1..1 each way) at the edge clamp: the middle is the screen's middle; one far
        // off to the left is held at the left edge, its angle pointing left.
        Assert.Equal(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), ScreenGame.ScreenPointEdgeClamp(Vector2.zero, 0f, out _, out bool onScreen));
        Assert.True(onScreen);
        Vector3 held = ScreenGame.ScreenPointEdgeClamp(new Vector2(-3f, 0f), 0f, out float angle, out onScreen);
        Assert.Equal((0f, Screen.height / 2f, 180f, false), (held.x, held.y, angle, onScreen));
    }

    [Fact]
    public void DraggingSteersThePlayerAndTheJoystickFadesInForPlay()
    {
        // The joystick's alpha is 0 before play and 1 a second after play starts.
        CanvasGroup joystick = JoystickFader._pInstance.transform.Find("_canvasGroup").GetComponent<CanvasGroup>();
        EngineHost.Step();
        Assert.Equal(0f, joystick.alpha);
        Play();
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, joystick.alpha);
        Assert.True(joystick.interactable);
        Assert.True(ScreenLayerPlayerControl.Instance.isActiveAndEnabled);

        Vector3 start = ThePlayer.transform.position;
        var press = new PointerEventData(null) { position = new Vector2(540f, 600f), pressPosition = new Vector2(540f, 600f) };
        ScreenLayerPlayerControl.Instance.OnPointerDown(press);
        // A 100-pixel drag to the right of the press.
        Input.mousePosition = new Vector3(640f, 600f, 0f);
        press.position = Input.mousePosition;
        ScreenLayerPlayerControl.Instance.OnPointerDrag(press);
        EngineHost.StepSeconds(0.5f);
        Vector3 moved = ThePlayer.transform.position - start;
        // Half a second of drag moves the player over 1 along x, with less than 0.5 of drift in z;
        // if it fails, the message shows the move.
        Assert.True(moved.x > 1f && Mathf.Abs(moved.z) < 0.5f, moved.ToString());
        ScreenLayerPlayerControl.Instance.OnPointerUp(press);
        EngineHost.Step();
        start = ThePlayer.transform.position;
        EngineHost.StepSeconds(0.5f);
        // After letting go, the player does not move at all.
        Assert.Equal(start, ThePlayer.transform.position);
    }

    [Fact]
    public void ALockedTileIsBoughtWithWoodThenABuildingIsChosenForIt()
    {
        Play();
        // L_2_0 starts locked, at a cost of 5 wood.
        Tile tile = TileOf("L_2_0");
        Assert.False(tile._pIsUnlocked);
        Assert.Equal("5", Text(tile, "LockCanvas/_amountText"));

        // Walking into it pays what is held, step by step, until all is paid.
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 3);
        // From R_1_0, a drag to the right walks the player into L_2_0.
        ThePlayer.transform.position = TileOf("R_1_0").transform.position;
        Steer(new Vector2(100f, 0f));
        // It pays the 3 held, and 15 more steps take nothing further: 2 are still owed.
        Assert.True(EngineHost.StepUntil(() => ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD) == 0, 150));
        EngineHost.Step(15);
        Assert.False(tile._pIsUnlocked);
        Assert.Equal("2", Text(tile, "LockCanvas/_amountText"));
        // The wood slot goes when the amount reaches 0.
        Assert.False(ScreenGame.Instance.HasResourceSlot(GlobalDefines.EResourceType.WOOD));
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 4);
        Assert.True(EngineHost.StepUntil(() => tile._pIsUnlocked, 150));
        Steer(null);
        // Of the 4 added, 2 pay the rest and 2 stay.
        Assert.Equal(2, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));
        ScreenOverlayTileSpawner spawner = ScreenOverlayTileSpawner.Instance;
        // Buying opens the building choice, which offers JetEngine and Claw.
        Assert.True(spawner._pIsShowing);
        Assert.Equal(new[] { "JetEngine", "Claw" }, spawner.GetComponentsInChildren<TileSpawnerOption>().Select(o => o._spawnerIconImg.sprite.name));
        // The movement choice builds a JetEngine under the same tile id.
        spawner.SpawnMovementTile();
        EngineHost.Step(30);
        Assert.False(spawner._pIsShowing);
        Tile wheel = TileOf("L_2_0");
        Assert.Equal(TileSpawner.TileType.JetEngine, wheel._pTileType);
        Assert.True(wheel._pIsUnlocked);
        Assert.NotNull(wheel.GetComponentInChildren<JetEngine>());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AChestOpensWhenThePlayerStandsByItAndGivesItsRewardForAnAdWatchedToTheEnd()
    {
        Play();
        CalmZombies();
        // Sets the private static _currentSafeHavenIndex to 1, after which a chest appears within
        // 10 frames.
        typeof(GameManager).GetField("_currentSafeHavenIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 1);
        Assert.True(EngineHost.StepUntil(() => Object.FindObjectOfType<Chest>() != null, 10));
        Chest chest = Object.FindObjectOfType<Chest>();
        ThePlayer.transform.position = chest.transform.position;
        ScreenOverlayChest overlay = ScreenOverlayChest.Instance;
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 10));
        Assert.Same(chest, overlay._pChest);
        // A chest gives coins unless its reward is a resource; held reads whichever one it gives.
        bool isCoins = chest._pRewardType != GlobalDefines.ERewardType.RESOURCE;
        int amount = isCoins ? chest._pCurrencyAmount : chest._pResourceAmount;
        System.Func<int> held = () => isCoins ? CurrencyManager._pCoins : ResourceManager.GetResourceAmount(chest._pRewardResource);
        Assert.True(amount > 0);
        Assert.Equal(amount + " Chest Reward!", Text(overlay, "_rewardAmountText"));

        // Closed: no reward, and it opens again only after a while.
        Tap(overlay, "BtnClose");
        // Closing hides the overlay, which stays hidden for at least 2 s and comes back within 60
        // more frames while the player stays by the chest.
        Assert.True(EngineHost.StepUntil(() => !overlay._pIsShowing, 30));
        EngineHost.StepSeconds(2f);
        Assert.False(overlay._pIsShowing);
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 60));

        // An ad that fails gives nothing; one watched to the end gives the reward.
        FailAd(() => Tap(overlay, "BtnWatchAd"));
        Assert.True(EngineHost.StepUntil(() => !overlay._pIsShowing, 30));
        EngineHost.StepSeconds(1f);
        Assert.Equal(0, held());
        // Unity's bool check: the chest still exists after a failed ad.
        Assert.True(chest);
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 150));
        Tap(overlay, "BtnWatchAd");
        WatchAd();
        // On failure, the message gives both amounts, the reward kind and whether the chest still
        // exists.
        Assert.True(EngineHost.StepUntil(() => held() == amount, 300), held() + " " + amount + " " + isCoins + (bool)chest);
        // The chest is removed once its reward is given.
        Assert.True(EngineHost.StepUntil(() => !chest, 60));

        // The next chest comes once the scene's interval (45 s) has passed.
        EngineHost.StepSeconds(40f);
        Assert.Null(Object.FindObjectOfType<Chest>());
        Assert.True(EngineHost.StepUntil(() => Object.FindObjectOfType<Chest>() != null, 60 * 10));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AnAdTileIsBoughtByAnAdWatchedToTheEnd()
    {
        Play();
        // H_Ad is the tile reached by walking forward from R_1_1.
        Tile tile = TileOf("H_Ad");
        ThePlayer.transform.position = TileOf("R_1_1").transform.position;
        Steer(new Vector2(0f, 100f));
        ScreenOverlayTileAd overlay = ScreenOverlayTileAd.Instance;
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 150));
        Steer(null);
        // The overlay belongs to that tile.
        Assert.Same(tile, overlay._pTile);

        // An ad that fails gives nothing; stepping off and on again offers it anew.
        FailAd(() => Tap(overlay, "BtnWatchAd"));
        Assert.True(EngineHost.StepUntil(() => !overlay._pIsShowing, 30));
        Assert.False(tile._pIsUnlocked);
        // Putting the player back on R_1_1 is the stepping off; walking forward again reopens the
        // offer.
        WalkOnto("R_1_1", Vector3.zero);
        Steer(new Vector2(0f, 100f));
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 150));
        Steer(null);
        Tap(overlay, "BtnWatchAd");
        WatchAd();
        // Watching to the end unlocks the tile at once and then opens the building choice.
        Assert.True(tile._pIsUnlocked);
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayTileSpawner.Instance._pIsShowing, 30));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HomeTilesAreForSaleFromTheirHomeLevel()
    {
        // Tiles whose ids start with H_Level, inactive ones included.
        Tile[] LevelTiles() => GameManager._pRaft.GetComponentsInChildren<Tile>(true).Where(t => t._pId.StartsWith("H_Level")).ToArray();
        // Before any home level is saved, none shows its lock.
        Assert.All(LevelTiles(), t => Assert.False(t.GetLockedVisible()));
        // No two tiles stand on one spot.
        Tile[] all = GameManager._pRaft.GetComponentsInChildren<Tile>(true);
        Assert.Equal(all.Length, all.Select(t => t.transform.position).Distinct().Count());
        // With home level 1 saved and a restart, the first level tile shows its lock and the
        // second still does not.
        PlayerPrefs.SetInt(GlobalDefines.SK_CURRENT_HOME_RAFT_LEVEL, 1);
        Restart();
        Assert.Equal(new[] { true, false }, LevelTiles().Select(t => t.GetLockedVisible()));
    }

    [Fact]
    public void AWorkbenchBlueprintIsBoughtForCoinsOrAnAdAndItsBuildingIsThenOffered()
    {
        Play();
        // 50 coins, 25 short of HBDTrap's 75.
        CurrencyManager.AddCoinUI(Vector3.zero, 50);
        TileSpawner spawner = TileOf("L_2_0").GetComponent<TileSpawner>();
        // No defence blueprint until one is bought.
        Assert.Null(spawner.BlueprintFromSpawnType(TileSpawner.SpawnType.Defence));
        // Three back in z from the workbench tile's middle, then a step forward onto it.
        WalkOnto("H_Workbench", new Vector3(0f, 0f, -3f));
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayWorkbench.Instance._pIsShowing, 30));
        WorkbenchItem item = ScreenOverlayWorkbench.Instance.GetComponentsInChildren<WorkbenchItem>().Single(i => i._titleText.text == "HBDTrap");
        Assert.Equal("HBDTrap", item._titleText.text);
        Assert.Equal("75", item._costText.text);

        // Too few coins: only the ad buys it, and only when watched to the end.
        Assert.False(item._purchaseObj.activeSelf);
        Assert.True(EngineHost.StepUntil(() => item._watchAdObj.activeSelf, 150));
        FailAd(() => Tap(item, "_watchAdObj"));
        EngineHost.Step();
        Assert.False(ScreenOverlayWorkbench.IsBluePrintPurchased("HBDTrap"));
        Tap(item, "_watchAdObj");
        WatchAd();
        Assert.True(ScreenOverlayWorkbench.IsBluePrintPurchased("HBDTrap"));
        // Buying through the ad costs no coins.
        Assert.Equal(50, CurrencyManager._pCoins);
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayBlueprintPurchased.Instance._pIsShowing, 10));
        Assert.Equal("HBDTrap", ScreenOverlayBlueprintPurchased.Instance._cardTitle.text);
        // Choosing tile types again now yields the bought trap for the defence type, under the
        // type name HPDTrap.
        spawner.ChooseTileTypes();
        Assert.Equal(TileSpawner.TileType.HPDTrap, spawner.BlueprintFromSpawnType(TileSpawner.SpawnType.Defence)._pTileType);

        // With coins enough it is bought for them.
        PlayerPrefs.DeleteKey(GlobalDefines.SK_WORKBENCH_PURCHASED_PREFIX + "HBDTrap");
        CurrencyManager.AddCoinUI(Vector3.zero, 50);
        item = ScreenOverlayWorkbench.Instance.GetComponentsInChildren<WorkbenchItem>().Single(i => i._titleText.text == "HBDTrap");
        EngineHost.Step();
        Tap(item, "_purchaseObj");
        Assert.Equal(25, CurrencyManager._pCoins);
        Assert.True(ScreenOverlayWorkbench.IsBluePrintPurchased("HBDTrap"));
        EngineHost.Step();
        // The item shows its tick once bought.
        Assert.True(ScreenOverlayWorkbench.Instance.GetComponentsInChildren<WorkbenchItem>().Single(i => i._titleText.text == "HBDTrap")._tickObj.activeSelf);
        Tap(ScreenOverlayBlueprintPurchased.Instance, "BtnOK");
        Tap(ScreenOverlayWorkbench.Instance, "BtnClose");
        Assert.True(EngineHost.StepUntil(() => !ScreenOverlayBlueprintPurchased.Instance._pIsShowing && !ScreenOverlayWorkbench.Instance._pIsShowing, 30));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheExtraHelpersOfferComesWhenItsCountdownEndsAndGivesHelpersForAnAd()
    {
        Play();
        // A 2 s countdown, restarted so the offer comes soon: not after 1 s, but within 60 more
        // frames.
        EngineHost.SetField(GameManager._pInstance, "_extraHelpersCountdown", 2f);
        GameManager.ResetExtraHelpersRVCountdown();
        ScreenOverlayExtraHelpersRV offer = ScreenOverlayExtraHelpersRV.Instance;
        EngineHost.StepSeconds(1f);
        Assert.False(offer._pIsShowing);
        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 60));
        // The offer pauses the game.
        Assert.Equal(0f, Time.timeScale);

        // Closed, or an ad that fails: no helpers, and the countdown starts again.
        int helpers = Object.FindObjectsOfType<Helper>().Length;
        Tap(offer, "BtnClose");
        Assert.True(EngineHost.StepUntil(() => !offer._pIsShowing, 30));
        Assert.Equal(1f, Time.timeScale);
        // Closing unpauses and restarts the countdown, with more than 90% of it left.
        Assert.True(GameManager._pExtraHelpersCountdownFrac > 0.9f);
        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        FailAd(() => Tap(offer, "BtnWatchAd"));
        Assert.True(EngineHost.StepUntil(() => !offer._pIsShowing, 30));
        EngineHost.Step(30);
        // A failed ad adds no helpers, even 30 frames later.
        Assert.Equal(helpers, Object.FindObjectsOfType<Helper>().Length);

        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        Tap(offer, "BtnWatchAd");
        WatchAd();
        // Watched to the end, three helpers arrive, the HUD count follows, and the game runs
        // again.
        Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<Helper>().Length == helpers + 3, 150));
        Assert.Equal("x" + GameManager._pHelpersOnRaft.Count, Text(ScreenGame.Instance, "_helpersAmount"));
        Assert.False(offer._pIsShowing);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheZombieHoardeOfferPutsTheHoardeOffForAnAdOrLetsItComeAndComesAgainAfterADeathInIt()
    {
        Play();
        // Two seconds between hordes, with the countdown restarted.
        EngineHost.SetField(GameManager._pInstance, "_timeBetweenZombieHoardes", 2f);
        GameManager.ResetZombieHoardeRVCountdown();
        ScreenOverlayZombieHoardeRV offer = ScreenOverlayZombieHoardeRV.Instance;
        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        Assert.Equal(0f, Time.timeScale);
        Tap(offer, "BtnWatchAd");
        WatchAd();
        Assert.True(EngineHost.StepUntil(() => !offer._pIsShowing, 30));
        // Watching puts the horde off: none is in progress, and the countdown is back near full.
        Assert.False(GameManager._p_ZombieHoardInProgress);
        Assert.True(GameManager._pZombieHoardeCountdownFrac > 0.9f);

        // Once the ad is over, touches steer the player again.
        Vector3 start = ThePlayer.transform.position;
        // A 100-pixel touch drag to the right moves the player over 1 along x.
        Drag(new Vector2(300f, 300f), new Vector2(400f, 300f), 20);
        Input.SetTouches();
        Assert.True(ThePlayer.transform.position.x - start.x > 1f);

        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        Tap(offer, "BtnClose");
        // Closing lets the horde come, and the game is unpaused.
        Assert.True(EngineHost.StepUntil(() => GameManager._p_ZombieHoardInProgress, 30));
        Assert.Equal(1f, Time.timeScale);

        // Killed in the horde, the level starts again, and its horde offer comes when the countdown ends on the way.
        ThePlayer.TakeDamage(1000, null);
        StepUntilLoaded();
        // After the load, the short gap is set again on the current GameManager and its countdown
        // restarted.
        EngineHost.SetField(GameManager._pInstance, "_timeBetweenZombieHoardes", 2f);
        GameManager.ResetZombieHoardeRVCountdown();
        EnterTheWheel(GameManager._pRaft);
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayZombieHoardeRV.Instance._pIsShowing, 90));
        Assert.Empty(Debug.Errors);
    }

    /// <summary> Taps the screen's button of the name, which must show. </summary>
    private static void Tap(Component screen, string button)
    {
        // Inactive buttons are searched too, so a hidden one fails the assert with its name
        // instead of not being found.
        UnityEngine.UI.Button found = screen.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.name == button);
        Assert.True(found.gameObject.activeInHierarchy, button);
        // onClick is invoked directly, with no pointer events.
        found.onClick.Invoke();
    }

    /// <summary> Puts the player on the tile, off its middle by the offset, then walks it forward a step. </summary>
    private static void WalkOnto(string tile, Vector3 offset)
    {
        // Two frames settle the move before the player steers forward for 0.3 s.
        ThePlayer.transform.position = TileOf(tile).transform.position + offset;
        EngineHost.Step(2);
        Steer(new Vector2(0f, 100f));
        EngineHost.StepSeconds(0.3f);
        Steer(null);
    }

    [Fact]
    public void TheArmoryOpensOnItsTileAndUpgradesTheBatForCoins()
    {
        Play();
        // 350 coins: the upgrades cost 100, then 200, leaving 50, and the next upgrade from level
        // 2 costs 300.
        CurrencyManager.AddCoinUI(Vector3.zero, 350);
        ScreenOverlayArmory armory = ScreenOverlayArmory.Instance;
        WalkOnto("H_Armory", new Vector3(0f, 0f, -3f));
        Assert.True(EngineHost.StepUntil(() => armory._pIsShowing, 30));
        Assert.Equal("100", Text(armory, "_costText"));
        Tap(armory, "_upgradeButtonObj");
        EngineHost.StepSeconds(1f);
        Tap(armory, "_upgradeButtonObj");
        EngineHost.StepSeconds(1f);
        Assert.Equal(2, GameManager._pSaveData._data._armoryBatLevel);
        Assert.Equal(50, CurrencyManager._pCoins);
        Assert.Equal(("LVL 2", "300"), (Text(armory, "_levelText"), Text(armory, "_costText")));

        // Too few coins for the next: nothing changes.
        Tap(armory, "_upgradeButtonObj");
        EngineHost.StepSeconds(1f);
        Assert.Equal(2, GameManager._pSaveData._data._armoryBatLevel);
        Tap(armory, "BtnClose");
        Assert.True(EngineHost.StepUntil(() => !armory._pIsShowing, 30));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HelpersFromTheOffersButtonsAreAssignedToAWorkTileAndWorkThere()
    {
        Play();
        CalmZombies();
        EngineHost.SetField(GameManager._pInstance, "_extraHelpersCountdown", 2f);
        GameManager.ResetExtraHelpersRVCountdown();
        ScreenOverlayExtraHelpersRV offer = ScreenOverlayExtraHelpersRV.Instance;
        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        Tap(offer, "BtnWatchAd");
        WatchAd();
        // Watched to the end, the offer gives three free helpers.
        Assert.True(EngineHost.StepUntil(() => GameManager.GetNumFreeHelpers() == 3, 150));
        Assert.Equal(1f, Time.timeScale);

        // The offer comes again and is declined by its close button.
        Assert.True(EngineHost.StepUntil(() => offer._pIsShowing, 90));
        // A 90 s countdown keeps the offer away for the rest of the test once it is closed.
        EngineHost.SetField(GameManager._pInstance, "_extraHelpersCountdown", 90f);
        Tap(offer, "BtnClose");
        Assert.True(EngineHost.StepUntil(() => !offer._pIsShowing, 30));
        Assert.Equal(1f, Time.timeScale);

        // On the armory's tile, away from its zone: a helper is offered, and taken.
        Tile armory = TileOf("H_Armory");
        ScreenOverlayAssignHelper assign = ScreenOverlayAssignHelper.Instance;
        // At (2.5, 0, 2.5) from the tile's middle, the player is on the armory tile but outside
        // its armory zone: the assign offer shows and the armory does not.
        ThePlayer.transform.position = armory.transform.position + new Vector3(2.5f, 0f, 2.5f);
        Assert.True(EngineHost.StepUntil(() => assign._pIsShowing, 30));
        Assert.False(ScreenOverlayArmory.Instance._pIsShowing);
        // The player lingers on the tile while the offer shows: one tap still assigns one helper.
        EngineHost.StepSeconds(4f);
        Tap(assign, "BtnAssign");
        // Exactly one helper is taken: two remain free, and still do 10 frames later.
        Assert.True(EngineHost.StepUntil(() => GameManager.GetNumFreeHelpers() == 2, 30));
        EngineHost.Step(10);
        Assert.Equal(2, GameManager.GetNumFreeHelpers());
        Helper helper = Object.FindObjectsOfType<Helper>().Single(h => h._pWorkTile == armory);
        Assert.Equal(BehaviourBase.EBehaviour.HELPER_WORK_ARMORY, helper.GetBehaviour());
        // The helper walks to within about 1.22, the root of 1.5, of the point 2 back in z from
        // the tile's middle.
        Assert.True(EngineHost.StepUntil(() => (helper.transform.position - armory.transform.position - new Vector3(0f, 0f, -2f)).sqrMagnitude < 1.5f, 300));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ATrapBuiltOnABoughtTileAndPrimedByAHelperCatchesAZombieAnywhereOnTheTile()
    {
        Play();
        // The trap's blueprint, bought at the workbench.
        CurrencyManager.AddCoinUI(Vector3.zero, 75);
        WalkOnto("H_Workbench", new Vector3(0f, 0f, -3f));
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayWorkbench.Instance._pIsShowing, 30));
        EngineHost.Step();
        Tap(ScreenOverlayWorkbench.Instance.GetComponentsInChildren<WorkbenchItem>().Single(i => i._titleText.text == "HBDTrap"), "_purchaseObj");
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayBlueprintPurchased.Instance._pIsShowing, 10));
        Tap(ScreenOverlayBlueprintPurchased.Instance, "BtnOK");
        Tap(ScreenOverlayWorkbench.Instance, "BtnClose");
        Assert.True(EngineHost.StepUntil(() => !ScreenOverlayWorkbench.Instance._pIsShowing, 30));

        // A tile bought with wood, and the trap chosen for it.
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 5);
        ThePlayer.transform.position = TileOf("R_1_0").transform.position;
        Steer(new Vector2(100f, 0f));
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayTileSpawner.Instance._pIsShowing, 300));
        Steer(null);
        // The HBDTrap option, picked by its icon.
        ScreenOverlayTileSpawner.Instance.GetComponentsInChildren<TileSpawnerOption>().Single(o => o._spawnerIconImg.sprite.name == "HBDTrap")._spawnerButton.onClick.Invoke();
        Tile trapTile = TileOf("L_2_0");
        HBDTrap trap = trapTile.GetComponentInChildren<HBDTrap>();

        // A helper from the offer is put to the trap, and primes it.
        EngineHost.SetField(GameManager._pInstance, "_extraHelpersCountdown", 2f);
        GameManager.ResetExtraHelpersRVCountdown();
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayExtraHelpersRV.Instance._pIsShowing, 90));
        // Set to 90 before watching, so the offer does not come back during the rest of the test.
        EngineHost.SetField(GameManager._pInstance, "_extraHelpersCountdown", 90f);
        Tap(ScreenOverlayExtraHelpersRV.Instance, "BtnWatchAd");
        WatchAd();
        Assert.True(EngineHost.StepUntil(() => GameManager.GetNumFreeHelpers() == 3, 150));
        ThePlayer.transform.position = trapTile.transform.position + new Vector3(2.5f, 0f, 2.5f);
        Assert.True(EngineHost.StepUntil(() => ScreenOverlayAssignHelper.Instance._pIsShowing, 30));
        Tap(ScreenOverlayAssignHelper.Instance, "BtnAssign");
        // Up to 1200 frames for the helper to prime the trap.
        Assert.True(EngineHost.StepUntil(() => trap._pPileTrapSet, 60 * 20));

        // A zombie that boards steps onto the tile away from its middle, and is caught.
        Assert.True(EngineHost.StepUntil(() => GameManager._pRaft._pNumZombiesOnRaft > 0, 60 * 60));
        Zombie zombie = (Zombie)GameManager._pRaft._pZombiesOnRaft[0];
        // The corner opposite where the player stood, still on the tile but off its middle.
        zombie.transform.position = trapTile.transform.position + new Vector3(-2.5f, 0f, 2.5f);
        Assert.True(EngineHost.StepUntil(() => zombie._pIsDead, 10));
        // Catching the zombie uses up the prime.
        Assert.False(trap._pPileTrapSet);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheShopIsRevealedNearByAndTradesWoodForCoinsAtItsCounter()
    {
        Play();
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 12);
        Tile shop = TileOf("H_Shop");
        ThePlayer.transform.position = shop.transform.position + new Vector3(0f, 0f, -2.5f);
        // Coming within 2.5 of the shop tile's middle reveals the shop.
        Assert.True(EngineHost.StepUntil(() => ShopReveal._pIsRevealed, 30));
        ThePlayer.transform.position = shop.transform.Find("ShopCoinExchange_DAY/Shop WOOD").position;
        // At the wood counter, 10 wood go for 10 coins and 2 stay.
        Assert.True(EngineHost.StepUntil(() => CurrencyManager._pCoins == 10, 300));
        Assert.Equal(2, ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StandingStillAtTheEdgeHooksUntilTheStopButtonIsTapped()
    {
        Play();
        CalmZombies();
        // Steered right from R_1_1 for 0.2 s and then left standing at the edge, the player starts
        // hooking.
        ThePlayer.transform.position = TileOf("R_1_1").transform.position;
        Steer(new Vector2(100f, 0f));
        EngineHost.StepSeconds(0.2f);
        Steer(null);
        ScreenOverlayStopHooking overlay = ScreenOverlayStopHooking.Instance;
        Assert.True(EngineHost.StepUntil(() => overlay._pIsShowing, 90));
        Assert.Equal(BehaviourBase.EBehaviour.USE_HOOK, ThePlayer.GetBehaviour());
        Tap(overlay, "BtnStopHook");
        // The stop button returns the player to moving on the raft at once, before any frame.
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());
        Assert.True(EngineHost.StepUntil(() => !overlay._pIsShowing, 30));
        Assert.Empty(Debug.Errors);
    }
}
