/*
 * Scenes are registered with EngineHost as build callbacks, so every load runs its callback again.
 * The scene test covers DefaultSceneLoader's loads with completion callbacks, the refusal to load
 * the scene that is already current, the error for an unknown name, and clearing. The other tests
 * build UI pieces in a scene, advance simulated seconds, and check scale, alpha, position,
 * rotation and activity at chosen times.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Scene loading, and the small UI pieces that animate themselves over the frames.
/// </summary>
public class UIDecorationTests : EngineTest
{
    [Fact]
    public void ScenesLoadReloadAndClear()
    {
        int gameBuilds = 0;
        EngineHost.RegisterScene("Menu", () => new GameObject("MenuRoot"));
        EngineHost.RegisterScene("Game", () => { gameBuilds++; new GameObject("GameRoot"); });
        EngineHost.RegisterScene("Empty", () => { });
        // Makes Menu the current scene directly, without going through the loader.
        EngineHost.LoadScene("Menu", () => new GameObject("MenuRoot"));

        bool loaded = false;
        // onComplete runs in a later frame, not inside LoadLevel, so the test steps until it
        // fires.
        Assert.True(DefaultSceneLoader.LoadLevel("Game", onComplete: () => loaded = true));
        Assert.True(EngineHost.StepUntil(() => loaded, 5));
        Assert.Null(GameObject.Find("MenuRoot"));
        Assert.NotNull(GameObject.Find("GameRoot"));

        // The scene that is loaded is not loaded again unless reloaded.
        Assert.False(DefaultSceneLoader.LoadLevel("Game"));
        loaded = false;
        Assert.True(DefaultSceneLoader.ReloadLevel(() => loaded = true));
        Assert.True(EngineHost.StepUntil(() => loaded, 5));
        // The first load and the reload each ran the Game callback once.
        Assert.Equal(2, gameBuilds);

        Assert.False(DefaultSceneLoader.LoadLevel("Nowhere"));
        // An unknown name returns false and logs an error that names the scene.
        Assert.Contains(Debug.Errors, e => e.Contains("Nowhere"));

        loaded = false;
        // Clearing also finishes asynchronously and removes the current scene's objects.
        Assert.True(DefaultSceneLoader.ClearScene(onComplete: () => loaded = true));
        Assert.True(EngineHost.StepUntil(() => loaded, 5));
        Assert.Null(GameObject.Find("GameRoot"));
    }

    [Fact]
    public void DecorationsAnimate()
    {
        Emoji emoji = null;
        HueFader fader = null;
        CanvasGroup group = null;
        SpeechBubble bubble = null;
        Load(() =>
        {
            // The MainCamera tag is what makes this camera Unity's Camera.main.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            emoji = Make<Emoji>("Emoji", ("_emojiData", new Emoji.EmojiData[] { new Emoji.EmojiData { _emoji = Emoji.EEmoji.SAD } }));
            group = new GameObject("Layer").AddComponent<CanvasGroup>();
            fader = Make<HueFader>("Fader", ("_canvasGroup", group));
            bubble = Make<SpeechBubble>("Bubble", ("_canvasGroup", new GameObject("B").AddComponent<CanvasGroup>()),
                ("_srcText", new GameObject("S").AddComponent<TMPro.TextMeshProUGUI>()), ("_destText", new GameObject("D").AddComponent<TMPro.TextMeshProUGUI>()));
            Make<SceneObjectReference>("Raft", ("_component", group));
        });

        // The emoji pops in at twice its size and settles back.
        emoji.ShowEmoji(Emoji.EEmoji.SAD);
        // ShowEmoji sets the scale to 2 at once; it is below 1.5 after 0.5 s and exactly 1 after
        // 1.1 s.
        Assert.Equal(Vector3.one * 2f, emoji.transform.localScale);
        EngineHost.StepSeconds(0.5f);
        Assert.True(emoji.transform.localScale.x < 1.5f);
        EngineHost.StepSeconds(0.6f);
        Assert.Equal(Vector3.one, emoji.transform.localScale);

        fader.Fade(0.5f, 1f, false);
        // The group stops being interactable as soon as the fade begins, and its alpha settles at
        // 0.5 to three decimals after just over a second.
        Assert.False(group.interactable);
        EngineHost.StepSeconds(1.1f);
        Assert.Equal(0.5f, group.alpha, 3);

        // A pop scales up and back, then calls its end.
        bool popped = false;
        // Up to 1.5 over 0.2 s and back down over 0.2 s: above 1.2 at 0.2 s, then back to 1 with
        // the callback run by 0.5 s.
        ScalePopper.Pop(emoji.gameObject, 1.5f, 0.2f, 0.2f, default(Easing.EaseType), default(Easing.EaseType), () => popped = true);
        EngineHost.StepSeconds(0.2f);
        Assert.True(emoji.transform.localScale.x > 1.2f);
        EngineHost.StepSeconds(0.3f);
        Assert.True(popped);
        Assert.Equal(Vector3.one, emoji.transform.localScale);

        bubble.Show();
        Assert.Equal(SpeechBubble.DisplayStatus.Showing, bubble.GetStatus());
        SpeechBubble.HideAll(true);
        EngineHost.Step();
        // The bubble ends Hidden after HideAll(true), a frame, and HideAll(false).
        SpeechBubble.HideAll(false);
        Assert.Equal(SpeechBubble.DisplayStatus.Hidden, bubble.GetStatus());

        // Named scene objects are found by name, and their components by type.
        Assert.Equal("Raft", SceneObjectReference.FindGameObject("Raft").name);
        // The returned component is the CanvasGroup given to the reference, even though it lives
        // on another GameObject ("Layer").
        Assert.Same(group, SceneObjectReference.FindComponent<CanvasGroup>("Raft"));
        Assert.Null(SceneObjectReference.FindGameObject("Nothing"));
    }

    [Fact]
    public void TextRisesInAndOutBillboardsFaceTheCameraAndScalersAndSpinnersCycle()
    {
        Camera camera = null;
        FadeInUpandOut fade = null;
        LookAtCamera look = null;
        RotateUIElement spin = null;
        Scaler scaler = null;
        Load(() =>
        {
            camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // Timeline: 1 s fade-in rising 2 units, 1 s hold, 1 s fade-out rising 1 more unit.
            fade = Make<FadeInUpandOut>("Fade", ("_fadeInLength", 1f), ("_textHoldLength", 1f), ("_fadeOutLength", 1f), ("_fadeInDistance", 2f), ("_fadeOutDistance", 1f));
            fade._textWorldSpace = new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>();
            look = Make<LookAtCamera>("Look");
            spin = Make<RotateUIElement>("Spin");
            spin.speed = 3f;
            scaler = Make<Scaler>("Scaler");
            scaler._scales = new[] { Vector3.one, Vector3.one * 2f, Vector3.one * 3f };
            scaler._time = 0.5f;
            scaler._power = 5f;
        });
        // The camera is rotated before stepping so the billboard has a rotation to copy.
        camera.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
        EngineHost.StepSeconds(0.9f);
        // The scaler reaches its second entry by 0.9 s and its third by 1.4 s, within 0.01.
        Assert.Equal(2f, scaler.transform.localScale.x, 2);
        // At 0.9 s into the 1 s fade-in the text is partly faded in, with alpha between 0.6 and
        // 0.99.
        Assert.InRange(fade._textWorldSpace.alpha, 0.6f, 0.99f);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(3f, scaler.transform.localScale.x, 2);
        // At 1.4 s the text is in its hold: it has risen the full fade-in distance of 2 and is
        // fully opaque.
        Assert.Equal((2f, 1f), (fade.transform.localPosition.y, fade._textWorldSpace.alpha));
        EngineHost.StepSeconds(2f);
        Assert.Equal(0f, fade._textWorldSpace.alpha);
        // After the fade-out it has risen 1 more unit to 3, is fully transparent and has switched
        // its GameObject off.
        Assert.Equal(3f, fade.transform.localPosition.y, 3);
        Assert.False(fade.gameObject.activeSelf);
        Assert.Equal(camera.transform.rotation, look.transform.rotation);
        // The spinner has turned about y without any turn about x.
        Assert.Equal(0f, spin.transform.eulerAngles.x, 3);
        Assert.NotEqual(0f, spin.transform.eulerAngles.y);
    }
}
