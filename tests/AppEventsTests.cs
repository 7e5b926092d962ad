using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using PrinoLix;
using PrinoLix.Ads;
using PrinoLix.SaveData;
using UnityEngine;
using Xunit;

/// <summary>
/// App open and close events, sessions, and timers that run on while the app is closed, with the
/// first scene's objects. A restart is a fresh start of the program over the same saved data.
/// </summary>
public class AppEventsTests : EngineTest
{
    private const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    private readonly List<string> _events = new List<string>();

    /// <summary>The statics as the runtime sets them at launch; a cached preference is read again.</summary>
    private static void ResetStatics()
    {
        foreach (Type type in new[] { typeof(AppOpenCloseEvents), typeof(AppSessionEvents), typeof(SafeTimer), typeof(SaveDataFacade) })
        {
            foreach (FieldInfo field in type.GetFields(STATIC))
            {
                object value = field.GetValue(null);
                FieldInfo cached = value?.GetType().GetField("_hasValue", BindingFlags.Instance | BindingFlags.NonPublic);
                cached?.SetValue(value, false);
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, cached != null ? value : field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        typeof(SafeTimer).GetField("_wasAppJustResumed", STATIC).SetValue(null, true);
    }

    /// <summary>A fresh start of the program: the scene loads, and the test listens to the events.</summary>
    private void Start(Action build = null)
    {
        ResetStatics();
        _events.Clear();
        Load(build ?? FirstScene.BuildAppEvents);
        AppOpenCloseEvents._pOnAppOpen += () => _events.Add("open");
        AppOpenCloseEvents._pOnAppClose += () => _events.Add("close");
        AppSessionEvents._pOnBeginSession += () => _events.Add("begin");
        AppSessionEvents._pOnResumeSession += () => _events.Add("resume");
        AppSessionEvents._pOnEndSession += () => _events.Add("end");
    }

    public override void Dispose()
    {
        base.Dispose();
        ResetStatics();
    }

    [Fact]
    public void TheAppOpensAndClosesWithItsOpenAndClosedTimes()
    {
        Start();
        EngineHost.Step();
        Assert.Equal(new[] { "open", "begin" }, _events);
        Assert.False(AppOpenCloseEvents._pHasAppClosedTime);

        EngineHost.StepSeconds(2f);
        Assert.InRange(AppOpenCloseEvents._pAppOpenTimeSpan.TotalSeconds, 1.95, 2.05);

        // Focus goes with the pause, as on a phone: one close.
        EngineHost.SendToAll("OnApplicationFocus", false);
        EngineHost.SendToAll("OnApplicationPause", true);
        Assert.Equal(new[] { "open", "begin", "close" }, _events);
        Assert.True(AppOpenCloseEvents._pHasAppClosedTime);
        double openSecs = AppOpenCloseEvents._pAppOpenTimeSpan.TotalSeconds;

        // Closed for a tenth of a second; the frame that resumes is not open time.
        Thread.Sleep(100);
        EngineHost.SendToAll("OnApplicationPause", false);
        TimeSpan closed = TimeSpan.Zero;
        AppOpenCloseEvents._pOnAppOpen += () => closed = AppOpenCloseEvents._pAppClosedTimeSpan;
        EngineHost.Step();
        Assert.Equal("open", _events[^1]);
        Assert.InRange(closed.TotalSeconds, 0.1, 5);
        Assert.Equal(openSecs, AppOpenCloseEvents._pAppOpenTimeSpan.TotalSeconds);

        // A pause, then the quit: one close; the session ends.
        EngineHost.SendToAll("OnApplicationPause", true);
        EngineHost.Quit();
        Assert.Equal(new[] { "open", "begin", "close", "open", "close", "end" }, _events);
    }

    [Fact]
    public void ClosesForAFullScreenAdAPurchaseOrAnotherAppAreIgnored()
    {
        Start(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            FirstScene.BuildAds();
            FirstScene.BuildAppEvents();
        });
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 30));
        _events.Clear();

        Purchaser.purchaseStateRequests.RequestBooleanState(this, true);
        Assert.False(CloseAndOpen());
        Purchaser.purchaseStateRequests.RequestBooleanState(this, false);

        ExternalApplication._pCurrAppId = "com.other.app";
        Assert.False(CloseAndOpen());
        ExternalApplication._pCurrAppId = Application.identifier;
        Assert.Empty(_events);
        Assert.True(CloseAndOpen());
        Assert.Equal(new[] { "close", "open" }, _events);

        ProjectAdFacade.ShowRewardVideoAd("REWARD_VIDEO", rewarded => { });
        Assert.True(EngineHost.StepUntil(() => AdFacade._pInstance._pIsShowingFullScreenAd, 60));
        Assert.False(CloseAndOpen());
        Assert.Equal(new[] { "close", "open" }, _events);
    }

    /// <summary>The app goes to the background and comes back; true when that was told as a close.</summary>
    private static bool CloseAndOpen()
    {
        EngineHost.SendToAll("OnApplicationPause", true);
        EngineHost.SendToAll("OnApplicationPause", false);
        EngineHost.Step();
        return !AppOpenCloseEvents._pClosedForPopup;
    }

    [Fact]
    public void ASessionResumesAfterAShortCloseAndANewOneBeginsAfterALongOne()
    {
        Start();
        EngineHost.StepSeconds(1f);
        EngineHost.Quit();
        float length = AppSessionEvents._pAllSessionsLength;
        Assert.Equal(new[] { "open", "begin", "close", "end" }, _events);

        // Restarted at once: the session goes on, and a late subscriber to its beginning is not called.
        EngineHost.Reset();
        Start();
        EngineHost.Step();
        Assert.Equal(new[] { "open", "resume" }, _events);
        Assert.True(AppSessionEvents._pHasAlreadyResumedOldSession);
        Assert.InRange(AppSessionEvents._pAllSessionsLength, length, length + 0.1f);
        bool late = false;
        AppSessionEvents._pOnBeginSession += () => late = true;
        Assert.False(late);
        EngineHost.Quit();

        // Restarted ten minutes after the close: a new session, which a late subscriber hears at once.
        EngineHost.Reset();
        PlayerPrefsUtils.SetDateTime("[AppOpenCloseEvents] _appClosedTime", DateTime.UtcNow.AddMinutes(-10));
        Start();
        EngineHost.Step();
        Assert.Equal(new[] { "open", "begin" }, _events);
        Assert.InRange(AppSessionEvents._pAllSessionsLength, 0f, 0.1f);
        AppSessionEvents._pOnBeginSession += () => late = true;
        Assert.True(late);
    }

    [Fact]
    public void ATimerCountsWhileRunningAndAcrossACloseAndRestart()
    {
        Start();
        var timer = new SafeTimer("raft");
        EngineHost.StepSeconds(1f);
        Assert.InRange(timer._pTimeSecs, 0.95f, 1.05f);

        timer.Pause();
        EngineHost.StepSeconds(1f);
        Assert.InRange(timer._pTimeSecs, 0.95f, 1.05f);
        timer.Resume();
        EngineHost.StepSeconds(1f);
        EngineHost.Quit();
        float time = timer._pTimeSecs;
        Assert.InRange(time, 1.95f, 2.05f);

        // Closed for ten minutes: the saved close time is put back.
        var closedAt = new SaveDataValue<DateTime>("AOCE", "windowsLastClosed", DateTime.MinValue);
        closedAt.value = DateTime.Now.AddMinutes(-10);
        PlayerPrefs.Save();
        EngineHost.Reset();
        Start();
        timer = new SafeTimer("raft");
        Assert.Equal(time, timer._pTimeSecs, 3);
        EngineHost.Step();
        Assert.InRange(timer._pTimeSecs, time + 599.9f, time + 601.5f);

        timer.Reset(true);
        EngineHost.Step();
        Assert.Equal(0f, timer._pTimeSecs);
        Assert.True(timer._pIsPaused);
    }
}
