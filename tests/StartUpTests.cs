/*
 * Tests the start-up sequence run by InitialisationManager. Steps in the scene start one at a
 * time, each is polled every frame until it returns FINISHED before the next one starts, and the
 * manager reports finished after the last step. Scripts that are not steps take part through
 * InitialisationProxy, either registered at run time or placed in the scene with a target.
 * CountingStep writes to one static log, so the constructor clears it before each test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartUpTests : EngineTest
{
    /// <summary> A start-up step that takes a given number of polls to finish, and records the order. </summary>
    private class CountingStep : InitialisationObject
    {
        /// <summary>
        /// Static, so it is shared by every step and every test; xUnit builds a new test class
        /// instance per test, which is why the constructor clears it.
        /// </summary>
        public static readonly List<string> Log = new List<string>();
        public int PollsToFinish;
        private int _polls;

        public override void startInitialising() { Log.Add("start " + name); }

        public override InitialisationState updateInitialisation()
        {
            Log.Add("poll " + name);
            // Pre-increment: with PollsToFinish 3, polls 1 and 2 return INITIALISING and poll 3
            // returns FINISHED; a value of 0 or 1 finishes on the first poll.
            return ++_polls >= PollsToFinish ? InitialisationState.FINISHED : InitialisationState.INITIALISING;
        }
    }

    /// <summary> A script that is not an InitialisationObject and takes part through a proxy. </summary>
    private class Target : MonoBehaviour, InitialisationProxy.ITarget
    {
        /// <summary>
        /// Written by the proxy that polls this script; the tests read it to see how far the step
        /// has got.
        /// </summary>
        public InitialisationState _pInitialisationState { get; set; }
        public int Starts;
        public bool Ready;

        public void OnStartInitialising() { Starts++; }

        public InitialisationState OnUpdateInitialising() { return Ready ? InitialisationState.FINISHED : InitialisationState.INITIALISING; }

        /// <summary>
        /// Registers in Start, after the manager already exists, which makes this a late
        /// registration.
        /// </summary>
        private void Start() { InitialisationManager._pInstance.RegisterTarget(this); }
    }

    public StartUpTests() { CountingStep.Log.Clear(); }

    [Fact]
    public void FirstSceneStartsAndFinishes()
    {
        FirstScene.Load();
        // Gives up after 600 frames.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 600));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StepsStartOnceInOrderAndEachWaitsForThePreviousToFinish()
    {
        Load(() =>
        {
            // A is created before the manager and B after it, yet A runs first and B starts only
            // after A's third poll.
            Make<CountingStep>("A", ("PollsToFinish", 3));
            new GameObject("Manager").AddComponent<InitialisationManager>();
            Make<CountingStep>("B", ("PollsToFinish", 1));
        });
        EngineHost.Step(5);

        Assert.Equal(new[] { "start A", "poll A", "poll A", "poll A", "start B", "poll B" }, CountingStep.Log);
        Assert.True(InitialisationManager._pInstance._pIsFinished);
    }

    [Fact]
    public void ADestroyedStepIsSkipped()
    {
        CountingStep a = null;
        Load(() =>
        {
            new GameObject("Manager").AddComponent<InitialisationManager>();
            a = Make<CountingStep>("A", ("PollsToFinish", 100));
            Make<CountingStep>("B", ("PollsToFinish", 1));
        });
        EngineHost.Step(2);
        // A needs 100 polls; destroying it while it is still polling makes the manager go on to B
        // instead of waiting.
        Object.Destroy(a.gameObject);
        EngineHost.Step(2);

        Assert.Contains("start B", CountingStep.Log);
        Assert.True(InitialisationManager._pInstance._pIsFinished);
    }

    [Fact]
    public void ATargetRegisteredLateGetsAProxyAndIsPolledUntilReady()
    {
        Target target = null;
        Load(() =>
        {
            new GameObject("Manager").AddComponent<InitialisationManager>();
            target = Make<Target>("Target");
        });
        // After three frames the target has started exactly once and is still INITIALISING, and
        // that unfinished proxied step keeps the manager from finishing.
        EngineHost.Step(3);
        Assert.Equal(1, target.Starts);
        Assert.Equal(InitialisationState.INITIALISING, target._pInitialisationState);
        Assert.False(InitialisationManager._pInstance._pIsFinished);

        target.Ready = true;
        // One frame after Ready is set, the proxy copies FINISHED into the target and the manager
        // finishes.
        EngineHost.Step();
        Assert.Equal(InitialisationState.FINISHED, target._pInitialisationState);
        Assert.True(InitialisationManager._pInstance._pIsFinished);

        // A second registration of a proxied script adds no step.
        InitialisationManager._pInstance.RegisterTarget(target);
        EngineHost.Step();
        Assert.Equal(1, target.Starts);
    }

    [Fact]
    public void AProxyInTheSceneForwardsToItsTarget()
    {
        Target target = null;
        Load(() =>
        {
            new GameObject("Manager").AddComponent<InitialisationManager>();
            GameObject go = new GameObject("Proxied");
            target = go.AddComponent<Target>();
            target.Ready = true;
            // The proxy's target is assigned while the scene is built; IsProxied then reports
            // true, and the target's own RegisterTarget in Start adds no second step, so Starts
            // stays 1.
            EngineHost.SetField(go.AddComponent<InitialisationProxy>(), "_targetScript", target);
        });
        Assert.True(InitialisationProxy.IsProxied(target));
        EngineHost.Step();

        Assert.Equal(1, target.Starts);
        Assert.True(InitialisationManager._pInstance._pIsFinished);
    }

    [Theory]
    [InlineData("https://games.example.com/raft/", true)]
    [InlineData("https://example.com.evil.net/raft/", false)]
    [InlineData("", false)]
    public void DomainCheckerLetsStartUpGoOnOnlyOnATrustedPage(string page, bool goesOn)
    {
        // The page URL is set before the scene loads, so the checker sees it when it runs.
        Application.absoluteURL = page;
        Load(() =>
        {
            new GameObject("Manager").AddComponent<InitialisationManager>();
            Make<DomainChecker>("DomainChecker", ("_trustedDomains", new[] { "example.com" }));
            Make<CountingStep>("Next", ("PollsToFinish", 1));
        });
        EngineHost.Step(10);

        // Next only starts if the domain check finished: a host that ends in the listed domain
        // goes on, while a host that only begins with it, or an empty page, stops the sequence.
        Assert.Equal(goesOn, CountingStep.Log.Contains("start Next"));
    }
}
