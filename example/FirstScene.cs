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

        GameObject firstLaunch = new GameObject("FirstLaunchChecker");
        EngineHost.SetField(firstLaunch.AddComponent<InitialisationProxy>(), "_targetScript", firstLaunch.AddComponent<PrinoLix.FirstLaunchChecker>());
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
    }
}
