using System.Collections.Generic;
using System.Linq;
using PrinoLix;
using PrinoLix.Ads;
using UnityEngine;
using Xunit;

/// <summary>
/// The app around the levels: a level load is no app restart, and the ads go on across it, wait for
/// the tutorial's end, go with remove-ads, and get the stored age's consent at launch.
/// </summary>
public class AppAcrossLevelsTests : GameTest
{
    private static bool IsDrawn(string text) { return GUI.Drawn.Any(c => c.text == text); }

    [Fact]
    public void ADeathAndANewLevelAreNoAppRestartAndTheAdsGoOnAcrossThem()
    {
        var events = new List<string>();
        System.Action open = () => events.Add("open"), close = () => events.Add("close"), resume = () => events.Add("resume"), end = () => events.Add("end");
        AppOpenCloseEvents._pOnAppOpen += open;
        AppOpenCloseEvents._pOnAppClose += close;
        AppSessionEvents._pOnResumeSession += resume;
        AppSessionEvents._pOnEndSession += end;
        SkipOpening();
        events.Clear();
        System.Action<string, string, LogType> onLog = (message, trace, type) => { if (message.Contains("Starting") && message.Contains("AdFacade")) events.Add(message); };
        Debug.LogMessageReceived += onLog;

        // Killed, the level starts again; then the next level loads.
        ThePlayer.TakeDamage(1000, null);
        StepUntilLoaded();
        EngineHost.Step();
        LoadNextLevel();
        Debug.LogMessageReceived -= onLog;
        // Nor do the ads start up again.
        Assert.Empty(events);
        Assert.True(EngineHost.StepUntil(() => IsDrawn("Banner"), 30));

        // A rewarded video that fails (no internet) gives nothing and lets the game go on; one watched to the end rewards.
        ScreenOverlayWorkbench.Instance.ShowScreen();
        WorkbenchItem item = ScreenOverlayWorkbench.Instance.GetComponentsInChildren<WorkbenchItem>().Single(i => i._titleText.text == "HBDTrap");
        UnityEngine.UI.Button watchAd = item._watchAdObj.GetComponent<UnityEngine.UI.Button>();
        Assert.True(EngineHost.StepUntil(() => item._watchAdObj.activeSelf, 150));
        FailAd(() => watchAd.onClick.Invoke());
        EngineHost.Step();
        Assert.False(AdFacade._pInstance._pIsShowingFullScreenAd);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ScreenOverlayWorkbench.IsBluePrintPurchased("HBDTrap"));
        watchAd.onClick.Invoke();
        WatchAd();
        Assert.True(ScreenOverlayWorkbench.IsBluePrintPurchased("HBDTrap"));

        // The app closes, and its session ends, at the quit.
        EngineHost.Quit();
        Assert.Equal(new[] { "close", "end" }, events.OrderBy(e => e));
        AppOpenCloseEvents._pOnAppOpen -= open;
        AppOpenCloseEvents._pOnAppClose -= close;
        AppSessionEvents._pOnResumeSession -= resume;
        AppSessionEvents._pOnEndSession -= end;
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void InterstitialsWaitForTheTutorialLevelsEnd()
    {
        Assert.True(GameManager._pIsFtue);
        Assert.True(AdFacade._pInstance._pIsInterstitialAdBlocked);
        Assert.False(AdFacade._pInstance._pHaveInterstitialsBeenActivated);
        SkipOpening();
        EngineHost.Step();
        GameManager.SwitchGameState(GameManager.EGameState.LOAD_NEXT_LEVEL);
        StepUntilLoaded();
        Assert.False(AdFacade._pInstance._pIsInterstitialAdBlocked);
        Assert.True(AdFacade._pInstance._pHaveInterstitialsBeenActivated);
    }

    [Fact]
    public void RemovedAdsTakeTheBannerAway()
    {
        Assert.True(EngineHost.StepUntil(() => IsDrawn("Banner"), 30));
        Purchaser._pInstance.GrantProduct("remove_ads");
        EngineHost.Step(2);
        Assert.False(IsDrawn("Banner"));
    }

    [Fact]
    public void AStoredAgeGivesTheAdSdkItsConsentAtLaunch()
    {
        AdFacade.SetAge(25);
        // The next launch's SDK starts with no consent.
        MaxSdk.SetHasUserConsent(false);
        Restart();
        Assert.True((bool)typeof(MaxSdk).GetField("_hasUserConsent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
    }
}
