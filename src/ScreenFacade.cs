/*
 * Keeps a registry of every screen in the scene and sends show, back and popup requests to screen
 * flows: one main flow plus pooled flows that each popup overlay gets. After a flow changes, after
 * registration ends, and in each LateUpdate while any screen is visible or tweening, it re-sorts
 * the canvases of visible screens and recomputes the current screen. The current screen is the
 * current screen of the last active flow. It also rebuilds a location string from every flow's
 * screen, and raises the static events when the screen or location changes. Awake must run before
 * Start, because Start uses the lists and pool that Awake creates. Registration in Start is
 * wrapped in Begin/End calls, and the job counter's completion callback finishes it.
 */
using PrinoLix;
using System;
using System.Collections.Generic;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

public partial class ScreenFacade : MonoBehaviour
{
    #region [ MEMBERS ]

    /// <summary>
    /// Raised by RegisterScreen once for each non-null screen, after that screen's Init has run.
    /// </summary>
    public static event Action<ScreenBase> _pOnRegisterScreen;

    /// <summary>
    /// Raised when the last active flow's current screen differs from the stored one; the location
    /// refresh follows it.
    /// </summary>
    public static event Action _pOnCurrentScreenChanged;

    /// <summary>
    /// Raised only when the slash-joined location string actually differs from the previous one.
    /// </summary>
    public static event Action _pOnCurrentLocationChanged;

    /// <summary>
    /// Raised when a popup tells the game that it has hidden.
    /// </summary>
    public static event Action _pOnHidePopup;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points at this instance, so a newer
    /// facade's reference survives an older one being destroyed.
    /// </summary>
    public static ScreenFacade _pInstance { get; private set; }

    /// <summary>
    /// Being a true constant, this makes Log write every message.
    /// </summary>
    private const bool DO_DEBUG = true;

    private static Comparison<ScreenFlow> _sCompareScreenFlowDepth;

    private static List<ScreenBase> _sSortedScreens = new List<ScreenBase>();

    /// <summary>
    /// Registration order matters: RefreshScreenOrder walks this list, so later visible screens get
    /// higher canvas sorting orders.
    /// </summary>
    private List<ScreenBase> _screens;
    /// <summary>
    /// Keyed by exact runtime type, so a subclass instance is stored under the subclass, not its
    /// base.
    /// </summary>
    private Dictionary<Type, ScreenBase> _screenSingletons;

    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name. This canvas is the default
    /// for ScreenToCanvasWorldPoint, and Awake checks that it is set.
    /// </summary>
    [SerializeField, FormerlySerializedAs("_baseCanvas")]
    private Canvas _uguiMainCanvas;

    [SerializeField]
    private Camera _uguiUICamera;

    /// <summary>
    /// Deactivated in InitScreenFlows, so it starts hidden.
    /// </summary>
    [SerializeField]
    private Canvas _secondaryCanvas;

    /// <summary>
    /// The sorting order that screens on overlay canvases add to their own depth.
    /// </summary>
    [SerializeField]
    private int _systemScreenDepth;
    
    /// <summary>
    /// Created lazily by the first BeginScreenRegistrationJob, with OnEndScreenRegistrationJobs as
    /// its completion callback.
    /// </summary>
    private JobCounter _screenRegistrationJobs;

    #endregion

    #region [ SCREEN FLOW ]

    /// <summary>
    /// Passed to the flow pool's constructor in Awake.
    /// </summary>
    [SerializeField]
    private int _screenFlowCountMax;

    private ObjectPool<ScreenFlow> _screenFlowPool;
    private ScreenFlow _mainScreenFlow;
    /// <summary>
    /// List order is significant: the last flow is treated as the top one, and the main flow is the
    /// first added.
    /// </summary>
    private List<ScreenFlow> _activeScreenFlows;

    private ScreenBase _currentScreen;

    private StringBuilder _currentLocationBuilder;
    /// <summary>
    /// Null until the first location refresh; see RefreshCurrentLocation for how that affects
    /// _previousLocation.
    /// </summary>
    private string _currentLocation;
    private string _previousLocation;

    #endregion

    #region [ PROPERTIES ]

    public Camera _pMainUICamera
    {
        get { return _uguiUICamera; }
    }

    public ScreenBase _pCurrentScreen
    {
        get { return _currentScreen; }
    }

    public string _pCurrentLocation
    {
        get { return _currentLocation; }
    }

    public string _pPreviousLocation
    {
        get { return _previousLocation; }
    }

    public ScreenFlow _pMainScreenFlow
    {
        get { return _mainScreenFlow; }
    }

    /// <summary>
    /// True once at least one popup flow is active alongside the main flow.
    /// </summary>
    public bool _pMoreThanOneFlowActive
    {
        get { return _activeScreenFlows != null && _activeScreenFlows.Count > 1; }
    }

    public ScreenFacade _pScreenModel
    {
        get { return this; }
    }

    public int _pSystemScreenDepth
    {
        get { return _systemScreenDepth; }
    }

    public bool _pIsAnyScreenTweening
    {
        get
        {
            // Linear scan that stops at the first tweening screen; it is false for an empty list.
            for (int i = 0; i < _screens.Count; i++) {
                if (_screens[i]._pIsTweening) {
                    return true;
                }
            }

            return false;
        }
    }

    #endregion

    #region [ MONOBEHAVIOUR ]

    public void Awake()
    {
        _pInstance = this;

        Assert.IsNotNull(_uguiMainCanvas);

        // The pool must exist before Start, because InitScreenFlows draws the main flow from it.
        _screenFlowPool = new ObjectPool<ScreenFlow>(null, _screenFlowCountMax);
        _screens = new List<ScreenBase>();
        _screenSingletons = new Dictionary<Type, ScreenBase>();

        _currentLocationBuilder = new StringBuilder();
        _previousLocation = string.Empty;
    }

    public void Start()
    {
        // Flows must exist before registration finishes, since OnEndScreenRegistrationJobs
        // refreshes order and RefreshCurrentScreen reads the active flows.
        InitScreenFlows();

        // Unsubscribed in OnDestroy so the static handler doesn't keep calling a destroyed facade.
        BackButtonHandler._pOnDeviceBackButtonPressed += OnDeviceBackButtonPressed;

        // Every screen in the scene registers, then they all hear that registration has ended.
        BeginRegisteringScreens();
        // Passing true includes inactive GameObjects, so hidden screens are found too.
        foreach (var screen in FindObjectsOfType<ScreenBase>(true)) {
            screen.RegisterScreen();
        }
        EndRegisteringScreens();
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so canvas order reflects screens shown or tweened
        // this frame.
        CheckRefreshScreenOrder();
    }

    private void OnDestroy()
    {
        BackButtonHandler._pOnDeviceBackButtonPressed -= OnDeviceBackButtonPressed;

        if (_pInstance == this) {
            _pInstance = null;
        }
    }

    public static ScreenFacade getInstance()
    {
        return _pInstance;
    }

    #endregion

    #region [ REGISTRATION ]

    public void BeginRegisteringScreens()
    {
        // Only the list is cleared; _screenSingletons keeps its entries, so re-registering a
        // singleton type takes the duplicate branch in RegisterScreen.
        _screens.Clear();

        BeginScreenRegistrationJob();
    }

    public void EndRegisteringScreens()
    {
        EndScreenRegistrationJob();
    }

    private void BeginScreenRegistrationJob()
    {
        if (_screenRegistrationJobs == null) {
            _screenRegistrationJobs = new JobCounter(OnEndScreenRegistrationJobs);
        }

        _screenRegistrationJobs.addNewJob();
    }

    private void EndScreenRegistrationJob()
    {
        // Needs an earlier BeginScreenRegistrationJob, because the counter only exists after the
        // first begin.
        _screenRegistrationJobs.markJobAsComplete();
    }

    private void OnEndScreenRegistrationJobs()
    {
        // Runs when all screen registration jobs are complete.

        for (int i = 0; i < _screens.Count; i++) {
            // Every registered screen hears this before canvas order and location are recomputed.
            _screens[i].OnNewScreensRegistered();
        }

        RefreshActiveScreenOrder();
        RefreshCurrentLocation();
    }

    public ScreenBase LoadScreenPrefab(ScreenBase prefab)
    {
        Assert.Message = "Null prefab in LoadScreenPrefab";
        Assert.IsNotNull(prefab);

        // Unity names the instance after the prefab with a "(Clone)" suffix, which matters for
        // FindScreen. The screen is registered at once, outside any registration job.
        var newObj = Instantiate(prefab.gameObject);
        var screen = newObj.GetComponent<ScreenBase>();

        RegisterScreen(screen);

        return screen;
    }

    public void RegisterUIScreen(ScreenFlow screenFlow)
    {
        // A flow with no current screen registers nothing, because RegisterScreen ignores null.
        RegisterScreen(screenFlow._pCurrentScreen);
    }

    private void RegisterScreen(ScreenBase screen)
    {
        // Null screens are skipped without logging, and no event fires for them.
        if (screen != null) {
            _screens.Add(screen);

            if (screen is SingletonScreenBase) {
                var ss = (SingletonScreenBase)screen;

                // Singletons are keyed by exact runtime type. A second instance of the same type
                // replaces the first, and the first's GameObject is destroyed and leaves the list.
                if (_screenSingletons.TryGetValue(ss.GetType(), out var existingScreen)) {
                    Log("duplicate registration for singleton " + ss + ", destroying", existingScreen);
                    Destroy(existingScreen.gameObject);
                    // Removes the old instance from the list so later order and lookups don't
                    // touch a destroyed screen.
                    _screens.Remove(existingScreen);
                    _screenSingletons[ss.GetType()] = ss;
                }
                else {
                    _screenSingletons.Add(ss.GetType(), ss);
                }
            }

            // Init runs after the screen is in the list and singleton map, so GetScreenInstance
            // already finds it during Init.
            screen.Init(this);

            _pOnRegisterScreen?.Invoke(screen);
        }
    }

    #endregion

    #region [ SHOW SCREEN ]

    public void ShowScreen(
        string screenName,
        bool doClearHistory = false,
        bool doAddCurrentScreenToHistory = true,
        Action onComplete = null)
    {
        // Matches by GameObject name and takes the first match in registration order; the assert
        // only logs, so a missing name still reaches the overload below.
        var screen = FindScreen(screenName);

        Assert.Message = "ShowScreen invalid screen " + screenName;
        Assert.IsNotNull(screen);

        ShowScreen(screen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void ShowScreen(
        ScreenBase screen,
        bool doClearHistory = false,
        bool doAddCurrentScreenToHistory = true,
        Action onComplete = null)
    {
        // When CanShow is false the screen is hidden and an error is logged; the main flow is not
        // touched.
        if (screen.CanShow()) {
            _mainScreenFlow.ShowScreen(screen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
        }
        else {
            screen.Hide(false, doClearHistory);

            string str = "cant show screen: " + screen;
            Log(str);
            Assert.Message = str;
            Assert.Break();
        }
    }

    public void ShowPreviousScreen(Action onComplete = null)
    {
        _mainScreenFlow.ShowPreviousScreen(onComplete);
    }

    public void ShowNoScreen(
        bool doClearHistory = false,
        bool doAddCurrentScreenToHistory = true,
        Action onComplete = null)
    {
        _mainScreenFlow.ShowNoScreen(doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void ShowPopupOverlay(ScreenBase screen, Action onShowComplete = null, Action onFlowEnd = null)
    {
        // The main flow is always in the active list, so CreateScreenFlow takes its pooled branch
        // and wires this flow's end to DestroyScreenFlow.
        var newFlow = CreateScreenFlow(onFlowEnd);

        newFlow.ShowPopupOverlay(screen, onShowComplete, onFlowEnd);
    }

    public void ShowPopupOverlay(ScreenBase from, ScreenBase popup, Action onShowComplete, Action onPopupOverlayEnd)
    {
        // The from screen is not used; the popup always gets a new flow.
        ShowPopupOverlay(popup, onShowComplete, onPopupOverlayEnd);
    }

    /// <summary>
    /// Shows the next screen in the flow of the screen that asks.
    /// </summary>
    public void Navigate(ScreenBase from, ScreenBase nextScreen, bool doClearHistory, bool doAddCurrentScreenToHistory, Action onComplete)
    {
        GetScreenFlow(from).ShowScreen(nextScreen, doClearHistory, doAddCurrentScreenToHistory, onComplete);
    }

    public void NavigateBack(ScreenBase from, Action onComplete)
    {
        GetScreenFlow(from).ShowPreviousScreen(onComplete);
    }

    public void EndFlow(ScreenBase from, Action onComplete)
    {
        GetScreenFlow(from).End(onComplete);
    }

    private ScreenFlow GetScreenFlow(ScreenBase screen)
    {
        // Finds the active flow showing this screen; a null screen, or one that no flow currently
        // shows, falls back to the main flow.
        var flow = screen != null ? _activeScreenFlows.Find(f => f._pCurrentScreen == screen) : null;
        return flow ?? _mainScreenFlow;
    }

    public void SendHidePopupMessageToGame()
    {
        _pOnHidePopup?.Invoke();
    }

    public bool IsScreenOnTop(ScreenBase screen)
    {
        // Screen is top of active non-overlay flows.

        bool result = false;

        // Only the first non-overlay flow in list order is compared, because the loop breaks after
        // it. The result is false when every flow is an overlay.
        for (int i = 0; i < _activeScreenFlows.Count; i++) {
            var flow = _activeScreenFlows[i];

            if (flow._pIsOverlay) { continue; }
            result = flow._pCurrentScreen == screen;
            break;
        }

        return result;
    }

    public void ForEachActiveScreen(Action<ScreenBase> action)
    {
        for (int i = 0; i < _screens.Count; i++) {
            var s = _screens[i];

            // Unlike the Find methods, this also counts screens whose _pIsVisible is set.
            if (s._pIsVisible || s._pIsTransElementVisible || s._pIsTweening) {
                action(s);
            }
        }
    }

    #endregion

    #region [ FIND ]

    public ScreenBase FindActiveScreen(Predicate<ScreenBase> pred)
    {
        return _screens.Find(s => (s._pIsTransElementVisible || s._pIsTweening) && pred(s));
    }

    public T FindActiveScreenOfType<T>() where T : class
    {
        // Compares exact types, so instances of subclasses of T are not returned.
        return _screens.Find(s => (s._pIsTransElementVisible || s._pIsTweening) && s.GetType() == typeof(T)) as T;
    }

    public ScreenBase FindScreen(string screenName)
    {
        return _screens.Find(s => s.name == screenName);
    }

    public T GetScreenInstance<T>() where T : ScreenBase
    {
        // Returns null when T is not exactly the runtime type of a registered singleton.
        _screenSingletons.TryGetValue(typeof(T), out var screen);
        return screen as T;
    }

    #endregion

    #region [ COORDINATE CONVERSION ]

    public bool ScreenToCanvasWorldPoint(Vector2 screenPoint, out Vector3 worldPoint)
    {
        return ScreenToCanvasWorldPoint(screenPoint, _uguiMainCanvas, out worldPoint);
    }

    public bool ScreenToCanvasWorldPoint(Vector2 screenPoint, Canvas screenCanvas, out Vector3 worldPoint)
    {
        worldPoint = Vector3.zero;
        var canvasRt = screenCanvas.transform as RectTransform;

        var canvasCoords = screenPoint;

        // Convert screen point to canvas local screen space.

        switch (screenCanvas.renderMode) {
            case RenderMode.ScreenSpaceOverlay:
                break;
            case RenderMode.ScreenSpaceCamera:
                var cam = screenCanvas.worldCamera;
                // Viewport coordinates run from 0 to 1, then get scaled to canvas pixels. For
                // example, the screen centre gives (0.5, 0.5), which becomes (960, 540) on a
                // 1920x1080 canvas.
                canvasCoords = cam.ScreenToViewportPoint(canvasCoords);
                canvasCoords.x *= canvasRt.rect.width;
                canvasCoords.y *= canvasRt.rect.height;
                break;
            default:
                // Other render modes log an error, and the point is passed on unchanged.
                Assert.Break();
                break;
        }

        // Convert canvas local screen space to world space.
        return RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRt, canvasCoords, null, out worldPoint);
    }

    #endregion

    #region [ SCREEN FLOWS ]

    private void InitScreenFlows()
    {
        _activeScreenFlows = new List<ScreenFlow>();

        _secondaryCanvas.gameObject.SetActive(false);

        // The list is empty here, so this call takes CreateScreenFlow's first branch and is never
        // wired to DestroyScreenFlow.
        _mainScreenFlow = CreateScreenFlow(null);
    }

    private ScreenFlow CreateScreenFlow(Action onFlowEnd)
    {
        ScreenFlow flow;

        if (_activeScreenFlows.Count == 0) {
            // On the first call _mainScreenFlow is still null, so the flow comes from the pool;
            // that flow is neither activated nor given an end handler.
            flow = _mainScreenFlow ?? _screenFlowPool.Object;
        }
        else {
            var newFlow = _screenFlowPool.Object;
            flow = newFlow;
            flow.Activate();
            // Captures this call's own local, so each handler returns the flow it was made for.
            flow._pOnEnd += () => DestroyScreenFlow(newFlow);
        }

        flow.Init(this, onFlowEnd);
        flow._pOnScreenChanged += () => OnScreenChanged(flow);
        // Appended last, so the newest flow becomes the top one in RefreshCurrentScreen.
        _activeScreenFlows.Add(flow);

        RefreshActiveScreenOrder();

        return flow;
    }

    private void DestroyScreenFlow(ScreenFlow flow)
    {
        // The main flow is never removed; trying to destroy it only logs an error.
        if (flow != _mainScreenFlow) {
            _activeScreenFlows.Remove(flow);
            _screenFlowPool.ReturnObject(flow);
            flow.OnDestroy();
        }
        else {
            Assert.Message = "Attempted to destroy main screen flow";
            Assert.Break();
        }

        RefreshActiveScreenOrder();
    }

    private void OnScreenChanged(ScreenFlow screenFlow)
    {
        RefreshActiveScreenOrder();
    }

    #endregion

    #region [ ORDER ]

    private void RefreshActiveScreenOrder()
    {
        RefreshScreenOrder(_screens);
        RefreshCurrentScreen();
    }

    private void RefreshCurrentScreen()
    {
        ScreenBase newCurrentScreen = null;

        // With no flows it logs and returns before the sorted list is rebuilt.
        if (_activeScreenFlows.Count == 0) {
            Assert.Message = "_activeScreenFlows.Count == 0";
            Assert.Break();
            return;
        }

        var topFlow = _activeScreenFlows[_activeScreenFlows.Count - 1];
        newCurrentScreen = topFlow._pCurrentScreen;

        if (newCurrentScreen != _currentScreen) {
            _currentScreen = newCurrentScreen;
            OnCurrentScreenChanged();
        }

        // A static list reused on every call; it is filled with visible or tweening screens in
        // descending priority order.
        _sSortedScreens.Clear();

        foreach (var s in _screens) {
            if (s._pIsTransElementVisible || s._pIsTweening) {
                _sSortedScreens.Add(s);
            }
        }

        _sSortedScreens.Sort((s1, s2) => {
            return s2.priority.CompareTo(s1.priority);
        });
    }

    public static void RefreshScreenOrder(IEnumerable<ScreenBase> screens)
    {
        // Two passes. For example, override screens A (order 10, depth 2) and B (order 3, depth 0)
        // make the ceiling 13, since B is below it. Non-override screens C and D then get 13 and
        // 14.
        int upperSortingOrder = 0;

        foreach (var s in screens) {
            if (s._pIsTransElementVisible || s._pIsTweening) {
                if (s.overrideSorting) {
                    if (upperSortingOrder <= s.sortingOrder +
                                             s.depth) // Don't increase upperSortingOrder if new order is below it.
                    {
                        upperSortingOrder = s.sortingOrder + s.depth + 1;
                    }
                }
                else {
                    // Non-override screens lose their canvas override here, before the second pass
                    // gives them a sorting order.
                    s.canvas.overrideSorting = false;
                }
            }
        }

        foreach (var s in screens) {
            if ((s._pIsTransElementVisible || s._pIsTweening) && !s.overrideSorting) {
                s.canvas.sortingOrder = upperSortingOrder++;
            }
        }
    }

    #endregion

    #region [ ON CHANGED ]

    private void CheckRefreshScreenOrder()
    {
        // One visible or tweening screen is enough for a full refresh; with none, nothing is
        // re-sorted.
        foreach (var s in _screens) {
            if (s._pIsTransElementVisible || s._pIsTweening) {
                RefreshActiveScreenOrder();
                break;
            }
        }
    }

    private void OnCurrentScreenChanged()
    {
        _pOnCurrentScreenChanged?.Invoke();
        RefreshCurrentLocation();
    }

    private void OnCurrentLocationChanged()
    {
        _pOnCurrentLocationChanged?.Invoke();
    }

    /// <summary>
    /// The location names the current screen of each active flow, bottom first: "ScreenGame/ScreenOverlayChest".
    /// </summary>
    private void RefreshCurrentLocation()
    {
        // Setting Length to 0 empties the reused builder without allocating a new one.
        _currentLocationBuilder.Length = 0;

        foreach (var flow in _activeScreenFlows) {
            // Flows with no screen add nothing, so the location is empty when no flow shows a
            // screen.
            if (flow._pCurrentScreen == null) { continue; }
            if (_currentLocationBuilder.Length > 0) { _currentLocationBuilder.Append('/'); }
            _currentLocationBuilder.Append(flow._pCurrentScreen._pScreenName);
        }

        string location = _currentLocationBuilder.ToString();
        if (location != _currentLocation) {
            // On the first change _currentLocation is still null, so the previous location becomes
            // empty.
            _previousLocation = _currentLocation ?? string.Empty;
            _currentLocation = location;
            OnCurrentLocationChanged();
        }
    }

    #endregion

    #region [ EVENTS ]

    private void OnDeviceBackButtonPressed(ref bool isHandled)
    {
        // Only the current screen, from the top flow, is told; if there is none, isHandled is left
        // as it was.
        if (_currentScreen != null) {
            _currentScreen.NotifyDeviceBackButtonPressed(ref isHandled);
        }
    }

    #endregion

    #region [ DEBUG ]

    public void DebugRender()
    {
    }

    /// <summary>
    /// The screen manager's checks: a failed one is logged as an error with the message set before it.
    /// </summary>
    private static class Assert
    {
        /// <summary>
        /// Write-only, and reset to null after each failure, so callers set it right before the
        /// check it describes.
        /// </summary>
        public static string Message { private get; set; }

        public static void IsNotNull(object value)
        {
            // The second test catches Unity objects that were destroyed but still have live C#
            // references.
            if (value == null || (value is UnityEngine.Object o && !o)) {
                Break();
            }
        }

        public static void Break()
        {
            // Only logs; execution carries on after a failed check.
            Debug.LogError("[ScreenManager] Assert: " + Message);
            Message = null;
        }
    }

    public static void Log(string message, UnityEngine.Object o = null)
    {
        if (DO_DEBUG) {
            // The object goes to Debug.Log as context, so the editor can highlight it when the
            // message is selected.
            Debug.Log("[ScreenManager] " + message, o);
        }
    }

    #endregion
}
