/*
 * Exercises the library helpers inside the engine test host. Each test builds small private types
 * or objects and drives them through a helper. It then asserts the resulting values and the errors
 * collected in Debug.Errors, so an unexpected logged error fails the test too.
 */
using System;
using System.Collections.Generic;
using PrinoLix;
using UnityEngine;
using Xunit;

public class LibraryHelperTests : EngineTest
{
    [Fact]
    public void AUrlIsBuiltFromItsPartsWithEscapedQueryValues()
    {
        // With no scheme appended the URL starts with https. The user goes before the host with @
        // and the port after a colon. The two path pieces join with one slash, and the leading ?
        // on the first key is dropped.
        var url = new UrlBuilder().AppendAuthority("api.example.com", "bob", 8080).AppendPath("v1/").AppendPath("/scores")
            .AppendQuery("?name", "Ann & Bo").AppendQuery("level", "3");
        // Query values are escaped, so "Ann & Bo" becomes Ann+%26+Bo, and the second pair joins
        // with &.
        Assert.Equal("https://bob@api.example.com:8080/v1/scores?name=Ann+%26+Bo&level=3", url.ToString());

        url.Reset();
        Assert.Equal("http://h.com", url.AppendScheme("http://").AppendAuthority("h.com").ToString());
        // SetUrl keeps the existing query, so the new pair joins with &, and passing false leaves
        // c/d unescaped.
        Assert.Equal("https://h.com/p?a=1&b=c/d", new UrlBuilder().SetUrl("https://h.com/p?a=1").AppendQuery("b", "c/d", false).ToString());
        // Parts must come in URL order: a path after a query, or an authority after a path,
        // throws.
        Assert.Throws<Exception>(() => new UrlBuilder().SetUrl("https://h.com/p?a=1").AppendPath("q"));
        Assert.Throws<Exception>(() => new UrlBuilder().AppendPath("p").AppendAuthority("h.com"));
    }

    private class Path : IDataPathReadOnly
    {
        private readonly string[] _elements;
        public Path(params string[] elements) { _elements = elements; }
        public int _pNumElements => _elements.Length;
        public string GetElement(int index) { return _elements[index]; }
    }

    private struct Stats { public int _level; }
    /// <summary>
    /// Stats is a struct held in a private field, so a write to _level only reaches crew if the
    /// changed copy is stored back.
    /// </summary>
    private class Crew { private Stats _stats; public List<string> Names { get; } = new List<string> { "Ann", "Bo" }; public int[] _scores = { 1, 2 }; }

    [Fact]
    public void DataPathsReadAndWriteMembersAndElementsThroughStructs()
    {
        var crew = new Crew();
        new Path("_stats", "_level").SetValue(crew, 4);
        // An element written as [1] indexes into the list returned by Names.
        new Path("Names", "[1]").SetValue(crew, "Cy");
        Assert.Equal(4, new Path("_stats", "_level").GetValue(crew));
        Assert.Equal("Cy", new Path("Names", "[1]").GetValue(crew));
        Assert.Equal(typeof(int), new Path("_scores", "[0]").GetType(typeof(Crew)));
        Assert.Equal(typeof(string), new Path("Names", "[0]").GetType(typeof(Crew)));
        Assert.Null(new Path("_missing").GetType(typeof(Crew)));
        // GetLastIndex gives the number inside a final [n] element, and null when the last element
        // is a plain name.
        Assert.Equal(1, new Path("_scores", "[1]").GetLastIndex());
        Assert.Null(new Path("_scores").GetLastIndex());
        Assert.Null(new Path().GetLastElement());
    }

    private class Settings : MirevexScriptableSingleton<Settings>
    {
        public int Initialised;
        protected override void Initialise() { Initialised++; }
    }

    private class Hud : MirevexMonoSingleton<Hud> { }

    [Fact]
    public void SingletonsWeakReferencesRequestsAndJobCountersKeepTheirRules()
    {
        Assert.Null(Settings._pInstance);
        // Settings is null until an asset is registered under "Settings". After that, repeated
        // reads return one object whose Initialise ran once.
        Resources.Register("Settings", ScriptableObject.CreateInstance<Settings>());
        Assert.Same(Settings._pInstance, Settings._pInstance);
        Assert.Equal(1, Settings._pInstance.Initialised);

        Hud first = null, second = null;
        Load(() => { first = Make<Hud>("A"); second = Make<Hud>("B"); });
        EngineHost.Step();
        Assert.Same(first, Hud._pInstance);
        // The == test uses Unity's destroyed-object check, which Assert.Null would not apply.
        Assert.True(second == null);

        var weak = new NullableWeakRef<Hud> { _pTarget = first };
        Assert.Same(first, weak._pTarget);
        UnityEngine.Object.Destroy(first.gameObject);
        EngineHost.Step();
        // Once the target is destroyed and a step has passed, the weak reference reports null.
        Assert.Null(weak._pTarget);

        var states = new List<bool>();
        var requests = new BooleanStateRequests(states.Add);
        object ui = new object(), ad = new BooleanStateRequests.Context();
        requests.RequestBooleanState(ui, true);
        requests.RequestBooleanState(ad, false, 1);
        requests.RequestBooleanState(ad, true, 1);
        // Every request here produced one callback, recording true, false and then true in call
        // order.
        Assert.Equal(new[] { true, false, true }, states);

        int responses = 0;
        var jobs = new JobCounter(() => responses++);
        jobs.addNewJob();
        jobs.addNewJob();
        jobs.markJobAsComplete();
        Assert.Equal(0, responses);
        jobs.markJobAsComplete();
        // This completion has no outstanding job, so it logs the one error and does not fire the
        // response again.
        jobs.markJobAsComplete();
        Assert.Equal(1, responses);
        Assert.Single(Debug.Errors);
    }

    [Fact]
    public void PlainClassesGetPerFrameCallbacksAndMeasureTheFrameRate()
    {
        var tracker = new FrameRateTracker();
        tracker.Reset();
        float seconds = 0f;
        UpdateManager.UpdateHandler.OnUpdate update = dt => { seconds += dt; tracker.Update(); };
        UpdateManager.AddUpdate(update);
        EngineHost.StepSeconds(1f);
        UpdateManager.RemoveUpdate(update);
        EngineHost.Step(3);
        // The deltas sum to one second within three decimals, so the three steps after removal
        // added nothing.
        Assert.Equal(1f, seconds, 3);
        Assert.InRange(tracker._pCurrentFps, 29f, 33f);

        int calls = 0;
        var inactive = new GameObject("Forwarder");
        inactive.SetActive(false);
        inactive.AddComponent<UpdateForwarder>().OnUpdateFunction = () => calls++;
        inactive.SetActive(true);
        EngineHost.Step(2);
        // A forwarder added while its object was inactive still runs once per step after
        // activation.
        Assert.Equal(2, calls);
    }

    [Fact]
    public void TheMainSceneFlagAndResourceTexturesAreSetWhenTheSceneLoads()
    {
        var icon = new Texture2D(8, 8, TextureFormat.RGB24, false);
        Resources.Register("Icons/Raft", icon);
        var fromPath = new ResourceLoadedTexture();
        EngineHost.SetField(fromPath, "_resourcePath", "Icons/Raft");
        var missing = new ResourceLoadedTexture();
        EngineHost.SetField(missing, "_resourcePath", "Icons/None");
        // As the inspector leaves one with neither texture nor path.
        var unset = new ResourceLoadedTexture();
        EngineHost.SetField(unset, "_resourcePath", "");
        Load(() => new GameObject("Main").AddComponent<RunFromMain>());

        Assert.True(RunFromMain._pDidRunFromMain);
        Assert.Same(icon, fromPath._pTexture);
        Assert.Null(missing._pTexture);
        // A path that matches no resource leaves the texture null but still counts as valid, while
        // an empty path with no texture does not.
        Assert.True(missing._pIsValid);
        Assert.False(unset._pIsValid);
        Assert.Empty(Debug.Errors);
    }

    private class Backend : SignInService
    {
        public bool SignedIn;
        public Action Pending;
        public override string _pServiceName => "Test";
        public override string _pServiceShortName => "T";
        public override EFeatures _pFeatures => EFeatures.SIGN_OUT | EFeatures.USER_NAME;
        public override bool _pIsSignedIn => SignedIn;
        public override string _pUserId => "1";
        public override string _pUserName => "Ann";
        protected override void _Initialize(Action onResult) { onResult(); }
        /// <summary>
        /// Sign-in completes only when the test invokes Pending, so the service stays busy in
        /// between.
        /// </summary>
        protected override void _SignIn(bool isAutoSignIn, Action onResult) { Pending = () => { SignedIn = true; onResult(); }; }
        protected override void _SignOut() { SignedIn = false; }
        public override void GetUserImage(Action<Texture2D> onResult) { onResult(null); }
    }

    [Fact]
    public void SignInRunsOverTheCallersBackendAndKeepsTheStateSaved()
    {
        var service = new Backend();
        int changes = 0, results = 0;
        service._OnSignInStateChanged += () => changes++;
        service.Initialize();
        Assert.True(service._pCanSignIn);

        service.SignIn(false, () => results++);
        Assert.True(service._pIsBusy);
        // A second request while busy has its callback run at once, before the pending sign-in
        // runs the first.
        service.SignIn(false, () => results++);
        Assert.Equal(1, results);
        service.Pending();
        Assert.Equal(2, results);
        Assert.True(service._pCanSignOut);
        // The signed-in state is saved under the service name followed by _SIGNED_IN_STATE.
        Assert.True(PlayerPrefsUtils.GetBool("Test_SIGNED_IN_STATE", false));

        service.SignOut();
        Assert.False(service._pIsBusy);
        Assert.True(service._pCanSignIn);
        Assert.False(PlayerPrefsUtils.GetBool("Test_SIGNED_IN_STATE", true));
        Assert.Equal(6, changes);
        Assert.True(service.SupportsAllFeatures(SignInService.EFeatures.SIGN_OUT | SignInService.EFeatures.USER_NAME));
        // SupportsFeature is false when any flag in the mask is unsupported, here USER_IMAGE.
        Assert.False(service.SupportsFeature(SignInService.EFeatures.SIGN_OUT | SignInService.EFeatures.USER_IMAGE));
    }
}
