using PrinoLix.Ads;
using UnityEngine;

/// <summary>
/// The game's first scene, as its scene file would hold it: the objects, their components and the
/// values set on their serialized fields. Art is left out; what the scripts reference gets a blank
/// placeholder.
/// </summary>
public static class FirstScene
{
    public const string NAME = "Main";

    public static void Load()
    {
        EngineHost.LoadScene(NAME, Build);
    }

    private static void Build()
    {
        new GameObject("InitialisationManager").AddComponent<InitialisationManager>();

        SetScreenSleepTimeout sleep = new GameObject("SetScreenSleepTimeout").AddComponent<SetScreenSleepTimeout>();
        EngineHost.SetField(sleep, "_sleepTimeout", SetScreenSleepTimeout.ESleepTimeout.NEVER_SLEEP);

        BuildAds();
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
