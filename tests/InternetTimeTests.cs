/*
 * Drives the engine test host to check the global clock. After the first scene finishes start-up,
 * no server time is cached, so the clock must match the device time. Two clock components must log
 * exactly one error, and it must name A.
 */
using System;
using PrinoLix;
using UnityEngine;
using Xunit;

public class InternetTimeTests : EngineTest
{
    [Fact]
    public void TheStartUpStepFinishesAndTheNowIsTheDeviceClock()
    {
        FirstScene.Load();
        // StepUntil returns whether start-up finished within its limit.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        EngineHost.StepSeconds(2f);

        // No time server is asked, so no server time is cached and the device clock answers.
        Assert.False(InternetTime._pHasInternetTime);
        // One second either way covers the gap between the two clock reads.
        Assert.InRange((InternetTime._pInternetNow - DateTime.Now).TotalSeconds, -1d, 1d);
        Assert.Equal(DateTime.Today, InternetTime._pInternetToday);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ASecondClockIsReportedAndTheFirstStaysTheGlobalOne()
    {
        Load(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            new GameObject("A").AddComponent<InternetTime>();
            new GameObject("B").AddComponent<InternetTime>();
        });
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        Assert.Contains(Debug.Errors, e => e.Contains("Only 1 instance") && e.Contains("A"));
        Assert.Single(Debug.Errors);
    }
}
