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

        // The device's fidelity, scored when it wakes, so before any low-fidelity user; a start-up target.
        GameObject fidelity = new GameObject("FidelityFacade");
        EngineHost.SetField(fidelity.AddComponent<InitialisationProxy>(), "_targetScript", fidelity.AddComponent<FidelityFacade>());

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
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
    }
}
