/*
 * Runs the program's ad code inside the test engine, checking each behaviour end to end: reward
 * videos, time-outs, interstitial pacing, the banner, the stored age, the remove-ads purchase, the
 * Nornemex adapter and the reward-video button. Start must run first in each test that uses the
 * scene: it resets the ad statics by reflection, registers the settings text, builds the first
 * scene's ads through Load, then fills _facade, _fakeAds and _project. The fake ad system answers
 * through panels drawn with GUI. Click finds a panel's OK button in GUI.Drawn and presses it with
 * the mouse for one stepped frame. Time moves only through EngineHost stepping, except where a
 * test sleeps the thread to pass a delay measured on the real clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PrinoLix.Ads;
using RenteVio.NornemexBelly;
using UnityEngine;
using WelneVio.Collections;
using Xunit;

/// <summary>
/// The ads as the first scene holds them, served by the fake ad system and answered by the test's
/// clicks on its panel.
/// </summary>
public class AdTests : EngineTest
{
    /// <summary>
    /// The tests rely on these numbers: a 1 s delay after the previous ad and 2 interstitials per
    /// session drive the pacing test, and the time-out test replaces the exact text
    /// "_fullScreenAdTimeOutSecs": 60. If that spacing changes, Replace quietly does nothing and
    /// the time-out stays at 60. CHEST is deliberately missing from the placements.
    /// </summary>
    private const string SETTINGS = @"{ ""_adPlacements"": [
        { ""_placementID"": ""INTERSTITIAL"", ""_adType"": 1, ""_supportedAdTypes"": [1] },
        { ""_placementID"": ""BANNER"", ""_adType"": 2, ""_supportedAdTypes"": [2] },
        { ""_placementID"": ""REWARD_VIDEO"", ""_adType"": 3, ""_supportedAdTypes"": [3], ""_prepareOnInit"": true } ],
        ""_interstitialSettings"": { ""_delayAfterPreviousAd"": 1, ""_perSessionMax"": 2, ""_perDayMax"": 5 },
        ""_fullScreenAdTimeOutSecs"": 60, ""_removeAdsPurchaseIDs"": [""remove_ads""] }";

    /// <summary>
    /// _facade, _fakeAds and _project are filled only by Start, so they are null in a test that
    /// never calls it, such as the adapter and button tests.
    /// </summary>
    private AdFacade _facade;
    private FakeAds _fakeAds;
    private ProjectAdFacade _project;

    public AdTests()
    {
        // xUnit builds a new instance for every test, so this runs before each one.
        Input.ResetInputAxes();
    }

    public override void Dispose()
    {
        base.Dispose();
        // The next program reads the project's own ad settings.
        SetStatic(typeof(AdFacade), "_sSettings", null);
    }

    /// <summary>A fresh start of the program: the ad statics as at launch, then the scene's ads, with short delays.</summary>
    private void Start(string settings = SETTINGS)
    {
        // Every writable static of the three types goes back to its default, zero for value types
        // and null for references. const and readonly fields are skipped because reflection cannot
        // set them.
        foreach (Type type in new[] { typeof(AdFacade), typeof(ProjectAdFacade), typeof(Purchaser) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        // The static initialisers' values (the runtime runs them once per process).
        SetStatic(typeof(AdFacade), "_isFtueActive", true);
        // The loop above nulled these, so they are rebuilt here, after it. The request tracker is
        // bound to the private static SetFtueActive through a delegate made by reflection.
        SetStatic(typeof(AdFacade), "_isFtueActiveRequests", new BooleanStateRequests((Action<bool>)Delegate.CreateDelegate(typeof(Action<bool>),
            typeof(AdFacade).GetMethod("SetFtueActive", BindingFlags.Static | BindingFlags.NonPublic))));
        // This is the compiler's backing field for the static auto-property _pInstance, so each
        // start gets a new Purchaser.
        SetStatic(typeof(Purchaser), "<_pInstance>k__BackingField", Activator.CreateInstance(typeof(Purchaser)));
        SetStatic(typeof(Purchaser), "purchaseStateRequests", new BooleanStateRequests());
        if (settings != null)
            Resources.Register("AdFacade", new TextAsset(settings));
        // The InitialisationManager is created before BuildAds, and the scene objects below are
        // looked up only after Load returns.
        Load(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            FirstScene.BuildAds();
        });
        _facade = UnityEngine.Object.FindObjectOfType<AdFacade>();
        _fakeAds = FakeAds._pInstance;
        _project = UnityEngine.Object.FindObjectOfType<ProjectAdFacade>();
        // Checking for interstitials every 0.5 s lets one appear well inside the 3 s windows that
        // InterstitialShows steps through.
        EngineHost.SetField(_project, "_checkShowInterstitialIntervalSecs", 0.5f);
        // This waits at most 30 frames. On failure the assertion message lists every error the
        // program logged.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 30), string.Join("\n", Debug.Errors));
    }

    private static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    private static bool IsDrawn(string text) { return GUI.Drawn.Any(c => c.text == text); }

    /// <summary>Steps until the panel shows its text, then clicks its OK button; false if it never showed.</summary>
    private static bool Click(string panel, int maxFrames = 60)
    {
        // If the panel never appears, nothing is clicked, so a false result means the panel never
        // showed.
        if (!EngineHost.StepUntil(() => IsDrawn(panel), maxFrames))
            return false;
        // Last picks the most recently drawn OK button, which belongs to the topmost panel. GUI
        // rects count y downward from the top, while the mouse counts upward from the bottom, so
        // the y value is flipped. For example, on a 1920-pixel screen, a button centred at y 100
        // gives a mouse y of 1820.
        Vector2 at = GUI.Drawn.Last(c => c.text == "OK").rect.center;
        Input.mousePosition = new Vector3(at.x, Screen.height - at.y, 0f);
        // The button is held for exactly one stepped frame, then released, which makes a single
        // click.
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        return true;
    }

    /// <summary>
    /// Returns null if no result arrives within 60 frames. When toTheEnd is false, only the first
    /// panel is closed, so the result comes from the fake system's fallback.
    /// </summary>
    private static bool? WatchRewardVideo(bool toTheEnd)
    {
        bool? rewarded = null;
        ProjectAdFacade.ShowRewardVideoAd("REWARD_VIDEO", r => rewarded = r);
        Assert.True(Click("Show Reward Video Ad (OK)"));
        if (toTheEnd)
            Assert.True(Click("Rewarded! (OK)"));
        EngineHost.StepUntil(() => rewarded != null, 60);
        return rewarded;
    }

    private bool InterstitialShows(float seconds)
    {
        // Seconds are turned into whole frames, rounding up. For example, with a FrameStep of 0.1
        // s, 3 s becomes 30 frames.
        return EngineHost.StepUntil(() => _fakeAds._pInterstitialShowing, Mathf.CeilToInt(seconds / EngineHost.FrameStep));
    }

    [Fact]
    public void ARewardVideoWatchedToTheEndRewardsAndOneClosedEarlyDoesNot()
    {
        Start();
        // Blocking interstitials keeps their panel from competing with the reward video's panels.
        ProjectAdFacade.BlockInterstitials(this);
        bool? rewarded = null;
        ProjectAdFacade.ShowRewardVideoAd("REWARD_VIDEO", r => rewarded = r);
        Assert.True(EngineHost.StepUntil(() => _facade._pIsShowingFullScreenAd, 60));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(SoundManager.Mute);
        Assert.True(Click("Show Reward Video Ad (OK)"));
        // No reward is given yet: it arrives only after the "Rewarded!" panel is closed.
        Assert.Null(rewarded);
        Assert.True(Click("Rewarded! (OK)"));
        // One more frame lets the result callback run.
        EngineHost.Step();
        Assert.True(rewarded);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(SoundManager.Mute);

        // Closed after the video: no "Rewarded!" within the fallback time.
        Assert.False(WatchRewardVideo(false));
        Assert.False(_facade._pIsShowingFullScreenAd);

        // No internet, or a placement no system serves: no ad, no reward.
        Application.internetReachability = NetworkReachability.NotReachable;
        // With no reachability, the answer is false at once, without any stepping.
        ProjectAdFacade.ShowRewardVideoAd("REWARD_VIDEO", r => rewarded = r);
        Assert.False(rewarded);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        rewarded = null;
        // CHEST is not among the placements in SETTINGS.
        ProjectAdFacade.ShowRewardVideoAd("CHEST", r => rewarded = r);
        Assert.False(rewarded);
    }

    [Fact]
    public void AFullScreenAdThatNeverEndsGivesTheGameBackAfterTheTimeOut()
    {
        Start(SETTINGS.Replace("\"_fullScreenAdTimeOutSecs\": 60", "\"_fullScreenAdTimeOutSecs\": 2"));
        ProjectAdFacade.BlockInterstitials(this);
        ProjectAdFacade.ShowRewardVideoAd("REWARD_VIDEO", r => { });
        Assert.True(EngineHost.StepUntil(() => _facade._pIsShowingFullScreenAd, 60));
        Assert.Equal(0f, Time.timeScale);

        // This gives 90 frames for the 2 s time-out to end the ad, which restores time and sound.
        Assert.True(EngineHost.StepUntil(() => !_facade._pIsShowingFullScreenAd, 90));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(SoundManager.Mute);
    }

    [Fact]
    public void InterstitialsArePacedLimitedPerSessionAndBlockedByARequest()
    {
        Start();
        // An active FTUE keeps interstitials from showing.
        ProjectAdFacade.SetFtueActive(true);
        Assert.False(InterstitialShows(3f));
        ProjectAdFacade.SetFtueActive(false);
        object blocker = new object();
        ProjectAdFacade.BlockInterstitials(blocker);
        Assert.False(InterstitialShows(3f));
        ProjectAdFacade.UnblockInterstitials(blocker);

        Assert.True(InterstitialShows(3f));
        Assert.True(Click("Show Interstitial Ad (OK)"));
        // Directly after an ad, the 1 s _delayAfterPreviousAd still holds, even across 3 s of
        // stepped frames.
        Assert.False(InterstitialShows(3f));

        // Sleeping 1.1 s of real time is what passes that delay here.
        Thread.Sleep(1100);
        Assert.True(InterstitialShows(3f));
        Assert.True(Click("Show Interstitial Ad (OK)"));

        Thread.Sleep(1100);
        // This third attempt is refused, since _perSessionMax is 2.
        Assert.False(InterstitialShows(3f));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheBannerFromLaunchIsShownAndHidden()
    {
        Start();
        Assert.True(EngineHost.StepUntil(() => IsDrawn("Banner"), 60));
        // The banner is drawn 1080 wide and 160 tall, at the top-left corner.
        Assert.Equal(new Rect(0, 0, 1080, 160), GUI.Drawn.First(c => c.text == "Banner").rect);

        ProjectAdFacade.HideBanner();
        // Two frames are stepped before checking that the banner is gone.
        EngineHost.Step(2);
        Assert.False(IsDrawn("Banner"));
        ProjectAdFacade.ShowBanner();
        Assert.True(EngineHost.StepUntil(() => IsDrawn("Banner"), 5));
    }

    [Fact]
    public void TheStoredAgeIsReadAtStartUntilItExpires()
    {
        Start();
        Assert.False(AdFacade._pHasUserAge);
        // 15 is the oldest child age on Android.
        AdFacade.SetAge(15);
        Assert.False(AdFacade._pIsPlayerAdultAge);
        AdFacade.SetAge(20);
        // Quit followed by Reset and Start makes a new launch that reads the age of 20 back from
        // PlayerPrefs.
        EngineHost.Quit();
        EngineHost.Reset();
        Start();
        Assert.Equal(20, AdFacade._pUserAge);
        Assert.True(AdFacade._pIsPlayerAdultAge);

        // Saved 31 days ago: the age is not loaded, and consent is answered without it, as for a child.
        var record = new JSONObjectNode();
        // The record is written in the form AdFacade reads back under AF_UA: "time" as round-trip
        // "o" text, plus the age. AF_PAC is deleted so the consent answer must come from the
        // loaded age alone.
        record.CreateChild("time", DateTime.Now.AddDays(-1));
        record.CreateChild("hasPlayerAge", 20);
        var text = new StringWriter();
        new WelneVio.JsonSerializer().Write(record, text);
        PlayerPrefs.SetString("AF_UA", text.ToString());
        PlayerPrefs.DeleteKey("AF_PAC");
        EngineHost.Quit();
        EngineHost.Reset();
        Start();
        Assert.False(AdFacade._pHasUserAge);
        Assert.True(AdFacade._pHasPersonalizedAdConsentAnswer);
        Assert.False(AdFacade._pHasPersonalizedAdConsent);
    }

    [Fact]
    public void ARemoveAdsPurchaseStopsInterstitials()
    {
        Start();
        Assert.False(_facade._pHaveAdsBeenRemoved);

        // "other" is not among _removeAdsPurchaseIDs, so it removes nothing.
        Purchaser._pInstance.GrantProduct("other");
        Assert.False(_facade._pHaveAdsBeenRemoved);
        Purchaser._pInstance.GrantProduct("remove_ads");
        Assert.True(_facade._pHaveAdsBeenRemoved);
        Assert.False(InterstitialShows(3f));

        // Restored at the next start from the store's record.
        EngineHost.Reset();
        Start();
        Assert.False(_facade._pHaveAdsBeenRemoved);
        Purchaser._pInstance.GrantProduct("remove_ads", true);
        Assert.True(_facade._pHaveAdsBeenRemoved);
    }

    [Fact]
    public void TheNornemexAdapterHasNoFillAndItsSdkEventsReachAnalytics()
    {
        AdSystem_Nornemex adapter = null;
        // The adapter is built on its own, without Start. Its banner position is set inside Load.
        Load(() =>
        {
            adapter = new GameObject("Nornemex").AddComponent<AdSystem_Nornemex>();
            EngineHost.SetField(adapter, "_bannerPos", BannerPosition.BOTTOM);
        });
        IAdSystem adSystem = adapter;
        var placement = new AdPlacementDefinition();
        EngineHost.SetField(placement, "_placementID", "REWARD_VIDEO");
        EngineHost.SetField(placement, "_adType", EAdType.REWARD_VIDEO);
        EAdResult result = EAdResult.NULL;
        Assert.False(adSystem.IsAdTypeSupported(EAdType.REWARD_VIDEO));
        Assert.False(adSystem.LoadAd(placement));
        // The adapter answers ERROR_NO_AD through the callback, synchronously, while ShowAd
        // returns false.
        Assert.False(adSystem.ShowAd(placement, r => result = r));
        Assert.Equal(EAdResult.ERROR_NO_AD, result);
        Assert.False(adSystem.IsAdReady(placement));

        var tracked = new List<string>();
        // Only log lines starting with "[Analytics]" are kept.
        Action<string, string, LogType> onLog = (message, trace, type) => { if (message.StartsWith("[Analytics]")) tracked.Add(message); };
        Debug.LogMessageReceived += onLog;
        RaiseSdkEvent("OnRewardedVideoAvailabilityChanged", true, "REWARD_VIDEO");
        RaiseSdkEvent("OnRewardedVideoAdStarted", "REWARD_VIDEO");
        RaiseSdkEvent("OnInterstitialAdShowFailed", "INTERSTITIAL");
        // Once the adapter is destroyed and a frame has passed, the banner click yields nothing.
        // That is why only three lines are expected.
        UnityEngine.Object.Destroy(adapter.gameObject);
        EngineHost.Step();
        RaiseSdkEvent("OnBannerAdClicked", "BANNER");
        Debug.LogMessageReceived -= onLog;

        // Each expected line ends in two spaces and must match exactly.
        Assert.Equal(new[]
        {
            "[Analytics] TrackAd Nornemex (AdSystem_Nornemex) REWARD Loaded REWARD_VIDEO  ",
            "[Analytics] TrackAd Nornemex (AdSystem_Nornemex) REWARD Show REWARD_VIDEO  ",
            "[Analytics] TrackAd Nornemex (AdSystem_Nornemex) INTERSTITIAL FailedShow INTERSTITIAL  "
        }, tracked);
    }

    /// <summary>The caller's ad handler: answers each show with the result the test gives it, or at once with Answer.</summary>
    private class ButtonAdHandler : RewardVideoAdButtonHelper.IRewardVideoAdHandler
    {
        /// <summary>
        /// Placement holds the last placement shown, and Pending holds the last callback. When
        /// Answer is set, it is delivered inside ShowRewardVideoAd itself.
        /// </summary>
        public string Placement;
        public DAdResultCallback Pending;
        public EAdResult? Answer;
        public bool IsRewardVideoAdReady(string placementID) { return true; }
        public void ShowRewardVideoAd(string placementID, DAdResultCallback onResult)
        {
            Placement = placementID;
            Pending = onResult;
            if (Answer != null)
                onResult(Answer.Value);
        }
    }

    [Fact]
    public void TheRewardVideoButtonShowsOneAdPerPressAndHandsOnItsResult()
    {
        var handler = new ButtonAdHandler();
        RewardVideoAdButtonHelper.SetRewardVideoAdHandler(handler);
        RewardVideoAdButtonHelper button = null;
        Load(() => button = Make<RewardVideoAdButtonHelper>("RvButton", ("_placementID", "REWARD_VIDEO")));
        button.Setup("chest", useFTUEMode: true);
        button.Initialize();
        var results = new List<EAdResult>();
        // The caller's own script does the button's onClick.
        button._pButton.onClick.AddListener(() => button.OnButtonPressed(results.Add));
        Assert.True(button._pButton.interactable);

        button._pButton.onClick.Invoke();
        Assert.Equal("REWARD_VIDEO", handler.Placement);
        // The button stays non-interactable while the ad's result is pending.
        Assert.False(button._pButton.interactable);
        handler.Pending(EAdResult.OK_COMPLETED);
        Assert.Equal(new[] { EAdResult.OK_COMPLETED }, results);

        // A handler with no ad answers at once; the next press still shows one.
        handler.Answer = EAdResult.ERROR_NO_AD;
        // This press gets ERROR_NO_AD at once, and the next press still reaches the handler and
        // stores a new Pending.
        button.OnButtonPressed(results.Add);
        handler.Answer = null;
        button.OnButtonPressed(results.Add);
        handler.Pending(EAdResult.OK_COMPLETED);
        Assert.Equal(new[] { EAdResult.OK_COMPLETED, EAdResult.ERROR_NO_AD, EAdResult.OK_COMPLETED }, results);
    }

    /// <summary>Plays the SDK raising one of its events.</summary>
    private static void RaiseSdkEvent(string name, params object[] args)
    {
        // This reads the static backing field of an event on NornemexBellyEvents. It is null when
        // nothing has subscribed, and then nothing is raised. The args passed must match the
        // delegate's parameters in number and type, or DynamicInvoke throws.
        var handlers = (Delegate)typeof(NornemexBellyEvents).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        handlers?.DynamicInvoke(args);
    }
}
