/* ScreenBase.cs */

using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using PrinoLix;
using TMPro;
using I2.Loc;
using ScreenManager = ScreenFacade;

public class ScreenBase : MonoBehaviour {
    /// <summary>
    /// Called when [screen show]. Triggers _tweenType to TweenType.TweenIn. Display should be shown.
    /// </summary>
    public event System.Action _pOnShowScreen;

    /// <summary>
    /// Called when [screen show complete]. Triggers _tweenType to TweenType.Idle, Display is showing and fully visible
    /// </summary>
    public event System.Action _pOnShowComplete;

    /// <summary>
    /// Called when [screen exit]. Triggers _tweenType to TweenType.TweenOut. Display should be visible.
    /// </summary>
    public event System.Action _pOnExitScreen;

    /// <summary>
    /// Called when [screen exit complete]. Triggers _tweenType to TweenType.Idle, display should not be visible, should not be able to see anything.
    /// </summary>
    public event System.Action _pOnExitComplete;

    /// <summary>
    /// Called when [layout is changed].
    /// </summary>
    public event Action<bool> _pOnLayoutChanged;

    /// <summary>
    /// Triggered when the depth/layering of an ANY screen has changed.
    /// </summary>
    public static event Action<ScreenBase> _pOnScreenDepthChanged;

    /// <summary>
    /// Gets a value indicating whether [is showing].
    /// </summary>
    public bool _pIsShowing
    {
        get
        {
            return _isShowing;
        }
    }

    public bool _pIsManualShow
    {
        get { return _isManualShow; }
    }

    public ScreenTweenType _pCurrentTweenType
    {
        get
        {
            return _tweenType;
        }
    }

    public bool _pIsTweening
    {
        get
        {
            // Both TweenIn and TweenOut count as tweening.
            return _tweenType != ScreenTweenType.Idle;
        }
    }

    public Canvas _pCanvas
    {
        get
        {
            return _canvas;
        }
    }

    /// <summary>
    /// Gets or sets the alpha of the screen panel
    /// </summary>
    protected float _pAlpha
    {
        get
        {
            return _panel.alpha;
        }

        set
        {
            _panel.alpha = value;
        }
    }

    /// <summary>
    /// how many screens it sits under
    /// </summary>
    /// <value>The depth.</value>
    public int _pDepth { get; protected set; }

    public string _pScreenName
    {
        // Unity appends "(Clone)" to instantiated objects, so "Shop(Clone)" gives "Shop".
        get { return name.Replace("(Clone)", ""); }
    }

    /// <summary>
    /// Gets the is layer.
    /// </summary>
    public bool _pIsLayer
    {
        get
        {
            return _isLayer;
        }
    }

    /// <summary>
    /// Gets the screen flow that is owning _this_ screen
    /// </summary>
    /// <value>The _screen flow.</value>
    public ScreenFlow _pScreenFlow
    {
        get
        {
            return _screenFlow;
        }
    }

    /// <summary>
    /// Gets the list of layers registered to _this_ screen. If _this_ screen is a layer it will not return anything.
    /// </summary>
    /// <value>The layers.</value>
    public IList<ScreenBase> _pLayers
    {
        get
        {
            return _layers;
        }
    }

    public bool _pIsUseSecondaryRootCanvas
    {
        get { return _isUseSecondaryRootCanvas; }
    }

    private bool _pUseSafeArea
    {
        get
        {
            // Safe-area handling is on only when a safe RectTransform is assigned in the
            // inspector.
            return _screenSafeRect != null;
        }
    }

    public RectTransform _pScreenSafeRect
    {
        get { return _screenSafeRect; }
    }

    public bool _pIsVisible
    {
        get { return _isVisible; }
    }

    /// <summary>
    /// Whether the screen's object is on, which it stays while it shows and until its exit ends.
    /// </summary>
    public bool _pIsTransElementVisible
    {
        get { return gameObject.activeInHierarchy; }
    }

    public Canvas canvas
    {
        get { return _canvas; }
    }

    /// <summary>
    /// Whether the screen's canvas keeps its own sorting order instead of taking one from the screen manager.
    /// </summary>
    public bool overrideSorting
    {
        get { return _canvas != null && _canvas.overrideSorting; }
    }

    public int sortingOrder
    {
        get { return _uguiScreenDepth; }
    }

    public int depth
    {
        get { return _pDepth; }
    }

    public int priority
    {
        get { return _uguiScreenDepth; }
    }

    /// <summary>
    /// Called by ScreenManager when it registers the screen: the screen finds its panel and tweeners and
    /// stays hidden until it is shown.
    /// </summary>
    public void Init(ScreenFacade screenFacade)
    {
        this._panel = GetComponent<CanvasGroup>();
        this._tweeners = GetComponentsInChildren<IScreenTweener>(true);

        if (this._isShowing == false)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual bool CanShow()
    {
        return true;
    }

    public void Hide(bool isForceExitImmediate, bool doClearHistory)
    {
        this.ExitScreen(false, isForceExitImmediate);
    }

    /// <summary>
    /// Unity3D Awake(). Calls when creating an instance of the screen / object
    /// </summary>
    protected virtual void Awake()
    {
        // This caches the current safe area without applying it. ShowScreen only applies it if it
        // differs from this value, so the anchors set in the editor stay until the safe area
        // changes.
        if (this._pUseSafeArea)
        {
            this._lastSafeArea = this.GetSafeArea();
        }
    }

    /// <summary>
    /// Registers the screen into ScreenManager
    /// </summary>
    [ContextMenu("Register Screen")]
    public void RegisterScreen()
    {
        //Register all UI Screens
        if (!UnitTestHandler._pIsUnitTestMode)
        {
            ScreenManager pScreenManager = ScreenManager._pInstance;

            if (null != pScreenManager)
            {
                // Each call creates a new ScreenFlow. ShowScreen later replaces it with the flow
                // it is given.
                this._screenFlow = new ScreenFlow(this);

                pScreenManager.RegisterUIScreen(this._screenFlow);
                this.OnRegisterScreen();
            }
            else
            {
                DebugUtil.LogError("Screen manager missing!");
            }
        }
    }

    /// <summary>
    /// Called when ScreenManager has registered all the screens for the current build
    /// </summary>
    public virtual void OnNewScreensRegistered()
    {}

    /// <summary>
    /// Adds a ScreenBase as a Layer to _this_ _screen
    /// </summary>
    /// <param name="layer">Layer.</param>
    public void AddLayer(ScreenBase layer)
    {
        // Only screens flagged _isLayer are accepted. The same layer can be added more than once,
        // and then ForEachLayer visits it each time.
        if (layer._pIsLayer == false)
        {
            DebugUtil.LogError("This screen:" + layer + " is not a layer");
            return;
        }

        this._layers.Add(layer);
    }

    /// <summary>
    /// Removes a ScreenBase as a Layer to _this_ _screen
    /// </summary>
    /// <param name="layer">Layer.</param>
    public void RemoveLayer(ScreenBase layer)
    {
        if (layer != null && layer._pIsLayer == false)
        {
            DebugUtil.LogError("This screen:" + layer + " is not a layer");
            return;
        }

        // Null is ignored. A layer that is still showing is logged but removed anyway, and
        // List.Remove drops only its first occurrence.
        if (layer != null)
        {
            if (layer._pIsShowing == true)
            {
                DebugUtil.LogError("Removing " + layer._pScreenName + " layer. It's currently showing. Please exit the screen before you remove it as a layers" 
                    + "\nCurrent Screen:" + ScreenManager._pInstance._pCurrentScreen + " - Has a layer called " + layer._pScreenName + " - and this is active" );
            }

            this._layers.Remove(layer);
        }
    }

    /// <summary>
    /// Removes all layers from the screen.
    /// </summary>
    public void RemoveAllLayers()
    {
        foreach (ScreenBase layer in this._layers)
        {
            if (layer._pIsShowing == true)
            {
                DebugUtil.LogError("Removing " + layer._pScreenName + " layer. It's currently showing. Please exit the screen before you remove it as a layers"
                    + "\nCurrent Screen:" + ScreenManager._pInstance._pCurrentScreen + " - Has a layer called " + layer._pScreenName + " - and this is active");
            }
        }

        // Layers are cleared even if some were reported as still showing.
        this._layers.Clear();
    }

    /// <summary>
    /// Sets the layers for this screen
    /// </summary>
    /// <param name="layers">Layers.</param>
    public void SetLayers(params ScreenBase[] layers)
    {
        this.RemoveAllLayers();

        // Entries that are not layers are logged and skipped, and the rest are still added.
        foreach (ScreenBase layer in layers)
        {
            this.AddLayer(layer);
        }
    }

    /// <summary>
    /// Performs an action on this screen and all its layers
    /// </summary>
    /// <param name="includeSelf">pass true if you want the action to be performed on this ScreenBase</param>
    /// <param name="action">function to perform on each layer</param>
    /// <param name="layerMatch">only perform the action if the layer fulfills the condition</param>
    public void ForEachLayer(bool includeSelf, Action<ScreenBase> action, Predicate<ScreenBase> layerMatch = null)
    {
        // Self is visited first, and layerMatch is never applied to self.
        if (includeSelf)
        {
            action(this);
        }

        foreach (ScreenBase item in this._layers)
        {
            if (layerMatch == null || layerMatch(item) == true)
            {
                action(item);
            }
        }
    }

    /// <summary>
    /// Performs an action asynchronously on each layer of this screen.
    /// </summary>
    /// <param name="includeSelf">pass true if you want the action to be performed on this ScreenBase</param>
    /// <param name="asyncAction">function to perform on each layer</param>
    /// <param name="onComplete">called when the action is complete on each layer</param>
    /// <param name="layerMatch">only perform the action if the layer fulfills the condition</param>
    public JobCounter ForEachLayerAsync(bool includeSelf, Action<ScreenBase, Action> asyncAction, Action onComplete = null, Predicate<ScreenBase> layerMatch = null)
    {
        JobCounter actionJobs = new JobCounter();

        if (includeSelf)
        {
            // Each job is counted before its action starts, so an action that completes
            // synchronously still balances the counter.
            actionJobs.addNewJob();

            asyncAction(this, () => { actionJobs.markJobAsComplete(); });
        }

        // for all of my _layers
        foreach (ScreenBase s in this._layers)
        {
            // if this layer passes the layerMatch test
            if (layerMatch == null || layerMatch(s) == true)
            {
                actionJobs.addNewJob();

                // call the asynchronous action
                asyncAction(s, () => { actionJobs.markJobAsComplete(); });
            }
        }

        // onComplete is handed to the counter only after every matching action has been started.
        if (onComplete != null)
        {
            actionJobs.setResponseIfNoJobsActive(
                () =>
                {
                    onComplete();
                });
        }

        return actionJobs;
    }

    public ScreenBase FindLayer(bool includeSelf, Predicate<ScreenBase> pred)
    {
        // Self is tested first, then layers in list order. The first match wins, and the result is
        // null if nothing matches.
        if (includeSelf && pred(this))
        {
            return this;
        }

        foreach (ScreenBase s in this._layers)
        {
            if (pred(s))
            {
                return s;
            }
        }

        return null;
    }

    private void Initialise()
    {
        if (this._initialised)
        {
            return;
        }

        if (_tweeners != null)
        {
            foreach (IScreenTweener iScreenTweener in this._tweeners)
            {
                if (iScreenTweener != null)
                {
                    iScreenTweener.Initialise();
                }
            }
        }

        this._initialised = true;

        OnInitialise();
    }

    /// <summary>
    /// This virtual call replaces the Awake call - called by ScreenManager
    /// </summary>
    protected virtual void OnRegisterScreen()
    {}

    /// <summary>
    /// This virtual call replaces the Start call - is first called by ScreenManager. Called once per session of a screen
    /// </summary>
    protected virtual void OnInitialise()
    {}

    /// <summary>
    /// Replaces the OnEnable call - called by ScreenManager
    /// The instance is returning to the foreground.
    /// </summary>
    protected virtual void OnShowScreen()
    {}

    /// <summary>
    /// Replaces the OnDisable call - called by ScreenManager
    /// </summary>
    protected virtual void OnExitScreen()
    {}

    /// <summary>
    /// Called by _tweenType when TweenState == TweenState.TweenIn -> 
    /// TweenState.Idle. RootScreenObject should be showing and fully visible
    /// </summary>
    protected virtual void OnScreenShowComplete()
    {
        // The safe area is checked again after the show finishes, in case it changed while the
        // screen was animating in.
        if (this._pUseSafeArea && this._lastSafeArea != this.GetSafeArea())
        {
            this._lastSafeArea = this.GetSafeArea();
            ApplySafeArea(this._lastSafeArea);
        }
    }

    /// <summary>
    /// Called by _tweenType when TweenState == TweenState.TweenOut -> 
    /// TweenState.TweenIdle. MUST set RootScreenObject.SetActive(false).
    /// </summary>
    protected virtual void OnScreenExitComplete()
    {
        // The screen is hidden only when the alpha is exactly 0. At any other alpha, this method
        // leaves the object active and no soft-exit hook fires.
        if (this._panel.alpha == 0)
        {
            if (this._canvas != null)
            {
                // Clearing overrideSorting lets Update reapply the sorting order the next time the
                // screen becomes active.
                this._canvas.overrideSorting = false;
            }

            gameObject.SetActive(false);
            
            // After SetActive(false), activeInHierarchy is false, so this always reaches
            // OnScreenSoftExitComplete.
            this.CheckScreenSoftExitComplete();
        }
    }

    private void CheckScreenSoftExitComplete()
    {
        if (gameObject.activeInHierarchy == false)
        {
            this.OnScreenSoftExitComplete();
            Action onSoftExitComplete = this._onNextSoftExitComplete;
            this._onNextSoftExitComplete = null;
            onSoftExitComplete?.Invoke();
        }
    }

    /// <summary>
    /// Called by ScreenManager when exiting this screen after it has been fully hidden. Screen will still be active.
    /// </summary>
    protected virtual void OnScreenSoftExitComplete()
    {}

    public bool IsReadyToExitTransition
    {
        get
        {
            return this._isReadyToExitTransition;
        }
    }

    public static string formatCamelCaseForDebug(string camelCase)
    {
        // This puts a space before each capital, then trims. For example, "PlayerScore" gives "
        // Player Score", which becomes "Player Score".
        return System.Text.RegularExpressions.Regex.Replace(camelCase, "([A-Z])", " $1").Trim();
    }

    public void Navigate(ScreenBase nextScreen, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = null)
    {
        ScreenManager.getInstance().Navigate(this, nextScreen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void NavigateBack(Action onComplete = null)
    {
        ScreenManager.getInstance().NavigateBack(this, onComplete);
    }

    public void EndFlow(Action onComplete = null)
    {
        ScreenManager.getInstance().EndFlow(this, onComplete);
    }

    public void ShowPopupOverlay(ScreenBase popupOverlay, Action onShowComplete = null, Action onPopupOverlayEnd = null)
    {
        ScreenManager._pInstance.ShowPopupOverlay(this, popupOverlay, onShowComplete, onPopupOverlayEnd);
    }

    public void ShowScreen(ScreenFlow screenFlow, bool isScreenTransition, Action onComplete = null)
    {
        this.gameObject.SetActive(true);
        this._onNextShowComplete = onComplete;
        this._screenFlow = screenFlow;
        this._isShowing = true;
        this._isManualShow = false;

        //reset scale of panel
        RectTransform panelRectTransform = this._panel.GetComponent<RectTransform>();
        // Only x and y are reset to 1. The existing z scale is kept.
        panelRectTransform.localScale = new Vector3(1, 1, panelRectTransform.localScale.z);

        // Initialise runs its body only on the first show. Later shows return at once.
        this.Initialise();

        //set off screen onEnable
        this.transform.localPosition = new Vector3(0, 2000, 0);
        this.transform.localScale = Vector3.one;

        if (this._pUseSafeArea)
        {
            // Anchors are rewritten only when Screen.safeArea differs from the last applied or
            // cached rect.
            RefreshScreenSafe();
        }

        this._isVisible = true;
        this._panel.alpha = 1;
        this._tweenType = ScreenTweenType.TweenIn;
        this._endingTweenType = ScreenTweenType.TweenIn;
        this._transitioningTimer = 0;
        this.OnShowScreen();
        this._pOnShowScreen?.Invoke();
        this.ForEachTweener(t => t.TweenIn());
    }

    public void CancelShowScreen()
    {
        // This runs the show-complete logic directly, including the safe-area check.
        this.OnScreenShowComplete();
    }

    public void ExitScreen(bool isScreenTransition, bool isForceExitImmediate = false)
    {
        // The state changes here, and Update drives the exit from the next frame onward.
        this._tweenType = ScreenTweenType.TweenOut;
        this._endingTweenType = ScreenTweenType.TweenOut;
        this._isShowing = false;
        this._isManualShow = false;

        this._isVisible = false;
        this._transitioningTimer = 0;
        this.OnExitScreen();
        this._pOnExitScreen?.Invoke();
        this.ForEachTweener(t => t.TweenOut());

        if (isForceExitImmediate)
        {
            this._tweenType = ScreenTweenType.Idle;
            this.CheckTweenEnded();
        }
    }

    /// <summary>
    /// Exits the screen and calls onExitComplete once its exit has finished.
    /// </summary>
    public void ExitScreen(bool isScreenTransition, bool isForceExitImmediate, Action onExitComplete)
    {
        this._onNextHardExitComplete = onExitComplete;
        this.ExitScreen(isScreenTransition, isForceExitImmediate);
    }

    protected virtual void Update()
    {
        switch (this._tweenType)
        {
            case ScreenTweenType.TweenIn:

                if (this._tweeners != null)
                {
                    int autoTweenInCount;
                    int autoTweenOutCount;
                    int autoTweenOutBlockingCount;
                    this.CountActiveTweeners(out autoTweenInCount, out autoTweenOutCount, out autoTweenOutBlockingCount);

                    // Any auto-tween-out still running from an earlier exit is cut short on the
                    // screen and every layer, so it cannot play over the incoming transition.
                    if (autoTweenOutCount > 0)
                    {
                        foreach (ScreenBase layer in this._layers)
                        {
                            layer.ForceEndTransitionWidgetsAutoTweenOut();
                        }

                        this.ForceEndTransitionWidgetsAutoTweenOut();
                    }

                    //if when we start transition in we find we have no tweeners we goto idle because we're no where done.
                    if (autoTweenInCount <= 0)
                    {
                        this._tweenType = ScreenTweenType.Idle;

                        //when you're technically sequencing a forward screen and there was a better screen user would almost always want to see that to. 
                        foreach (ScreenBase layer in this._layers)
                        {
                            layer.ForceEndTransitionWidgetsAutoTweenIn();
                        }

                        this.ForceEndTransitionWidgetsAutoTweenIn();
                    }
                }
                else//there are no tweeners. 
                {
                    this._tweenType = ScreenTweenType.Idle;
                    
                    //when you're technically sequencing a forward screen and there was a better screen user would almost always want to see that to. 
                    foreach (ScreenBase layer in this._layers)
                    {
                        layer.ForceEndTransitionWidgetsAutoTweenIn();
                    }

                    this.ForceEndTransitionWidgetsAutoTweenIn();
                }

                //when you're going back to the root screen from screen that you never closed
                //that root screen may be showing for the first time, but not need tweening.
                //so it doesn't go into Idle or Tweenout so it never triggers the show complete and that screen is left in the show state forever
                this._transitioningTimer += Time.deltaTime;

                // This is a fallback so a screen never stays in TweenIn. More than one second of
                // accumulated frame time forces Idle, whatever the tweeners are doing.
                if (this._transitioningTimer > 1f)
                {
                    this._tweenType = ScreenTweenType.Idle;
                }

                break;

        case ScreenTweenType.TweenOut:
                if (this._tweeners != null)
                {
                    int autoTweenInCount;
                    int autoTweenOutCount;
                    int autoTweenOutBlockingCount;
                    this.CountActiveTweeners(out autoTweenInCount, out autoTweenOutCount, out autoTweenOutBlockingCount);

                    // Once no blocking auto-tween-out remains, the exit is marked Idle and any remaining
                    // out-widgets on the screen and its layers are ended.
                    if (autoTweenOutBlockingCount <= 0)
                    {
                        this._tweenType = ScreenTweenType.Idle;

                        foreach (ScreenBase layer in this._layers)
                        {
                            layer.ForceEndTransitionWidgetsAutoTweenOut();
                        }

                        this.ForceEndTransitionWidgetsAutoTweenOut();
                    }

                    //if we dive forward too fast we want the back screen to finish transition
                    if (autoTweenOutBlockingCount <= 0)
                    {
                        foreach (ScreenBase layer in this._layers)
                        {
                            layer.ForceEndTransitionWidgetsAutoTweenOut();
                        }

                        this.ForceEndTransitionWidgetsAutoTweenOut();
                    }
                }
                else
                {
                    this._tweenType = ScreenTweenType.Idle;

                    foreach (ScreenBase layer in this._layers)
                    {
                        layer.ForceEndTransitionWidgetsAutoTweenOut();
                    }

                    this.ForceEndTransitionWidgetsAutoTweenOut();
                }

                this._transitioningTimer += Time.deltaTime;

                if (this._transitioningTimer > 1f)
                {
                    this._tweenType = ScreenTweenType.Idle;
                }
            
                break;
            default:
                // The timer is cleared only on a frame that starts Idle. A timer left over from a
                // frame that just turned Idle is therefore still in place until the next Update.
                if (this._transitioningTimer > 0)
                {
                    this._transitioningTimer = 0;
                }
                break;
        }

        // Sorting is reapplied only while overrideSorting is false. RefreshCanvasSortingOrder sets
        // it to true for overlay canvases, so this runs once until exit clears the flag.
        if (this._canvas != null && this._canvas.overrideSorting == false)
        {
            this.RefreshCanvasSortingOrder();
        }

        this.CheckTweenEnded();
    }

    /// <summary>
    /// Completes a show or an exit once its tween has come to Idle: a shown screen comes back on
    /// screen; an exited one is hidden.
    /// </summary>
    private void CheckTweenEnded()
    {
        ScreenTweenType ended = this._endingTweenType;
        if (this._tweenType != ScreenTweenType.Idle || ended == ScreenTweenType.Idle)
        {
            return;
        }

        this._endingTweenType = ScreenTweenType.Idle;

        if (ended == ScreenTweenType.TweenIn)
        {
            this.transform.localPosition = Vector3.zero;
            this.OnScreenShowComplete();
            this._pOnShowComplete?.Invoke();
            Action onShowComplete = this._onNextShowComplete;
            this._onNextShowComplete = null;
            onShowComplete?.Invoke();
        }
        else
        {
            this._panel.alpha = 0;
            this.OnScreenExitComplete();
            this._pOnExitComplete?.Invoke();
            Action onExitComplete = this._onNextHardExitComplete;
            this._onNextHardExitComplete = null;
            onExitComplete?.Invoke();
        }
    }

    private void ForEachTweener(Action<IScreenTweener> action)
    {
        foreach (IScreenTweener iScreenTweener in this._tweeners)
        {
            action(iScreenTweener);
        }
    }

    public void EndTweenIn()
    {
        // This does nothing unless the screen is tweening in. Widget tweens are force-ended before
        // the state becomes Idle.
        if (this._tweenType == ScreenTweenType.TweenIn)
        {
            this.ForceEndTransitionWidgetsAutoTweenIn();
            this._tweenType = ScreenTweenType.Idle;
        }
    }

    public void EndTweenOut()
    {
        if (this._tweenType == ScreenTweenType.TweenOut)
        {
            //by NOT calling ForceEndTransitionWidgetsAutoTweenOut
            //the ScreenBase.OnScreenExitComplete func takes over
            this._tweenType = ScreenTweenType.Idle;
        }
    }

    /// <summary>
    /// colours must hold at least two entries. Example with 3 colours and progress 0.75: each
    /// segment spans 0.5, so segmentTotal is 1.5, the index is 1 and the remainder 0.5. The result
    /// is halfway between colours[1] and colours[2].
    /// </summary>
    public static Color getColourFromArray(Color[] colours, float decimalProgress)
    {
        // don't let the progress go beyond 0 - 1
        decimalProgress = Mathf.Clamp(decimalProgress, 0f, 1f);

        // multiply the progress to find the colour segment (if we have 3 colours, then each segment is 50% of the progress)
        float segmentNormal = 1f / (colours.Length - 1);

        // find where our progress value falls in the set of colours
        float segmentTotal = decimalProgress / segmentNormal;

        // round down and cast the segment to an int to get the nearest colour index
        int roundedSegment = Mathf.FloorToInt(segmentTotal);

        //. if we're at the last segment then we want to still use the two last colours
        if (roundedSegment == colours.Length - 1)
        {
            // With 3 colours and progress 1, segmentTotal is 2, which would index past the end.
            // Stepping back to 1 with remainder 1 returns colours[2] exactly.
            roundedSegment--;
        }

        // combine the original decimal with the rounded value to get the missing percentage
        float progressPercentage = (segmentTotal - roundedSegment);

        // find the difference between colours we need to change across to reach our destination
        Color colourDelta = colours[roundedSegment + 1] - colours[roundedSegment];

        // multiply the colour delta to find the colour off by the amount we have missing
        Color colourPercentageHue = colourDelta * progressPercentage;

        // add this off-amount back to our rounded colour
        return colours[roundedSegment] + colourPercentageHue;
    }

    protected string Localise(string key)
    {
        return LocalizationManager.GetTranslation(key);
    }

    /// <summary>
    /// Notifies the ScreenBase that the device back button was pressed. The ScreenManager delegates this to the top -most screen.
    /// </summary>
    /// <param name="isHandled">set to <c>true</c> if handled.</param>
    public void NotifyDeviceBackButtonPressed(ref bool isHandled)
    {
        // Only a showing, idle screen gets the press. Otherwise isHandled is left unchanged, so
        // the caller can pass it on.
        if (this._pIsShowing == true && this._pCurrentTweenType == ScreenTweenType.Idle)
        {
            this.OnDeviceBackButtonPressed(ref isHandled);
        }
    }

    protected virtual void OnDeviceBackButtonPressed(ref bool isHandled)
    { }

    /// <summary>
    /// Notifies to listeners (e.g. Widget) that the layout (size) of this screen changed to an unspecific intent.
    /// </summary>
    /// <param name="hasContentChanged">If set to <c>true</c> the screens contents likely has changed.</param>
    protected void NotifyLayoutChanged(bool hasContentChanged = false)
    {
        // This is a no-op when nothing is subscribed.
        if (this._pOnLayoutChanged != null)
        {
            this._pOnLayoutChanged(hasContentChanged);
        }
    }

    private void ForceEndTransitionWidgetsAutoTweenIn()
    {
        if (this._tweeners != null)
        {
            foreach (IScreenTweener iScreenTweener in this._tweeners)
            {
                if (iScreenTweener != null)
                {
                    iScreenTweener.ForceEndTweenIn();
                }
            }
        }
    }

    private void ForceEndTransitionWidgetsAutoTweenOut()
    {
        if (this._tweeners != null)
        {
            foreach (IScreenTweener iScreenTweener in this._tweeners)
            {
                if (iScreenTweener != null)
                {
                    iScreenTweener.ForceEndTweenOut();
                }
            }
        }
    }

    private void RefreshCanvasSortingOrder()
    {
        //the panel alpha handler changes the panel sorting order directly. overriding it and resetting it each frame
        if (this._canvas != null && this._canvas.renderMode == RenderMode.ScreenSpaceOverlay && ScreenManager._pInstance._pScreenModel != null)
        {
            // This adds the screen's own uGUI depth to the system depth, so layered screens stack
            // by _uguiScreenDepth. For example, a depth of 3 over a system depth of 100 gives
            // sorting order 103.
            this._canvas.sortingOrder = this._uguiScreenDepth + ScreenManager._pInstance._pScreenModel._pSystemScreenDepth;
            this._canvas.overrideSorting = true;
        }

        if (this.gameObject.activeInHierarchy == false)
        {
            // This is reached only from Update after _canvas was checked for null.
            this._canvas.overrideSorting = false;
        }
    }

    private void RefreshScreenSafe()
    {
        if (this._lastSafeArea != this.GetSafeArea())
        {
            this._lastSafeArea = this.GetSafeArea();
            ApplySafeArea(this._lastSafeArea);
        }
    }

    private Rect GetSafeArea()
    {
        return Screen.safeArea;
    }

    private void ApplySafeArea(Rect rect)
    {
        // Anchors are fractions of the screen: the safe area's pixel edges divided by the screen's
        // size. For example, a 2400 wide screen with a safe area from 100 to 2300 gives 0.04 to
        // 0.96.
        float scaleFactorX = 1 / (float)Screen.width;
        float scaleFactorY = 1 / (float)Screen.height;

        this._screenSafeRect.anchorMin = new Vector2(rect.x * scaleFactorX, rect.y * scaleFactorY);
        this._screenSafeRect.anchorMax = new Vector2((rect.x + rect.width) * scaleFactorX, (rect.y + rect.height) * scaleFactorY);
    }

    /// <summary>
    /// _tweeners must be non-null here. Both callers in Update check this first.
    /// </summary>
    private int CountActiveTweeners(out int autoTweenInCountOut, out int autoTweenOutCountOut, out int autoTweenOutBlockingCountOut)
    {
        int autoTweenCount = 0;

        autoTweenInCountOut = 0;
        autoTweenOutCountOut = 0;
        autoTweenOutBlockingCountOut = 0;

        // count our active screen tweeners 
        foreach (IScreenTweener iScreenTweener in this._tweeners)
        {
            // Only tweeners that are tweening or waiting are counted. Each one lands in at most
            // one bucket, and the return value also includes active tweeners of any other
            // transition type.
            if (iScreenTweener != null && iScreenTweener.IsTweeningOrWaiting)
            {
                autoTweenCount++;

                if (iScreenTweener.TransitionType == ScreenTransitionType.AutoTweenIn)
                {
                    autoTweenInCountOut++;
                }

                if (iScreenTweener.TransitionType == ScreenTransitionType.AutoTweenOut)
                {
                    autoTweenOutCountOut++;
                }

                if (iScreenTweener.TransitionType == ScreenTransitionType.AutoTweenOutBlocking)
                {
                    autoTweenOutBlockingCountOut++;
                }
            }
        }

        return autoTweenCount;
    }

    /// <summary>
    /// Indicates whether this screen should manage the activation of its game object itself.
    /// In that case, LiveScreenFlows will treat the screen as always ready for transitions (no wait for tweenings).
    /// 
    /// [Introduced along global dialogs]
    /// </summary>
    private bool _isManualShow;

    private System.Action _onNextShowComplete;
    private System.Action _onNextHardExitComplete;
    private System.Action _onNextSoftExitComplete;

    private IScreenTweener[] _tweeners;

    /// <summary>
    /// Whether the screen is visible.
    /// </summary>
    protected bool _isVisible;
    private bool _isShowing;
    private bool _initialised;

    [SerializeField]
    private Canvas _canvas;

    protected CanvasGroup _panel;
    
    /// <summary>
    /// _this_ screen depth in uGUI screen. Screens layered in front of each other require different sorting orders that are not
    /// related to the _pDepth property in the ScreenManager
    /// </summary>
    [SerializeField]
    private int _uguiScreenDepth;

    /// <summary>
    /// Is this screen a layer of a screen
    /// </summary>
    [SerializeField]
    private bool _isLayer;

    /// <summary>
    /// specifies wether to use SecondaryRootCanvas in MainScreenController instead of SystemPopupRootCanvas
    /// if this is set to true, the screen will be displayed above SystemPopupRootCanvas.
    /// This option is useful for displaying loading screens, because we usually block the client during 
    /// handling the process and we can't display it above the regular popups otherwise
    /// </summary>
    [SerializeField]
    private bool _isUseSecondaryRootCanvas;

    /// <summary>
    /// The screen flow.
    /// </summary>
    private ScreenFlow _screenFlow;
    private ScreenFlow _screenFlowForNavigateEndFlow;

    /// <summary>
    /// The layers.
    /// </summary>
    private List<ScreenBase> _layers = new List<ScreenBase>();

    [SerializeField]
    private RectTransform _screenSafeRect;
    private Rect _lastSafeArea;

    private ScreenTweenType _tweenType;
    private ScreenTweenType _endingTweenType;
    private float _transitioningTimer;

    protected bool _isReadyToExitTransition;

    public enum ScreenTweenType
    {
        /// We are not tweening the screen in or out, we are idle
        Idle,

        /// Screen is in the process of tweening in
        TweenIn,

        /// Screen is in the process of tweening out
        TweenOut
    };
}
