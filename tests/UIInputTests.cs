/*
 * Covers the input layer: AnalogButton's ramped value shaped by a down-time curve, DpadUI focus
 * moves over hand-built screens and elements, and OverridableInput, which hands touches to the
 * event system through delegates the caller supplies. NavScreen and NavElement are minimal
 * versions of DpadUI's interfaces. Screens are shown with OnShowScreen then OnShowScreenComplete,
 * ChangeFocus moves the focus one step in a direction, and the tests record the focus-changed
 * event and OnFocus/OnDefocus. The in-play tests run the first scene and check how a blocking
 * request or an input override changes what a drag does to the player.
 */
using System;
using System.Collections.Generic;
using PrinoLix;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UIInputTests : EngineTest
{
    [Fact]
    public void AnAnalogButtonRampsUpWhileHeldAndBackFromTheTopWhenReleased()
    {
        var buttonParams = new AnalogButtonParams { _pDownTime = 0.2f };
        // A straight line from 0 to 1 over the 0.2 s down time.
        EngineHost.SetField(buttonParams, "_downCurve", new AnimationCurve(new Keyframe(0f, 0f, 5f, 5f), new Keyframe(0.2f, 1f, 5f, 5f)));
        AnalogButton button = null;
        Load(() => button = Make<AnalogButton>("Button", ("_params", buttonParams)));

        button.OnPressed();
        EngineHost.Step(3);
        // Three steps are half of the 0.2 s down time here, so the value is 0.5.
        Assert.Equal(0.5f, button._pValue, 3);
        EngineHost.Step(30);
        Assert.Equal(1f, button._pValue, 3);
        // Release ramps down from wherever the value stands, here the top at 1, so three steps
        // give 0.5 and thirty reach 0.
        button.OnReleased();
        EngineHost.Step(3);
        Assert.Equal(0.5f, button._pValue, 3);
        EngineHost.Step(30);
        Assert.Equal(0f, button._pValue, 3);
        // After an idle spell a press ramps up from the bottom again.
        button.OnPressed();
        EngineHost.Step(3);
        Assert.Equal(0.5f, button._pValue, 3);
    }

    private class NavScreen : DpadUI.IScreen
    {
        public readonly List<DpadUI.IElement> Items = new List<DpadUI.IElement>();
        /// <summary>
        /// True lets navigation pass from this screen to screens beneath it; the modal test sets it
        /// to false.
        /// </summary>
        public bool Pushthrough { get; set; } = true;
        public bool ForceShowCandidateElements => false;
        public IEnumerable<DpadUI.IElement> Elements => Items;
        public bool ContainsElement(DpadUI.IElement element) { return Items.Contains(element); }
        public void ActivateNav() { }
        public void DeactivateNav() { }
        public void ActivateElements() { }
        public void DeactivateElements() { }
        public void ScreenLosingFocus() { }
        public void ScreenGainedFocus() { }
        public void FocusChanged(DpadUI.IElement oldFocusElement, DpadUI.IElement newFocusElement, Vector2 dir) { }
        public DpadUI.IElement Match;
        /// <summary>
        /// Ignores its arguments and always returns Match, so a pushthrough into this screen lands
        /// on Match, or finds nothing when Match is null.
        /// </summary>
        public DpadUI.IElement LookForMatchingLink(int indexFrom, Vector2 prefixDir, Vector2 inDir) { return Match; }
    }

    private class NavElement : DpadUI.IElement
    {
        public readonly List<DpadUI.IDirectionalLink> Links = new List<DpadUI.IDirectionalLink>();
        public NavScreen Screen;
        public Rect Rect;
        public bool Focused;
        public DpadUI.IScreen ScreenParent => Screen;
        public IEnumerable<DpadUI.IDirectionalLink> DirectionalLinks => Links;
        public bool ForceTargetable => false;
        public bool Pushthrough => false;
        public Rect? GetRect() { return Rect; }
        /// <summary>
        /// Any element with a rect counts as visible, so every element can be a candidate.
        /// </summary>
        public bool CheckRectVisible(Rect? rect) { return rect != null; }
        public void OnFocus() { Focused = true; }
        public void OnDefocus() { Focused = false; }
        public void ActivateNav() { }
    }

    [Fact]
    public void TheDpadMovesTheFocusAlongTheLinkInThePressedDirection()
    {
        // A row left, middle, right, and one element above the middle; links join neighbours.
        var screen = new NavScreen();
        var e = new Dictionary<string, NavElement>();
        foreach (var (name, x, y) in new[] { ("left", 0f, 0f), ("middle", 200f, 0f), ("right", 400f, 0f), ("up", 200f, 200f) })
            screen.Items.Add(e[name] = new NavElement { Screen = screen, Rect = new Rect(x, y, 100f, 50f) });
        foreach (var (from, to) in new[] { ("left", "middle"), ("middle", "right"), ("middle", "up") })
        {
            e[from].Links.Add(new DpadUI.DirectionalLink { FromElement = e[from], TargetElement = e[to] });
            // Each link is added in both directions so every move can be undone by the opposite
            // press.
            e[to].Links.Add(new DpadUI.DirectionalLink { FromElement = e[to], TargetElement = e[from] });
        }
        var dpad = new DpadUI();
        dpad.OnShowScreen(screen);
        dpad.OnShowScreenComplete(screen);
        var changes = new List<DpadUI.IElement>();
        // The handler gets both the old and new element; only the new one is kept.
        dpad._pOnFocusElementChanged += (oldElement, newElement) => changes.Add(newElement);
        // Setting the focus directly also fires the change event, which is why "left" heads the
        // list of changes.
        dpad._pFocusElement = e["left"];
        var path = new List<DpadUI.IElement>();
        // Six presses, of which the second up has no upward link from the top element.
        foreach (Vector2 dir in new[] { Vector2.right, Vector2.right, Vector2.left, Vector2.up, Vector2.up, Vector2.down })
        {
            dpad.ChangeFocus(dir);
            path.Add(dpad._pFocusElement);
        }
        // No link upwards from the top element: the focus stays and no change is told.
        Assert.Equal(new[] { e["middle"], e["right"], e["middle"], e["up"], e["up"], e["middle"] }, path);
        // Six entries: the direct set to left plus five moves; the blocked up press adds none.
        Assert.Equal(new[] { e["left"], e["middle"], e["right"], e["middle"], e["up"], e["middle"] }, changes);
        // OnDefocus cleared every element the focus left, so only the final one, middle, is still
        // focused.
        Assert.Equal(new[] { false, true, false, false }, new[] { e["left"].Focused, e["middle"].Focused, e["right"].Focused, e["up"].Focused });

        // Past the right edge, a pushthrough reaches the element that a panel shown on top matches to it.
        var panel = new NavScreen { Match = new NavElement { Rect = new Rect(600f, 0f, 100f, 50f) } };
        ((NavElement)panel.Match).Screen = panel;
        panel.Items.Add(panel.Match);
        // The pushthrough rect lies just past right's right edge at x = 600; the dpad asks the
        // panel shown on top, whose match it then focuses.
        e["right"].Links.Add(new DpadUI.DirectionalLink { FromElement = e["right"], TargetPushthrough = new DpadUI.ScreenPushthrough(new Rect(600f, 0f, 10f, 50f)) });
        dpad.OnShowScreen(panel);
        dpad.OnShowScreenComplete(panel);
        dpad._pFocusElement = e["right"];
        dpad.ChangeFocus(Vector2.right);
        Assert.Same(panel.Match, dpad._pFocusElement);

        dpad.OnExitScreen(panel);
        dpad.OnExitScreen(screen);
        // Exiting both screens leaves no screen active.
        Assert.Equal(0, dpad._pActiveScreenCount);
    }

    [Fact]
    public void AModalPopupTakesTheDpadAndKeepsNoFocusOnceClosed()
    {
        // A screen with one element below a modal popup's row left, middle, right.
        var screen = new NavScreen();
        // With Pushthrough false the popup is modal: navigation does not pass from it to the
        // screen beneath.
        var popup = new NavScreen { Pushthrough = false };
        var e = new Dictionary<string, NavElement>();
        // "below" sits 200 under middle on the base screen and is linked both ways to middle, so
        // only the modal rule can block it.
        foreach (var (name, owner, x, y) in new[] { ("below", screen, 200f, -200f), ("left", popup, 0f, 0f), ("middle", popup, 200f, 0f), ("right", popup, 400f, 0f) })
            owner.Items.Add(e[name] = new NavElement { Screen = owner, Rect = new Rect(x, y, 100f, 50f) });
        foreach (var (from, to) in new[] { ("left", "middle"), ("middle", "right"), ("middle", "below") })
        {
            e[from].Links.Add(new DpadUI.DirectionalLink { FromElement = e[from], TargetElement = e[to] });
            e[to].Links.Add(new DpadUI.DirectionalLink { FromElement = e[to], TargetElement = e[from] });
        }
        // Past the right edge the popup pushes through to the screen beneath, where nothing matches.
        e["right"].Links.Add(new DpadUI.DirectionalLink { FromElement = e["right"], TargetPushthrough = new DpadUI.ScreenPushthrough(new Rect(600f, 0f, 10f, 50f)) });
        var dpad = new DpadUI();
        foreach (NavScreen s in new[] { screen, popup })
        {
            dpad.OnShowScreen(s);
            dpad.OnShowScreenComplete(s);
        }
        dpad._pFocusElement = e["left"];
        var path = new List<DpadUI.IElement>();
        // Right, right, then a third right through the pushthrough, where the base screen's Match
        // is null; then left, then down along the link to "below".
        foreach (Vector2 dir in new[] { Vector2.right, Vector2.right, Vector2.right, Vector2.left, Vector2.down })
        {
            dpad.ChangeFocus(dir);
            path.Add(dpad._pFocusElement);
        }
        // The element below the modal is out of reach.
        Assert.Equal(new[] { e["middle"], e["right"], e["right"], e["middle"], e["middle"] }, path);

        dpad.OnExitScreen(popup);
        // Closing the popup leaves the focus on none of its elements.
        Assert.DoesNotContain(dpad._pFocusElement, popup.Items);
    }

    [Fact]
    public void TheInputModuleReadsTouchesFromTheInstalledOverrides()
    {
        OverridableInputModule module = null;
        Load(() => module = new GameObject("EventSystem").AddComponent<OverridableInputModule>());
        BaseInput input = module.input;
        // The module reads through the OverridableInput singleton rather than the device.
        Assert.Same(OverridableInput._pInstance, input);

        // Until the overrides are installed, reading touches is refused.
        Assert.Throws<InvalidOperationException>(() => input.touchCount);
        Assert.Throws<InvalidOperationException>(() => input.GetTouch(0));
        var asked = new List<int>();
        OverridableInput._pInstance._pGetTouchCountOverride = () => 2;
        // The delegate gets the requested index; the log shows GetTouch(1) passes 1 straight
        // through.
        OverridableInput._pInstance._pGetTouchOverride = index => { asked.Add(index); return new Touch(); };
        Assert.Equal(2, input.touchCount);
        input.GetTouch(1);
        Assert.Equal(new[] { 1 }, asked);

        // A second one is refused and the first stays the instance.
        new GameObject("Second").AddComponent<OverridableInput>();
        Assert.Same(input, OverridableInput._pInstance);
        // The rejected duplicate logs an error that the test finds by its wording.
        Assert.Contains(Debug.Errors, e => e.Contains("Expected to be the only component"));
    }
}

/// <summary> The UI input of the first scene: blocked by request, or read from an override. </summary>
public class UIInputInPlayTests : GameTest
{
    /// <summary>
    /// Presses at from, moves 100 px right for 20 frames, lifts the finger (SetTouches with no
    /// touches) and waits 2 frames to settle; returns how far the player moved.
    /// </summary>
    private static Vector3 DragRight(Vector2 from)
    {
        Vector3 start = ThePlayer.transform.position;
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { position = from + new Vector2(100f, 0f), phase = TouchPhase.Moved });
        EngineHost.Step(20);
        Input.SetTouches();
        EngineHost.Step(2);
        return ThePlayer.transform.position - start;
    }

    [Fact]
    public void BlockedInputMovesNothingUntilTheBlockGoes()
    {
        CalmZombies();
        SkipOpening();
        EngineHost.Step();
        // Any object works as the requester token; the same object has to be passed again to lift
        // this block.
        object requester = new object();
        UGUIInputBlocker.RequestInputBlocked(true, requester);
        // While blocked, the whole drag leaves the player exactly where it was.
        Assert.Equal(Vector3.zero, DragRight(new Vector2(300f, 300f)));

        UGUIInputBlocker.RequestInputBlocked(false, requester);
        // Once the same requester lifts the block, the same drag moves the player more than 1 unit
        // along +x.
        Assert.True(DragRight(new Vector2(300f, 300f)).x > 1f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void OverriddenTouchesReachThePlayerControl()
    {
        CalmZombies();
        SkipOpening();
        EngineHost.Step();
        // A caller gives the scene's input module an overridable input, fed from its own touches.
        GameObject events = EventSystem.current.gameObject;
        OverridableInput overridable = events.AddComponent<OverridableInput>();
        // The scene's StandaloneInputModule now reads touches from the override instead of the
        // device.
        events.GetComponent<StandaloneInputModule>().inputOverride = overridable;
        var touches = new List<Touch>();
        // Both delegates read this local list, so the test changes touches by editing it between
        // steps.
        overridable._pGetTouchCountOverride = () => touches.Count;
        overridable._pGetTouchOverride = index => touches[index];

        // The device has no finger down; the override's press and drag take the player out of the hook and along.
        Vector3 start = ThePlayer.transform.position;
        touches.Add(new Touch { position = new Vector2(300f, 300f), phase = TouchPhase.Began });
        EngineHost.Step();
        // Replaces the press with a move 100 px to the right.
        touches[0] = new Touch { position = new Vector2(400f, 300f), phase = TouchPhase.Moved };
        EngineHost.Step(20);
        // The drag has put the player in PLAYER_MOVE_ON_RAFT.
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());
        Assert.True((ThePlayer.transform.position - start).magnitude > 1f);

        // Its release stops the player.
        touches.Clear();
        // An empty list reports zero touches, which reads as a release; the position is then
        // checked to stay the same for 10 more frames.
        EngineHost.Step(2);
        Vector3 stopped = ThePlayer.transform.position;
        EngineHost.Step(10);
        Assert.Equal(stopped, ThePlayer.transform.position);
        Assert.Empty(Debug.Errors);
    }
}
