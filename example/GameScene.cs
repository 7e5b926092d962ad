using System;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's part of the first scene, as its scene file and prefab assets hold it: GameManager with
/// its biomes, rafts, havens, characters, blueprints and cameras, the pools and managers, and the HUD
/// screens under the screen canvas. Art is blank placeholders: a reference that only shows something
/// gets an empty object with the component it names (Fill).
/// </summary>
public static class GameScene
{
    public static GameObject PlayerPrefab, HelperPrefab, ZombiePrefab, RaftPrefab, HomeRaftPrefab, HavenPrefab, CoinPrefab;

    /// <summary> The game's objects, created inside the first scene's build. </summary>
    public static void Build(Camera mainCamera, Canvas canvas)
    {
        Resources.Register("Prefabs/MainSceneLighting", Prefab("MainSceneLighting").AddComponent<Light>());
        // A silent half-second clip for each sound effect group, as the project's Resources hold them.
        foreach (FieldInfo sfx in typeof(GlobalDefines).GetFields())
        {
            if (sfx.Name.StartsWith("AUDIO_SFX_"))
                Resources.Register(sfx.GetValue(null) + "/1", AudioClip.Create(sfx.Name, 22050, 1, 44100, false));
        }

        Make<CurrencyManager>("CurrencyManager", ("_playerStartCoins", 0));
        new GameObject("WorldResetManager").AddComponent<WorldResetManager>();

        // The pools, a start-up target through its proxy.
        CoinPrefab = Prefab("Coin");
        Fill(CoinPrefab.AddComponent<Coin>(), ("_rotateSpeed", 180f), ("_multiplier", 1));
        ZombiePrefab = Character<Zombie>("Zombie", GlobalDefines.TAG_ZOMBIE, 4f);
        GameObject pools = new GameObject("ObjectPool");
        ObjectPool pool = pools.AddComponent<ObjectPool>();
        EngineHost.SetField(pools.AddComponent<InitialisationProxy>(), "_targetScript", pool);
        foreach (string field in new[] { "_impactPfxPool", "_zombieBloodPool", "_surfaceImpactPool", "_pickupPool", "_zombieHitPool" })
            EngineHost.SetField(pool, field, Pool(pools, Prefab(field.Trim('_')), 4));
        EngineHost.SetField(pool, "_zombiePool", Pool(pools, ZombiePrefab, 10));
        EngineHost.SetField(pool, "_coinPool", Pool(pools, CoinPrefab, 10));
        LowFidelityEffects(pool);

        // Zombies rise in the water beside the raft's way.
        GameObject zombies = new GameObject("ZombieManager");
        BoxCollider spawnArea = Child(zombies, "SpawnArea", new Vector3(-25f, GlobalDefines.GROUND_LEVEL, 20f)).AddComponent<BoxCollider>();
        spawnArea.size = new Vector3(10f, 1f, 40f);
        spawnArea.isTrigger = true;
        spawnArea.gameObject.layer = 2;
        Set(zombies.AddComponent<ZombieManager>(), ("_spawnRate", 12f), ("_maxZombies", 4), ("_spawnArea", spawnArea));

        // Cameras: the brain on the main camera, one virtual camera per shot.
        mainCamera.gameObject.AddComponent<CinemachineBrain>();
        var cameras = new GameManager.CameraParams[Enum.GetValues(typeof(GameManager.ECamera)).Length];
        for (int i = 0; i < cameras.Length; ++i)
        {
            GameManager.ECamera shot = (GameManager.ECamera)i;
            GameObject vcam = new GameObject("CM " + shot);
            vcam.transform.position = shot == GameManager.ECamera.FOLLOW ? new Vector3(0f, 25f, -25f) : new Vector3(10f * i - 40f, 15f, -15f);
            vcam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
            if (shot == GameManager.ECamera.FOLLOW)
                vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();
            cameras[i] = new GameManager.CameraParams { _camera = shot, _virtualCamera = vcam.AddComponent<CinemachineVirtualCamera>() };
            cameras[i]._virtualCamera.Priority = shot == GameManager.ECamera.FOLLOW ? 10 : 0;
        }
        CinemachineVirtualCamera leftForDead = new GameObject("CM LeftForDead").AddComponent<CinemachineVirtualCamera>();
        leftForDead.Priority = 0;

        BuildScreens(canvas);
        BuildPlayerControl(canvas);
        BuildPrefabs();
        BuildPlayerAttackRange();
        BuildOverlayButtons(canvas);
        BuildSafeArea();
        // The haven's body gathers its dock trigger's messages for the haven's script.
        HavenPrefab.AddComponent<Rigidbody>().isKinematic = true;

        GameObject helicopter = new GameObject("Helicopter");
        GameObject heliVisual = Child(helicopter, "Visual", new Vector3(0f, 30f, 0f));
        Set(helicopter.AddComponent<Helicopter>(), ("_animator", helicopter.AddComponent<Animator>()), ("_visual", heliVisual.transform),
            ("_dust", Child(helicopter, "Dust", Vector3.zero).transform), ("_jumpToPoint", Child(heliVisual, "JumpTo", Vector3.zero).transform));
        helicopter.SetActive(false);
        GameObject crashed = new GameObject("CrashedHelicopter");
        Fill(crashed.AddComponent<CrashedHelicopter>());
        crashed.SetActive(false);

        GameObject manager = new GameObject("GameManager");
        GameManager game = manager.AddComponent<GameManager>();
        var resources = new GameManager.ResourceParams[(int)GlobalDefines.EResourceType.NUM_RESOURCES];
        for (int i = 0; i < resources.Length; ++i)
        {
            GlobalDefines.EResourceType type = (GlobalDefines.EResourceType)i;
            GameObject pickup = Prefab("Pickup " + type);
            Set(pickup.AddComponent<ResourcePickup>(), ("_resourceType", type));
            PickupCollider(pickup);
            resources[i] = new GameManager.ResourceParams { _resourceType = type, _icon = Icon(type.ToString()), _prefabPool = Pool(manager, pickup, 10) };
        }
        GameObject terrain = Prefab("TerrainSection");
        terrain.AddComponent<TerrainSection>();
        var biomes = new GameManager.BiomeParams[2];
        var rafts = new GameManager.RaftParams[biomes.Length];
        for (int i = 0; i < biomes.Length; ++i)
        {
            biomes[i] = new GameManager.BiomeParams { _biome = (GlobalDefines.EBiomeType)i, _fogColour = Color.grey, _prefabPool = Pool(manager, terrain, 4) };
            rafts[i] = new GameManager.RaftParams { _raftPrefab = RaftPrefab, _safeHavenPrefabs = new[] { HavenPrefab } };
        }
        Transform zombieStart = Child(manager, "OpenCutSceneZombieSpawn", new Vector3(0f, 0f, -30f)).transform;
        GameObject debugSphere = new GameObject("DebugSphere");
        Set(game, ("_safeHavenDist", 60f), ("_biomeParams", biomes), ("_raftParams", rafts), ("_resourceParams", resources),
            ("_movementTiles", Blueprints(TileSpawner.SpawnType.Movement, Blueprint("Wheel", TileSpawner.TileType.Wheel, typeof(RaftWheel)), JetEngineBlueprint())),
            ("_defenseTiles", Blueprints(TileSpawner.SpawnType.Defence, Blueprint("HBDTrap", TileSpawner.TileType.HPDTrap, typeof(HBDTrap)))),
            ("_collectionTiles", Blueprints(TileSpawner.SpawnType.Collection, CollectionBlueprints())),
            ("_extraHelpersCountdown", 90f), ("_zombieHoardeCountdown", 120f), ("_timeBetweenZombieHoardes", 120f),
            ("_chestSpawnInterval", 45f), ("_workbenchCoinChestSpawnInterval", 0f), ("_numChestResources", 4), ("_chestPrefab", ChestPrefab()),
            ("_raftParamsFtue", new GameManager.RaftParams { _raftPrefab = HomeRaftPrefab, _safeHavenPrefabs = new[] { HavenPrefab } }),
            ("_safeHavensFtue", new[] { HavenPrefab }), ("_safeHavenDistsFtue", new[] { 40f }),
            ("_playerPrefab", PlayerPrefab), ("_helperPrefab", HelperPrefab), ("_coinIcon", Icon("Coin")),
            ("_helicopter", helicopter.GetComponent<Helicopter>()), ("_crashedHelicopter", crashed.GetComponent<CrashedHelicopter>()),
            ("_openCutSceneZombieSpawnPoint", zombieStart), ("_mainSceneLight", new GameObject("Light").AddComponent<Light>()),
            ("_ftueArrow", new GameObject("FtueArrow").AddComponent<DirectionArrow>()), ("_spawnHelperFX", Prefab("SpawnHelperFX")),
            ("_leftForDeadCamera", leftForDead), ("_cameraParams", cameras), ("_debugSphere", debugSphere), ("_debugSphereRend", debugSphere.AddComponent<MeshRenderer>()));

        FloatingResources(resources);
        BuildProps(cameras);

        // Once the game runs, the HUD is the screen.
        Make<ScreenFlowInit>("ScreenFlowInit Game", ("_screenName", "ScreenGame"), ("_doClearHistory", true));
        BuildWorkTiles(game);
    }

    /// <summary> The HUD and its layers, the joystick and the overlays, under the screen canvas. </summary>
    private static void BuildScreens(Canvas canvas)
    {
        ScreenGame hud = Screen<ScreenGame>(canvas, false);
        GameObject slot = Prefab("ResourceSlot", typeof(RectTransform));
        Fill(slot.AddComponent<ResourceSlot>());
        slot.AddComponent<ReactBounce>();
        var indicators = new RectTransform[3];
        for (int i = 0; i < indicators.Length; ++i)
            indicators[i] = Child(hud.gameObject, "Indicator" + i, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
        Fill(hud, ("_resourceSlotPool", Pool(hud.gameObject, slot, 3)), ("_helperIndicators", indicators), ("_helperSprite", Icon("Helper")));
        hud.transform.Find("_coinsRect").gameObject.AddComponent<ReactBounce>();
        hud.transform.Find("_helpersRect").gameObject.AddComponent<ReactBounce>();

        ScreenLayerEffects effects = Screen<ScreenLayerEffects>(canvas, true);
        GameObject mover = Prefab("Mover", typeof(RectTransform));
        Fill(mover.AddComponent<UIFromToMover>());
        foreach (string field in new[] { "_woodPool", "_metalPool", "_ropePool", "_coinPool" })
            EngineHost.SetField(effects, field, Pool(effects.gameObject, mover, 4));
        Screen<ScreenLayerPlayerControl>(canvas, true);
        Fill(Child(canvas.gameObject, "Joystick", Vector3.zero, typeof(RectTransform)).AddComponent<JoystickFader>());

        ScreenOverlayTileSpawner tileSpawner = Screen<ScreenOverlayTileSpawner>(canvas, false);
        Fill(tileSpawner, ("_tileSpawnerOption", Template<TileSpawnerOption>(tileSpawner.gameObject)));
        Fill(Screen<ScreenOverlayTileAd>(canvas, false));
        Fill(Screen<ScreenOverlayChest>(canvas, false));
        Fill(Screen<ScreenOverlayStopHooking>(canvas, false));
        Fill(Screen<ScreenOverlayAssignHelper>(canvas, false));
        Fill(Screen<ScreenOverlayBlueprintPurchased>(canvas, false));
        Fill(Screen<ScreenOverlayArmory>(canvas, false), ("batIcons", new[] { Icon("Bat"), Icon("BatSpiked"), Icon("BatWire") }), ("_costForLevel", ArmoryCosts()));
        ScreenOverlayWorkbench workbench = Screen<ScreenOverlayWorkbench>(canvas, false);
        Fill(workbench, ("_scrollRect", Child(canvas.gameObject, "WorkbenchScroll", Vector3.zero).AddComponent<ScrollRect>()),
            ("_blueprintItemBaseObj", Template<WorkbenchItem>(workbench.gameObject, ("_adPlacementID", "REWARD_VIDEO"))));
        ScreenOverlayExtraHelpersRV extraHelpers = Fill(Screen<ScreenOverlayExtraHelpersRV>(canvas, false), ("_showAdPopupTime", 10f));
        extraHelpers.transform.Find("_resourceAmountText").GetComponent<TMP_Text>().text = "3";
        Fill(Screen<ScreenOverlayZombieHoardeRV>(canvas, false), ("_showAdPopupTime", 10f));
    }

    /// <summary>
    /// The overlays' buttons, each on the panel that shows it and calling its screen's handler, as
    /// the screens' Inspectors wire them; the workbench row's buttons go with each copy of the row.
    /// </summary>
    private static void BuildOverlayButtons(Canvas canvas)
    {
        ScreenOverlayStopHooking hook = canvas.GetComponentInChildren<ScreenOverlayStopHooking>(true);
        PanelButton(hook, "_stopBtnCanvas", "BtnStopHook", hook.OnBtnStopHook);
        ScreenOverlayTileAd tileAd = canvas.GetComponentInChildren<ScreenOverlayTileAd>(true);
        PanelButton(tileAd, "_panelCanvas", "BtnWatchAd", tileAd.OnBtnWatchAd);
        PanelButton(tileAd, "_panelCanvas", "BtnClose", tileAd.OnBtnClose);
        ScreenOverlayChest chest = canvas.GetComponentInChildren<ScreenOverlayChest>(true);
        PanelButton(chest, "_panelCanvas", "BtnWatchAd", chest.OnBtnWatchAd);
        PanelButton(chest, "_panelCanvas", "BtnClose", () => chest.OnBtnClose(true));
        ScreenOverlayAssignHelper assign = canvas.GetComponentInChildren<ScreenOverlayAssignHelper>(true);
        PanelButton(assign, null, "BtnAssign", assign.OnBtnAssign);
        PanelButton(assign, null, "BtnClose", assign.OnBtnClose);
        ScreenOverlayBlueprintPurchased card = canvas.GetComponentInChildren<ScreenOverlayBlueprintPurchased>(true);
        PanelButton(card, "_panelCanvas", "BtnOK", card.OnBtnOK);
        ScreenOverlayArmory armory = canvas.GetComponentInChildren<ScreenOverlayArmory>(true);
        armory.transform.Find("_upgradeButtonObj").gameObject.AddComponent<Button>().onClick.AddListener(armory.OnBtnUpgrade);
        PanelButton(armory, null, "BtnClose", armory.OnBtnClose);
        ScreenOverlayWorkbench workbench = canvas.GetComponentInChildren<ScreenOverlayWorkbench>(true);
        PanelButton(workbench, "_panelCanvas", "BtnClose", workbench.OnBtnClose);
        WorkbenchItem item = workbench.GetComponentInChildren<WorkbenchItem>(true);
        item._purchaseObj.AddComponent<Button>().onClick.AddListener(item.TryPurchaseBluePrint);
        item._watchAdObj.AddComponent<Button>().onClick.AddListener(item.TryPurchaseViaRV);
        ScreenOverlayExtraHelpersRV helpers = canvas.GetComponentInChildren<ScreenOverlayExtraHelpersRV>(true);
        PanelButton(helpers, "_centerCanvas", "BtnWatchAd", helpers.OnBtnWatchAd);
        PanelButton(helpers, "_centerCanvas", "BtnClose", helpers.OnBtnClose);
        PanelButton(helpers, "_sideCanvas", "BtnShowPopup", helpers.OnBtnShowPopup);
        ScreenOverlayZombieHoardeRV hoarde = canvas.GetComponentInChildren<ScreenOverlayZombieHoardeRV>(true);
        PanelButton(hoarde, "_centerCanvas", "BtnWatchAd", hoarde.OnBtnWatchAd);
        PanelButton(hoarde, "_centerCanvas", "BtnClose", hoarde.OnBtnClose);
        PanelButton(hoarde, "_sideCanvas", "BtnShowPopup", hoarde.OnBtnShowPopup);
    }

    /// <summary> The armory's coins for each bat level, up to the top level, 48: a hundred a level. </summary>
    private static int[] ArmoryCosts()
    {
        var costs = new int[49];
        for (int level = 0; level < costs.Length; ++level)
            costs[level] = level == 0 ? 50 : 100 * level;
        return costs;
    }

    /// <summary> A blank button under the screen's panel (none: the screen itself) that calls the handler. </summary>
    private static Button PanelButton(Component screen, string panel, string name, UnityEngine.Events.UnityAction onClick)
    {
        GameObject parent = panel != null ? screen.transform.Find(panel).gameObject : screen.gameObject;
        Button button = Child(parent, name, Vector3.zero, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The home raft's safe area, a row behind its start tiles: the workbench and the armory, each
    /// with a zone that opens its screen when the player steps in, and the resource shop; and a
    /// tile in front sold for an ad.
    /// </summary>
    private static void BuildSafeArea()
    {
        Tile workbench = MakeTile(HomeRaftPrefab, "H_Workbench", new Vector3(7f, 0f, -14f), TileSpawner.TileType.Blank, 0);
        Zone(workbench, workbench.OnWorkbenchZoneEnter);
        Tile armory = MakeTile(HomeRaftPrefab, "H_Armory", new Vector3(-7f, 0f, -14f), TileSpawner.TileType.Armory, 0);
        Zone(armory, armory.OnArmoryZoneEnter);

        // The shop: a counter for each resource, revealed when the player first comes near.
        Tile shopTile = MakeTile(HomeRaftPrefab, "H_Shop", new Vector3(0f, 0f, -14f), TileSpawner.TileType.Blank, 0);
        GameObject exchange = Child(shopTile.gameObject, "ShopCoinExchange_DAY", Vector3.zero);
        for (int i = 0; i < (int)GlobalDefines.EResourceType.NUM_RESOURCES; ++i)
        {
            GlobalDefines.EResourceType type = (GlobalDefines.EResourceType)i;
            GameObject counter = Child(exchange, "Shop " + type, new Vector3(2f * i - 2f, 0f, 2f));
            BoxCollider trigger = counter.AddComponent<BoxCollider>();
            trigger.size = new Vector3(1.5f, 2f, 1.5f);
            trigger.isTrigger = true;
            GameObject sign = Child(counter, "Sign", Vector3.up * 3f);
            Set(counter.AddComponent<SimpleShop>(), ("_resourceExchangeType", type), ("_shopSignBubble", Fill(sign.AddComponent<SpeechBubble>())),
                ("_collectionPointTransform", Child(counter, "CollectionPoint", Vector3.zero).transform),
                ("woodIcon", Icon("Wood")), ("metalIcon", Icon("Metal")), ("ropeIcon", Icon("Rope")));
        }
        GameObject reveal = Child(shopTile.gameObject, "ShopReveal", Vector3.zero);
        BoxCollider revealZone = reveal.AddComponent<BoxCollider>();
        revealZone.size = new Vector3(6f, 4f, 6f);
        revealZone.isTrigger = true;
        Set(reveal.AddComponent<ShopReveal>(), ("_resourceExchangeType", GlobalDefines.EResourceType.WOOD));

        Tile ad = MakeTile(HomeRaftPrefab, "H_Ad", new Vector3(7f, 0f, 14f), TileSpawner.TileType.Blank, 5);
        Set(ad, ("_isAd", true), ("_adIcon", Icon("AdTile")));
    }

    /// <summary> A trigger at the middle of the tile whose sender tells the tile who steps in. </summary>
    private static void Zone(Tile tile, UnityEngine.Events.UnityAction<GameObject> onEnter)
    {
        GameObject zone = Child(tile.gameObject, "Zone", Vector3.zero);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.size = new Vector3(3f, 4f, 3f);
        box.isTrigger = true;
        var enter = new UnityEngine.Events.UnityEvent<GameObject>();
        enter.AddListener(onEnter);
        Set(zone.AddComponent<TriggerCollisionSender>(), ("_OnTriggerEnter", enter));
    }

    /// <summary>
    /// A helper's post on each work tile, of the rafts and of the blueprints: a trigger the size of
    /// the tile in which the player is offered to put a free helper to the tile's job.
    /// </summary>
    private static void BuildWorkTiles(GameManager game)
    {
        var jobs = new (Type building, BehaviourBase.EBehaviour job)[]
        {
            (typeof(RaftWheel), BehaviourBase.EBehaviour.HELPER_WORK_WHEEL), (typeof(Claw), BehaviourBase.EBehaviour.HELPER_WORK_CLAW),
            (typeof(HBDTrap), BehaviourBase.EBehaviour.HELPER_RESET_HBD_TRAP), (typeof(LeafPile), BehaviourBase.EBehaviour.HELPER_RESET_LEAF_PILE),
            (typeof(WoodFarm), BehaviourBase.EBehaviour.HELPER_WORK_WOOD_FARM), (typeof(MetalFarm), BehaviourBase.EBehaviour.HELPER_WORK_METAL_FARM),
        };
        var tiles = new System.Collections.Generic.List<Tile>(RaftPrefab.GetComponentsInChildren<Tile>(true));
        tiles.AddRange(HomeRaftPrefab.GetComponentsInChildren<Tile>(true));
        foreach (string list in new[] { "_movementTiles", "_defenseTiles", "_collectionTiles" })
        {
            foreach (GameManager.BlueprintParams blueprint in (System.Collections.Generic.List<GameManager.BlueprintParams>)typeof(GameManager).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game))
                tiles.Add(blueprint._prefab.GetComponent<Tile>());
        }
        foreach (Tile tile in tiles)
        {
            int found = Array.FindIndex(jobs, j => tile.gameObject.GetComponentsInChildren(j.building, true).Length > 0);
            if (found < 0 && tile._pTileType != TileSpawner.TileType.Armory)
                continue;
            GameObject post = Child(tile.gameObject, "HelperAssigner", Vector3.zero);
            BoxCollider box = post.AddComponent<BoxCollider>();
            box.size = new Vector3(GlobalDefines.TILE_SIZE - 1f, 4f, GlobalDefines.TILE_SIZE - 1f);
            box.isTrigger = true;
            Set(post.AddComponent<HelperAssigner>(), ("_helperBehaviour", found < 0 ? BehaviourBase.EBehaviour.HELPER_WORK_ARMORY : jobs[found].job));
        }
    }

    /// <summary> The plain effects that a weak device gets in place of the pooled ones. </summary>
    private static void LowFidelityEffects(ObjectPool pool)
    {
        EngineHost.SetField(pool, "_lowFidelityPickupPreFab", Prefab("LowFidelityPickup"));
        EngineHost.SetField(pool, "_lowFidelityZombieHitPreFab", Prefab("LowFidelityZombieHit"));
    }

    /// <summary> The event system, and the player control layer's trigger that feeds the joystick. </summary>
    private static void BuildPlayerControl(Canvas canvas)
    {
        new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        ScreenLayerPlayerControl control = canvas.GetComponentInChildren<ScreenLayerPlayerControl>(true);
        EventTrigger trigger = control.gameObject.AddComponent<EventTrigger>();
        foreach (var (id, call) in new (EventTriggerType, UnityEngine.Events.UnityAction<BaseEventData>)[] {
            (EventTriggerType.PointerDown, control.OnPointerDown), (EventTriggerType.Drag, control.OnPointerDrag), (EventTriggerType.PointerUp, control.OnPointerUp) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>
    /// The player's swing: the visual's animation events, and a trigger around the player that tells
    /// it which zombies are in reach.
    /// </summary>
    private static void BuildPlayerAttackRange()
    {
        Player player = PlayerPrefab.GetComponent<Player>();
        player.transform.Find("Visual").gameObject.AddComponent<AnimationEvents>();
        GameObject range = Child(PlayerPrefab, "AttackRange", Vector3.zero);
        SphereCollider sphere = range.AddComponent<SphereCollider>();
        sphere.radius = 2f;
        sphere.isTrigger = true;
        var stay = new UnityEngine.Events.UnityEvent<GameObject>();
        stay.AddListener(player.OnZombieAttackRangeStay);
        var exit = new UnityEngine.Events.UnityEvent<GameObject>();
        exit.AddListener(player.OnZombieAttackRangeExit);
        Set(range.AddComponent<TriggerCollisionSender>(), ("_OnTriggerStay", stay), ("_OnTriggerExit", exit));
    }

    /// <summary> The prefab assets: characters, rafts, the haven. </summary>
    private static void BuildPrefabs()
    {
        PlayerPrefab = Character<Player>("Player", GlobalDefines.TAG_PLAYER, 6f);
        HelperPrefab = Character<Helper>("Helper", GlobalDefines.TAG_HELPER, 4f);

        RaftPrefab = MakeRaft<Raft>("Raft");
        HomeRaftPrefab = MakeRaft<HomeRaft>("HomeRaft");
        HomeRaft home = HomeRaftPrefab.GetComponent<HomeRaft>();
        Tile hallTile = MakeTile(HomeRaftPrefab, "H_TownHall", new Vector3(-7f, 0f, 14f), TileSpawner.TileType.Blank, 0);
        GameObject hall = Child(hallTile.gameObject, "TownHall", Vector3.zero);
        BoxCollider door = hall.AddComponent<BoxCollider>();
        door.size = new Vector3(6f, 4f, 6f);
        door.isTrigger = true;
        var levels = new GameObject[3];
        var entrances = new GameObject[3];
        for (int i = 0; i < levels.Length; ++i)
        {
            levels[i] = Child(hall, "Level" + i, Vector3.zero);
            entrances[i] = Child(hall, "Entrance" + i, Vector3.zero);
        }
        TownHall townHall = Set(hall.AddComponent<TownHall>(), ("_buildingLevels", levels), ("_entrance", entrances), ("_rewardAmountLevels", new[] { 0, 10, 20 }));
        townHall._camTargetTransform = hall.transform;
        // Two groups of tiles that open with home levels 1 and 2.
        Type group = typeof(HomeRaft).GetNestedType("unlockLevelGroup", BindingFlags.NonPublic);
        Array groups = Array.CreateInstance(group, 2);
        for (int i = 0; i < groups.Length; ++i)
        {
            GameObject tiles = Child(HomeRaftPrefab, "LevelGroup" + (i + 1), Vector3.zero);
            Tile tile = MakeTile(tiles, "H_Level" + (i + 1), new Vector3(-14f, 0f, 7f * (i + 1)), TileSpawner.TileType.Blank, 5);
            TileLevelLocked levelLock = Fill(Child(tile.gameObject, "LevelLock", Vector3.zero).AddComponent<TileLevelLocked>(), ("_resourceTile", tile));
            EngineHost.SetField(tile, "_levelUpTile", levelLock);
            object entry = Activator.CreateInstance(group, true);
            EngineHost.SetField(entry, "_group", tiles);
            EngineHost.SetField(entry, "_unlockTile", levelLock);
            groups.SetValue(entry, i);
        }
        Set(home, ("_townHall", townHall), ("_tileLevels", groups), ("_coinsGainedAtTownHall", 5));
        Fill(home);

        HavenPrefab = Prefab("SafeHaven");
        HavenPrefab.tag = GlobalDefines.TAG_SAFE_HAVEN;
        HavenPrefab.AddComponent<NavMeshSurface>();
        MakeTile(HavenPrefab, "S_Dock", Vector3.zero, TileSpawner.TileType.Blank, 0);
        // The raft docks where it meets the haven's side, which rays pass through.
        HavenPrefab.layer = 2;
        BoxCollider dockTrigger = HavenPrefab.AddComponent<BoxCollider>();
        dockTrigger.center = new Vector3(-7f, 0f, 0f);
        dockTrigger.size = new Vector3(8f, 20f, 14f);
        dockTrigger.isTrigger = true;
        var loot = new SafeHaven.SafeHavenResourceParam { _resource = new[] { new SafeHaven.SafeHavenResource { _resourceType = GlobalDefines.EResourceType.WOOD, _minAmount = 2, _maxAmount = 4 } } };
        Fill(HavenPrefab.AddComponent<SafeHaven>(), ("_helperChance", 100f), ("_xPos", 17.5f), ("_resourceSpawnRadius", 2f), ("_resources", loot));
    }

    /// <summary>
    /// A raft of 3 x 3 start tiles (a wheel at the back, the SOS beacon at the front) with a locked
    /// tile for sale on each side.
    /// </summary>
    private static GameObject MakeRaft<T>(string name) where T : Raft
    {
        GameObject raft = Prefab(name);
        raft.AddComponent<NavMeshSurface>().layerMask = GlobalDefines.NAV_MESH_GROUND;
        for (int x = -1; x <= 1; ++x)
        {
            for (int z = -1; z <= 1; ++z)
            {
                bool isWheel = x == 0 && z == -1;
                Tile tile = MakeTile(raft, (x == 0 && z == 1 ? "SOS_" : "R_") + x + "_" + z, new Vector3(7f * x, 0f, 7f * z), isWheel ? TileSpawner.TileType.Wheel : TileSpawner.TileType.Blank, 0);
                if (isWheel)
                    Set(Child(tile.gameObject, "Wheel", Vector3.zero).AddComponent<RaftWheel>(), ("_spinner", tile.gameObject.AddComponent<WheelSpinner>()));
            }
        }
        Tile beaconTile = raft.GetComponentsInChildren<Tile>()[5];
        // Helpers lend a hand at the beacon from the tiles beside it.
        GameObject beacon = Child(beaconTile.gameObject, "SosBeacon", Vector3.zero);
        BoxCollider reach = beacon.AddComponent<BoxCollider>();
        reach.size = new Vector3(3f * GlobalDefines.TILE_SIZE, 6f, 2f * GlobalDefines.TILE_SIZE);
        reach.isTrigger = true;
        // The broken beacon hums, on a loop, until it is repaired.
        AudioSource hum = Child(beacon, "_brokenAS", Vector3.zero).AddComponent<AudioSource>();
        (hum.clip, hum.loop) = (AudioClip.Create("BeaconHum", 44100, 1, 44100, false), true);
        Fill(beacon.AddComponent<SosBeacon>(), ("_repairRequirements", new[]
        {
            new SosBeacon.RepairRequirement { _repairType = SosBeacon.RepairRequirement.ERepairRequirementType.RESOURCE, _resourceRepairType = GlobalDefines.EResourceType.WOOD },
        }), ("_requirementPrefab", RequirementPrefab()), ("_brokenAS", hum));
        MakeTile(raft, "L_-2_0", new Vector3(-14f, 0f, 0f), TileSpawner.TileType.Blank, 5);
        MakeTile(raft, "L_2_0", new Vector3(14f, 0f, 0f), TileSpawner.TileType.Blank, 5);

        var goals = new[]
        {
            new Raft.Goal { _type = Raft.Goal.EGoalType.SAVE_SURVIVORS, _targetValue = 2, _rewardValue = 10 },
            new Raft.Goal { _type = Raft.Goal.EGoalType.EXPAND_RAFT, _targetValue = 2, _rewardValue = 20 },
        };
        Set(raft.AddComponent<T>(), ("_raftGoals", goals), ("_baseSpeed", 2f), ("_wheelSpeedEffector", 3f), ("_ftueSpeed", 4f),
            ("_initialResources", Child(raft, "InitialResources", Vector3.zero)), ("_intervalStationary", 25f), ("_intervalMoving", 15f), ("_intervalFtue", 30f),
            ("_spikeCoinRewardZombieCount", 5), ("_boardingCap", new[] { new Raft.ZombieBoardingCap { _numTiles = 12, _cap = 2 }, new Raft.ZombieBoardingCap { _numTiles = 100, _cap = 4 } }),
            ("_pGoalCompleteReact", raft.AddComponent<ReactBounce>()));
        return raft;
    }

    /// <summary>
    /// A 7 x 7 tile: a trigger, which the tile sizes to a column the width of its visual, a floor to stand on and a blank visual.
    /// A tile with a cost is locked, for sale through its lock canvas, and offers a building once
    /// bought; one without is a start tile.
    /// </summary>
    public static Tile MakeTile(GameObject parent, string id, Vector3 position, TileSpawner.TileType type, int woodCost)
    {
        GameObject go = parent != null ? Child(parent, "Tile " + id, position) : Prefab(id);
        go.tag = GlobalDefines.TAG_TILE;
        go.AddComponent<BoxCollider>().isTrigger = true;
        GameObject floor = Child(go, "Floor", new Vector3(0f, -0.5f, 0f));
        floor.tag = GlobalDefines.TAG_TILE_FLOOR;
        floor.AddComponent<BoxCollider>().size = new Vector3(GlobalDefines.TILE_SIZE, 1f, GlobalDefines.TILE_SIZE);
        Mesh mesh = new Mesh { name = "TilePlaceholder", bounds = new Bounds(Vector3.zero, new Vector3(GlobalDefines.TILE_SIZE, 1f, GlobalDefines.TILE_SIZE)) };
        GameObject visual = Child(go, "Visual", Vector3.zero);
        visual.AddComponent<MeshFilter>().sharedMesh = mesh;
        visual.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Tile" };
        Tile tile = go.AddComponent<Tile>();
        Set(tile, ("_id", id), ("_tileType", type), ("_unlocked", Child(go, "Unlocked", Vector3.zero)),
            ("_resourceRequirements", woodCost > 0 ? new[] { new Tile.ResourceRequirement { _resourceType = GlobalDefines.EResourceType.WOOD, _amount = woodCost } } : new Tile.ResourceRequirement[0]));
        if (woodCost > 0)
        {
            tile._spawnedType = TileSpawner.SpawnType.All;
            var rows = new TileLocked.ResourceElement[3];
            GameObject canvas = Child(go, "LockCanvas", Vector3.up);
            for (int i = 0; i < rows.Length; ++i)
                rows[i] = Fill(new TileLocked.ResourceElement(), canvas);
            Set(tile, ("_tileLocked", Fill(canvas.AddComponent<TileLocked>(), ("_elements", rows))), ("_tileSpawner", Fill(go.AddComponent<TileSpawner>())));
        }
        return tile;
    }

    /// <summary> A character prefab: the script, a nav agent, a collider and a blank visual with its animator. </summary>
    private static GameObject Character<T>(string name, string tag, float speed) where T : CharacterBase
    {
        GameObject go = Prefab(name);
        go.tag = tag;
        go.AddComponent<NavMeshAgent>().speed = speed;
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 0.5f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        GameObject visual = Child(go, "Visual", new Vector3(0f, -0.65f, 0f));
        visual.AddComponent<Animator>();
        visual.AddComponent<SkinnedMeshRenderer>();
        Fill(go.AddComponent<T>(), ("_moveSpeed", speed), ("_visual", visual.transform), ("_maxHealth", 100));
        return go;
    }

    private static GameManager.BlueprintParams Blueprint(string name, TileSpawner.TileType type, Type building)
    {
        Tile tile = MakeTile(null, name, Vector3.zero, type, 0);
        Fill((Component)tile.gameObject.AddComponent(building));
        tile._workbenchAttributes = new Tile.BlueprintAttributes { _workbenchName = name, _workbenchIcon = Icon(name) };
        return new GameManager.BlueprintParams { _prefab = tile.gameObject, _icon = Icon(name), _resources = new[] { new Tile.ResourceRequirement { _amount = 5 } } };
    }

    /// <summary>
    /// The jet engine building, among the movement tiles: it speeds the raft up by half again, its
    /// exhaust animated while the raft moves.
    /// </summary>
    private static GameManager.BlueprintParams JetEngineBlueprint()
    {
        GameManager.BlueprintParams jet = Blueprint("JetEngine", TileSpawner.TileType.JetEngine, typeof(JetEngine));
        Set(jet._prefab.GetComponent<JetEngine>(), ("_raftSpeedMultiplier", 1.5f));
        jet._prefab.AddComponent<Animator>();
        jet._prefab.AddComponent<JetEngine_Controller>();
        return jet;
    }

    /// <summary> The blueprints of a kind, each prefab's tile of that spawn type, so a building saved on a tile comes back as it. </summary>
    private static System.Collections.Generic.List<GameManager.BlueprintParams> Blueprints(TileSpawner.SpawnType spawnType, params GameManager.BlueprintParams[] blueprints)
    {
        foreach (GameManager.BlueprintParams blueprint in blueprints)
            blueprint._prefab.GetComponent<Tile>()._spawnedType = spawnType;
        return new System.Collections.Generic.List<GameManager.BlueprintParams>(blueprints);
    }

    /// <summary>
    /// The gathering buildings: the claw (three pickups at most, of any resource alike), the magnet
    /// (bought at the workbench), the wood and metal farms that helpers work, and the tree farm.
    /// </summary>
    private static GameManager.BlueprintParams[] CollectionBlueprints()
    {
        GameManager.BlueprintParams claw = Blueprint("Claw", TileSpawner.TileType.Claw, typeof(Claw));
        var items = new Claw.ResourceItem[(int)GlobalDefines.EResourceType.NUM_RESOURCES];
        for (int i = 0; i < items.Length; ++i)
            items[i] = new Claw.ResourceItem { _resourceType = (GlobalDefines.EResourceType)i, _chance = 1 };
        Set(claw._prefab.GetComponent<Claw>(), ("_capacity", 3), ("_interval", 5f), ("_resourceItems", items));
        GameManager.BlueprintParams magnet = Blueprint("Magnet", TileSpawner.TileType.Magnet, typeof(Magnet));
        Set(magnet._prefab.GetComponent<Magnet>(), ("_capacity", 3));
        GameManager.BlueprintParams woodFarm = Blueprint("WoodFarm", TileSpawner.TileType.WoodFarm, typeof(WoodFarm));
        GameManager.BlueprintParams metalFarm = Blueprint("MetalFarm", TileSpawner.TileType.MetalFarm, typeof(MetalFarm));
        foreach (GameManager.BlueprintParams farm in new[] { woodFarm, metalFarm })
        {
            Component building = farm._prefab.GetComponent(farm == woodFarm ? typeof(WoodFarm) : typeof(MetalFarm));
            Set(building, ("_capacity", 5));
            Child(farm._prefab.transform.Find("_dust").gameObject, "Puff", Vector3.zero);
        }
        GameManager.BlueprintParams treeFarm = Blueprint("TreeFarm", TileSpawner.TileType.Tree, typeof(TreeWoodSpawner));
        return new[] { claw, magnet, woodFarm, metalFarm, treeFarm };
    }

    /// <summary> A pickup is found by the hook through its collider, on the layer that the hook searches. </summary>
    private static void PickupCollider(GameObject pickup)
    {
        pickup.layer = LayerMask.NameToLayer("Pickupable");
        pickup.AddComponent<SphereCollider>().isTrigger = true;
    }

    /// <summary>
    /// Resources floating in the water off the raft's right side, as the biome holds them, within
    /// the hook's reach from the raft's front right corner.
    /// </summary>
    private static void FloatingResources(GameManager.ResourceParams[] resources)
    {
        Vector3[] positions = { new Vector3(12f, 0f, 12f), new Vector3(13f, 0f, 15f), new Vector3(11f, 0f, 17f) };
        for (int i = 0; i < positions.Length; ++i)
        {
            GameObject pickup = UnityEngine.Object.Instantiate(resources[i % resources.Length]._prefabPool._pUsingPrefab);
            pickup.name = "Floating " + resources[i % resources.Length]._resourceType;
            pickup.transform.position = positions[i];
        }
    }

    /// <summary>
    /// Props on the water ahead of the raft's start, culled while off screen: a rock whose material a
    /// weak phone swaps through the low-fidelity table, and a palm that it swaps for its low-fidelity
    /// model. A weak phone also goes without the follow camera's shake.
    /// </summary>
    private static void BuildProps(GameManager.CameraParams[] cameras)
    {
        Material rockMaterial = new Material((Shader)null) { name = "Rock" };
        LowFidelityMaterialLookUp table = ScriptableObject.CreateInstance<LowFidelityMaterialLookUp>();
        Set(table, ("_rows", new[] { new LowFidelityMaterialLookUp.Row { _normalMaterial = rockMaterial, _loFiMaterial = new Material((Shader)null) { name = "RockLowFidelity" } } }));
        Resources.Register("LowFidelityMaterialLookUp", table);

        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(-4f, 0f, 20f);
        Child(rock, "Visual", Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = rockMaterial;
        Set(rock.AddComponent<LowFidelityMaterialSwap>(), ("_affectChildren", true));
        GameObject palm = new GameObject("Palm");
        palm.transform.position = new Vector3(4f, 0f, 18f);
        SwapGameObjectOnLowFidelity swap = palm.AddComponent<SwapGameObjectOnLowFidelity>();
        swap.originalGO = Child(palm, "Visual", Vector3.zero, typeof(MeshRenderer));
        swap.lowFiGO = Child(palm, "VisualLowFidelity", Vector3.zero, typeof(MeshRenderer));
        swap.lowFiGO.SetActive(false);
        foreach (GameObject prop in new[] { rock, palm })
            Set(prop.AddComponent<CullingGroupMember>(), ("_cullingRadius", 2f));

        CinemachineVirtualCamera follow = Array.Find(cameras, c => c._camera == GameManager.ECamera.FOLLOW)._virtualCamera;
        Set(follow.gameObject.AddComponent<DeactivateOnLowFidelity>(), ("_components", new MonoBehaviour[] { follow.GetComponent<CinemachineBasicMultiChannelPerlin>() }));
    }

    private static Chest ChestPrefab()
    {
        GameObject chest = Prefab("Chest");
        BoxCollider trigger = chest.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        return Fill(chest.AddComponent<Chest>(), ("_adPlacementID", "REWARD_VIDEO"));
    }

    private static GameObject RequirementPrefab()
    {
        GameObject row = Prefab("Requirement", typeof(RectTransform));
        row.AddComponent<ReactBounce>();
        Child(row, "Icon", Vector3.zero, typeof(RectTransform), typeof(Image));
        Child(row, "Amount", Vector3.zero, typeof(RectTransform), typeof(TextMeshProUGUI));
        return row;
    }

    /// <summary> An inactive row of the screen, which it copies for each entry it lists. </summary>
    private static GameObject Template<T>(GameObject screen, params (string field, object value)[] fields) where T : Component
    {
        GameObject go = Child(screen, typeof(T).Name, Vector3.zero, typeof(RectTransform));
        Fill(go.AddComponent<T>(), fields);
        go.SetActive(false);
        return go;
    }

    private static T Screen<T>(Canvas canvas, bool isLayer) where T : ScreenBase
    {
        GameObject go = Child(canvas.gameObject, typeof(T).Name, Vector3.zero, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
        return Set(go.AddComponent<T>(), ("_canvas", go.GetComponent<Canvas>()), ("_isLayer", isLayer));
    }

    #region placeholders
    private static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static PrefabPool Pool(GameObject parent, GameObject prefab, int size)
    {
        return Set(Child(parent, prefab.name + " Pool", Vector3.zero).AddComponent<PrefabPool>(), ("_usingPrefab", prefab), ("_size", size), ("_canExceedSize", true));
    }

    private static Sprite Icon(string name)
    {
        return new Sprite { name = name };
    }

    private static T Make<T>(string name, params (string, object)[] fields) where T : Component
    {
        return Set(new GameObject(name).AddComponent<T>(), fields);
    }

    private static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            EngineHost.SetField(target, field, value);
        return target;
    }

    /// <summary>
    /// Sets the fields given, then gives every serialized reference still empty a placeholder, as
    /// the prefab's Inspector would: a child object (with the engine or UI component the field
    /// names), a blank sprite, or an empty array. References to the game's scripts are set by hand.
    /// </summary>
    private static T Fill<T>(T target, params (string field, object value)[] fields) where T : Component
    {
        Set(target, fields);
        return Fill(target, target.gameObject);
    }

    private static T Fill<T>(T target, GameObject owner)
    {
        for (Type t = target.GetType(); t.Assembly == typeof(GameManager).Assembly && t != typeof(ScreenBase); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null)
                    continue;
                Type type = f.FieldType == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : f.FieldType;
                if (type == typeof(Sprite))
                    f.SetValue(target, Icon(f.Name));
                else if (type.IsArray)
                    f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (type == typeof(GameObject))
                    f.SetValue(target, Child(owner, f.Name, Vector3.zero));
                else if (type == typeof(Transform) || type == typeof(RectTransform))
                    f.SetValue(target, Child(owner, f.Name, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>());
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (type.Assembly != typeof(GameManager).Assembly || type == typeof(ReactBounce)))
                    f.SetValue(target, Child(owner, f.Name, Vector3.zero, typeof(RectTransform)).AddComponent(type));
                else if (type.Assembly == typeof(GameManager).Assembly && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null && !typeof(UnityEngine.Object).IsAssignableFrom(type))
                    f.SetValue(target, Fill(Activator.CreateInstance(type), owner));
            }
        }
        return target;
    }
    #endregion
}
