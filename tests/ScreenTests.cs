/*
 * Drives the screen framework through whole scenes: a ScreenFacade with main and secondary
 * canvases, a BackButtonHandler, screens built as uGUI builds them, and the stepped engine host so
 * transitions, animations and input play out. Helpers assemble screens and a wall-of-text popup by
 * setting their private fields. IsShown and IsHidden define the two settled states that every
 * navigation is checked against. Cases cover start-up, history, replacing a loaded screen, safe
 * areas, popups and the back button, auto-scrolling, clip- and animator-driven transitions, input
 * blocking and purchase buttons.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screen framework as a scene holds it: the screen manager, its canvases and the screens under it.
/// </summary>
public class ScreenTests : EngineTest
{
    /// <summary>
    /// Set by NewFacade inside each Load, then read by the case.
    /// </summary>
    private ScreenFacade _facade;

    /// <summary>A screen object as uGUI builds it: a rect, a canvas and a canvas group.</summary>
    private static T NewScreen<T>(string name) where T : ScreenBase
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
        T screen = go.AddComponent<T>();
        // The private _canvas field points at the Canvas on the screen's own object.
        EngineHost.SetField(screen, "_canvas", go.GetComponent<Canvas>());
        return screen;
    }

    private void NewFacade()
    {
        new GameObject("BackButtonHandler").AddComponent<BackButtonHandler>();
        var main = new GameObject("MainCanvas", typeof(RectTransform)).AddComponent<Canvas>();
        var secondary = new GameObject("SecondaryCanvas", typeof(RectTransform)).AddComponent<Canvas>();
        // Both canvases are wired in, and the number of screen flows is capped at 4.
        _facade = Make<ScreenFacade>("ScreenFacade", ("_uguiMainCanvas", main), ("_secondaryCanvas", secondary), ("_screenFlowCountMax", 4));
    }

    private static ScreenWallOfTextPopup NewWallOfText()
    {
        ScreenWallOfTextPopup popup = NewScreen<ScreenWallOfTextPopup>("WallOfText");
        var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        var scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
        scroll.content = content;
        // The popup gets an Animation, a scroll rect over its content, and title and body texts
        // through its private fields.
        EngineHost.SetField(popup, "_animation", popup.gameObject.AddComponent<Animation>());
        EngineHost.SetField(popup, "_scrollRect", scroll);
        EngineHost.SetField(popup, "_txtTitle", new GameObject("Title").AddComponent<TextMeshProUGUI>());
        EngineHost.SetField(popup, "_txtBody", new GameObject("Body").AddComponent<TextMeshProUGUI>());
        return popup;
    }

    private static bool IsShown(ScreenBase s)
    {
        // Shown means flagged as showing, not mid-tween, active, and with the canvas group alpha
        // exactly 1.
        return s._pIsShowing && !s._pIsTweening && s.gameObject.activeSelf && s._pAlphaForTest() == 1f;
    }

    private static bool IsHidden(ScreenBase s)
    {
        // Hidden checks only the flag and the inactive object, not the alpha.
        return !s._pIsShowing && !s.gameObject.activeSelf;
    }

    [Fact]
    public void StartUpShowsTheFirstScreen()
    {
        ScreenLoading loading = null;
        Load(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            NewFacade();
            loading = NewScreen<ScreenLoading>("ScreenLoading");
            // The first screen is named by string, which is why the loading screen's object is
            // named "ScreenLoading".
            Make<ScreenFlowInit>("ScreenFlowInit", ("_screenName", "ScreenLoading"));
        });

        // Allows up to 60 steps for both initialisation and the show to finish.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished && IsShown(loading), 60));
        Assert.Same(loading, _facade._pCurrentScreen);
        Assert.Same(loading, ScreenLoading.Instance);
        Assert.Equal("ScreenLoading", _facade._pCurrentLocation);
        // The first screen sits at its parent's origin.
        Assert.Equal(Vector3.zero, loading.transform.localPosition);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void NavigationShowsGoesBackAndShowsNone()
    {
        ScreenBase a = null, b = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            b = NewScreen<ScreenBase>("B");
        });
        // After one step, no screen is showing yet.
        EngineHost.Step();
        Assert.True(IsHidden(a) && IsHidden(b));

        bool shown = false;
        // Screens can also be looked up by name.
        _facade.ShowScreen("A", onComplete: () => shown = true);
        Assert.True(EngineHost.StepUntil(() => shown, 10));
        Assert.True(IsShown(a));

        // B replaces A, which exits and goes into the history.
        _facade.ShowScreen(b);
        // The exit and the entry both settle within ten steps.
        Assert.True(EngineHost.StepUntil(() => IsShown(b) && IsHidden(a), 10));
        Assert.Same(b, _facade._pCurrentScreen);

        _facade.ShowPreviousScreen();
        Assert.True(EngineHost.StepUntil(() => IsShown(a) && IsHidden(b), 10));

        // With no history left, going back changes nothing.
        bool backDone = false;
        // The callback runs at once, without any stepping.
        _facade.ShowPreviousScreen(() => backDone = true);
        Assert.True(backDone);
        Assert.True(IsShown(a));

        _facade.ShowNoScreen();
        Assert.True(EngineHost.StepUntil(() => IsHidden(a), 10));
        Assert.Null(_facade._pCurrentScreen);
        // With no screen showing, the current location is empty and the previous one is still "A".
        Assert.Equal("", _facade._pCurrentLocation);
        Assert.Equal("A", _facade._pPreviousLocation);
    }

    [Fact]
    public void AScreenLoadedAgainReplacesTheOneOfItsKind()
    {
        ScreenWallOfTextPopup first = null;
        Load(() =>
        {
            NewFacade();
            first = NewWallOfText();
        });
        EngineHost.Step();
        _facade.ShowScreen(first);
        Assert.True(EngineHost.StepUntil(() => IsShown(first), 10));

        // The copy takes the first's place; the first is gone, from the active screens too.
        ScreenBase second = _facade.LoadScreenPrefab(first);
        EngineHost.Step();
        // Unity's bool conversion gives false once the object is destroyed.
        Assert.False(first);
        Assert.Same(second, _facade.GetScreenInstance<ScreenWallOfTextPopup>());
        // Every screen left active must still be alive.
        _facade.ForEachActiveScreen(s => Assert.True(s));
    }

    [Fact]
    public void ASafeRectFitsTheScreenItShowsOn()
    {
        ScreenBase a = null;
        RectTransform safe = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            safe = new GameObject("Safe", typeof(RectTransform)).GetComponent<RectTransform>();
            EngineHost.SetField(a, "_screenSafeRect", safe);
        });
        EngineHost.Step();
        (int width, int height) = (Screen.width, Screen.height);
        try
        {
            // Another device's screen: the whole of it is safe, so the rect spans it, anchored 0 to 1.
            (Screen.width, Screen.height) = (1170, 2532);
            _facade.ShowScreen(a);
            Assert.True(EngineHost.StepUntil(() => IsShown(a), 10));
            Assert.Equal((Vector2.zero, Vector2.one), (safe.anchorMin, safe.anchorMax));
        }
        finally { (Screen.width, Screen.height) = (width, height); }
    }

    [Fact]
    public void PopupShowsOverAScreenAndTheBackButtonClosesIt()
    {
        ScreenBase a = null;
        ScreenWallOfTextPopup popup = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            popup = NewWallOfText();
        });
        EngineHost.Step();
        _facade.ShowScreen(a);
        // Three steps give A time to show.
        EngineHost.Step(3);

        bool popupShown = false, popupEnded = false, hideMessage = false;
        // Static event raised when a popup hides.
        ScreenFacade._pOnHidePopup += () => hideMessage = true;
        _facade.ShowPopupOverlay(popup, () => popupShown = true, () => popupEnded = true);
        Assert.True(EngineHost.StepUntil(() => popupShown, 10));
        Assert.True(IsShown(popup) && IsShown(a));
        Assert.Same(popup, _facade._pCurrentScreen);
        // The location joins the names of the stacked screens with a slash.
        Assert.Equal("A/WallOfText", _facade._pCurrentLocation);
        // The popup runs as a second flow over A.
        Assert.True(_facade._pMoreThanOneFlowActive);

        // A blocked back button does nothing.
        BackButtonHandler.BlockBackButton(true, this);
        Input.SetKey(KeyCode.Escape, true);
        // Escape is held for five steps while the block is in place.
        EngineHost.Step(5);
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(IsShown(popup));

        // Freed, it closes the top popup only.
        BackButtonHandler.BlockBackButton(false, this);
        Input.SetKey(KeyCode.Escape, true);
        // The end callback fires first, then the popup settles hidden.
        Assert.True(EngineHost.StepUntil(() => popupEnded, 10));
        Assert.True(EngineHost.StepUntil(() => IsHidden(popup), 5));
        Assert.True(hideMessage);
        Assert.True(IsShown(a));
        Assert.Same(a, _facade._pCurrentScreen);
        Assert.False(_facade._pMoreThanOneFlowActive);

        // The pooled flow serves the next popup.
        popupShown = false;
        // The static Instance reaches the same popup object.
        ScreenWallOfTextPopup.Instance.ShowScreen();
        Assert.True(EngineHost.StepUntil(() => IsShown(popup), 10));
        popup.HideScreen();
        Assert.True(EngineHost.StepUntil(() => IsHidden(popup), 10));
        Assert.Same(a, _facade._pCurrentScreen);
    }

    [Fact]
    public void WallOfTextScrollsItselfAndWaitsWhileTouched()
    {
        ScreenWallOfTextPopup popup = null;
        Load(() =>
        {
            NewFacade();
            popup = NewWallOfText();
        });
        EngineHost.Step();
        popup.SetText("Credits", "Long text");
        _facade.ShowPopupOverlay(popup);
        // The private scroll rect is read by reflection to get its content transform.
        Transform content = ((ScrollRect)typeof(ScreenWallOfTextPopup).GetField("_scrollRect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(popup)).content;

        EngineHost.StepSeconds(1f);
        // The content is still at 0 after the first second; it has moved up by the end of the
        // next.
        Assert.Equal(0f, content.localPosition.y);
        EngineHost.StepSeconds(1f);
        float y = content.localPosition.y;
        Assert.True(y > 0f);

        // A single default Touch counts as touching, and the content stays put while it lasts.
        Input.SetTouches(new Touch());
        EngineHost.Step();
        y = content.localPosition.y;
        EngineHost.StepSeconds(1f);
        Assert.Equal(y, content.localPosition.y);
        Input.SetTouches();
        // Once the touch ends, scrolling resumes.
        EngineHost.StepSeconds(2f);
        Assert.True(content.localPosition.y > y);
    }

    [Fact]
    public void TransitionWaitsForTheTweeners()
    {
        ScreenBase a = null, b = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            b = NewScreen<ScreenBase>("B");
            var animation = a.gameObject.AddComponent<Animation>();
            // Both clips last 0.5 s, so 0.3 s is mid-show and 0.6 s is past its end.
            animation.AddClip(new AnimationClip { length = 0.5f }, "In");
            animation.AddClip(new AnimationClip { length = 0.5f }, "Out");
            ScreenAnimations tweener = a.gameObject.AddComponent<ScreenAnimations>();
            EngineHost.SetField(tweener, "_showScreenAnimID", "In");
            EngineHost.SetField(tweener, "_exitScreenAnimID", "Out");
        });
        EngineHost.Step();

        bool shown = false;
        _facade.ShowScreen(a, onComplete: () => shown = true);
        EngineHost.StepSeconds(0.3f);
        Assert.False(shown);
        Assert.True(a._pIsTweening);
        EngineHost.StepSeconds(0.3f);
        Assert.True(shown && IsShown(a));

        // A's exit clip does not block, so it is cut short and B follows at once.
        _facade.ShowScreen(b);
        // The switch finishes within five steps.
        Assert.True(EngineHost.StepUntil(() => IsHidden(a) && IsShown(b), 5));
    }

    [Fact]
    public void ABlockingExitWaitsForItsClip()
    {
        ScreenBase a = null, b = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            b = NewScreen<ScreenBase>("B");
            a.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "Out");
            ScreenAnimations tweener = a.gameObject.AddComponent<ScreenAnimations>();
            EngineHost.SetField(tweener, "_exitScreenAnimID", "Out");
            // Marks the exit clip as blocking, so the switch to B waits for it.
            EngineHost.SetField(tweener, "_isExitScreenAnimBlocking", true);
        });
        EngineHost.Step();
        _facade.ShowScreen(a);
        Assert.True(EngineHost.StepUntil(() => IsShown(a), 10));

        _facade.ShowScreen(b);
        EngineHost.StepSeconds(0.3f);
        // 0.3 s into the 0.5 s clip, A is still active.
        Assert.True(a.gameObject.activeSelf);
        // Allows up to 30 steps for the clip to finish and A to hide.
        Assert.True(EngineHost.StepUntil(() => IsHidden(a), 30));
    }

    [Fact]
    public void AnAnimatorDrivenShowEndsAsItsInStateIsLeft()
    {
        ScreenBase a = null;
        Animator animator = null;
        Load(() =>
        {
            NewFacade();
            a = NewScreen<ScreenBase>("A");
            animator = a.gameObject.AddComponent<Animator>();
            var endIn = ScriptableObject.CreateInstance<ScreenAnimatorStateBehaviour>();
            EngineHost.SetField(endIn, "_animationType", ScreenAnimatorStateBehaviour.EAnimationType.TWEEN_IN);
            animator.runtimeAnimatorController = new RuntimeAnimatorController();
            // The behaviour that ends a tween-in is attached to the "In" state.
            animator.runtimeAnimatorController.behaviours["In"] = new List<StateMachineBehaviour> { endIn };
            a.gameObject.AddComponent<ScreenAnimator>();
        });
        EngineHost.Step();
        bool shown = false;
        _facade.ShowScreen(a, onComplete: () => shown = true);
        // While "In" plays, the show is not complete; it completes once the animator moves to
        // "Idle".
        animator.Play("In");
        EngineHost.StepSeconds(0.2f);
        Assert.False(shown);
        animator.Play("Idle");
        EngineHost.StepSeconds(0.1f);
        Assert.True(shown && IsShown(a));
    }

    [Fact]
    public void InputIsBlockedUntilTheLastRequestGoes()
    {
        UnityEngine.EventSystems.EventSystem events = null;
        // The EventSystem's enabled flag shows whether input is blocked.
        Load(() => events = new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>());
        object first = new object(), second = new object();

        // Requests are keyed by owner, and input stays blocked while any block request remains.
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(true, first);
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(true, second);
        Assert.True(PrinoLix.UGUIInputBlocker._pIsInputBlocked);
        Assert.False(events.enabled);

        PrinoLix.UGUIInputBlocker.RequestInputBlocked(false, first);
        Assert.False(events.enabled);
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(false, second);
        Assert.False(PrinoLix.UGUIInputBlocker._pIsInputBlocked);
        Assert.True(events.enabled);

        // A higher-priority request to stay free wins over a block.
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(true, first);
        // A release with priority 1 outweighs the default-priority block, so input stays enabled.
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(false, second, 1);
        Assert.True(events.enabled);
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(false, first);
        // The blocker's requests are the process's own: none left standing for the tests after.
        PrinoLix.UGUIInputBlocker.RequestInputBlocked(false, second);
    }

    [Fact]
    public void PurchaseButtonShowsItsCost()
    {
        // Image and Button share one object, so the helper can set both the image sprite and the
        // button's sprite states.
        Image image = new GameObject("Buy", typeof(Image), typeof(Button)).GetComponent<Image>();
        TextMeshProUGUI text = new GameObject("Cost").AddComponent<TextMeshProUGUI>();
        // The first sprite is the button's normal image and the third its disabled sprite.
        Sprite[] coinSprites = { new Sprite(), new Sprite(), new Sprite() };
        var sprites = new Dictionary<PrinoLix.PurchaseCost.EType, Sprite[]> { { PrinoLix.PurchaseCost.EType.SOFT_CURRENCY, coinSprites } };

        // A soft-currency cost of 150 shows as the text "150".
        var cost = new PrinoLix.PurchaseCost { _pType = PrinoLix.PurchaseCost.EType.SOFT_CURRENCY, _pHardSoftCurrencyAmount = 150 };
        PrinoLix.PurchaseCost.SetupPurchaseButtonHelper(new[] { image }, sprites, text, cost, "Watch");
        Assert.Same(coinSprites[0], image.sprite);
        Assert.Same(coinSprites[2], image.GetComponent<Button>().spriteState.disabledSprite);
        Assert.Equal("150", text.text);

        // For a reward video the label is the given text "Watch", and no pressed sprite is set.
        cost._pType = PrinoLix.PurchaseCost.EType.REWARD_VIDEO_AD;
        PrinoLix.PurchaseCost.SetupPurchaseButtonHelper(new[] { image }, sprites, text, cost, "Watch");
        Assert.Equal("Watch", text.text);
        Assert.Null(image.GetComponent<Button>().spriteState.pressedSprite);
    }
}

internal static class ScreenTestExtensions
{
    /// <summary>
    /// Reads the alpha of the screen's CanvasGroup.
    /// </summary>
    public static float _pAlphaForTest(this ScreenBase s) { return s.GetComponent<CanvasGroup>().alpha; }
}
