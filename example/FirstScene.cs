using PrinoLix;
using PrinoLix.Ads;
using UnityEngine;

/// <summary>
/// The game's first scene, as its scene file would hold it: the objects, their components and the
/// values set on their serialized fields. Art is left out; what the scripts reference gets a blank
/// placeholder.
/// </summary>
public static class FirstScene
{
    public const string NAME = GlobalDefines.GAME_SCENE_NAME;

    /// <summary> Registers the build's scenes, as its build settings list them, and loads the first. </summary>
    public static void Load()
    {
        EngineHost.RegisterScene(NAME, Build);
        EngineHost.RegisterScene(GlobalDefines.EMPTY_SCENE_NAME, () => { });
        EngineHost.LoadScene(NAME, Build);
    }

    private static void Build()
    {
        new GameObject("InitialisationManager").AddComponent<InitialisationManager>();

        // The device's fidelity, scored when it wakes, so before any low-fidelity user; a start-up target.
        GameObject fidelity = new GameObject("FidelityFacade");
        EngineHost.SetField(fidelity.AddComponent<InitialisationProxy>(), "_targetScript", fidelity.AddComponent<FidelityFacade>());
        EngineHost.SetField(fidelity.GetComponent<FidelityFacade>(), "_lowFidelityQuality", "Low");

        // The screen manager with its canvases, the back button, and the first screen under the canvas.
        new GameObject("BackButtonHandler").AddComponent<BackButtonHandler>();
        Canvas mainCanvas = new GameObject("MainCanvas", typeof(RectTransform)).AddComponent<Canvas>();
        Canvas secondaryCanvas = new GameObject("SecondaryCanvas", typeof(RectTransform)).AddComponent<Canvas>();
        ScreenFacade screens = new GameObject("ScreenFacade").AddComponent<ScreenFacade>();
        EngineHost.SetField(screens, "_uguiMainCanvas", mainCanvas);
        EngineHost.SetField(screens, "_secondaryCanvas", secondaryCanvas);
        EngineHost.SetField(screens, "_screenFlowCountMax", 4);
        var loading = new GameObject("ScreenLoading", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
        loading.transform.SetParent(mainCanvas.transform, false);
        EngineHost.SetField(loading.AddComponent<ScreenLoading>(), "_canvas", loading.GetComponent<Canvas>());
        ScreenFlowInit screenFlowInit = new GameObject("ScreenFlowInit").AddComponent<ScreenFlowInit>();
        EngineHost.SetField(screenFlowInit, "_screenName", "ScreenLoading");

        SetScreenSleepTimeout sleep = new GameObject("SetScreenSleepTimeout").AddComponent<SetScreenSleepTimeout>();
        EngineHost.SetField(sleep, "_sleepTimeout", SetScreenSleepTimeout.ESleepTimeout.NEVER_SLEEP);

        GameObject firstLaunch = new GameObject("FirstLaunchChecker");
        EngineHost.SetField(firstLaunch.AddComponent<InitialisationProxy>(), "_targetScript", firstLaunch.AddComponent<PrinoLix.FirstLaunchChecker>());
        PrinoLix.InternetTime internetTime = new GameObject("InternetTime").AddComponent<PrinoLix.InternetTime>();
        EngineHost.SetField(internetTime, "_serverTimeSyncPeriodSecs", 300f);
        EngineHost.SetField(internetTime, "_initWaitTimeout", 5f);
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
        BuildAds();
        BuildAppEvents();
        GameScene.Build(mainCamera.GetComponent<Camera>(), mainCanvas);
    }

    /// <summary>
    /// The app's open and close events, and the session events' object as the project's Resources
    /// hold it: it makes itself from there when first subscribed to.
    /// </summary>
    public static void BuildAppEvents()
    {
        new GameObject("AppOpenCloseEvents").AddComponent<AppOpenCloseEvents>();
        Resources.Register("AppSessionEvents", EngineHost.CreatePrefab("AppSessionEvents").AddComponent<AppSessionEvents>());
    }

    /// <summary>
    /// The ad start-up steps: tracking permission, then AdFacade over the fake ad system (no ad SDK
    /// is in this build), then the game's own ad entry, which asks for a banner from launch.
    /// </summary>
    public static void BuildAds()
    {
        new GameObject("iOSAppTrackingFacade").AddComponent<iOSAppTrackingFacade>();

        GameObject adSystems = new GameObject("FakeAds");
        FakeAds fakeAds = adSystems.AddComponent<FakeAds>();
        EngineHost.SetField(fakeAds, "_adPrepareTime", 0.5f);
        EngineHost.SetField(fakeAds, "_bannerTexture", new Texture2D(1080, 160) { name = "Banner" });
        EngineHost.SetField(adSystems.AddComponent<AdSystem_FakeAds>(), "_fakeAdsOnDevice", true);

        EngineHost.SetField(new GameObject("AdFacade").AddComponent<AdFacade>(), "_mainAdSystems", new[] { adSystems });

        ProjectAdFacade projectAdFacade = new GameObject("ProjectAdFacade").AddComponent<ProjectAdFacade>();
        EngineHost.SetField(projectAdFacade, "_checkShowInterstitialIntervalSecs", 30f);
        EngineHost.SetField(projectAdFacade, "_showBannerOnLaunch", true);
    }
}
