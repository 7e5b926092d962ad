using System;
using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// Provides events to be called when the current app session begins and ends.
    /// • The events are global events (all instances of this class call the global events, which is fine considering there should be only one instance anyway).
    /// • Wrapped events ensure that late subscribers of the current app session can be correctly invoked (when they subscribe, if the app session has already begun, events _pOnBeginSession automatically call as well.)
    /// • This class is a singleton that manages itself: don't call this class's constructor.
    /// </summary>
    public partial class AppSessionEvents : MonoBehaviour
    {
        const string LOG_TAG = "[AppSessionEvents] ";

        // singleton
        const string RESOURCE_NAME = "AppSessionEvents";
        /// <summary>
        /// Static, so every instance reads and writes the same singleton reference.
        /// </summary>
        static AppSessionEvents _pInstance { get; set; }

        /// <summary>
        /// Called only once at the beginning of the current session. (when the program opens)
        /// These events can be subscribed to at any point, and if there are any late-subscribers then they will be invoked as well.
        /// </summary>
        private static event Action _onBeginSession;
        /// <summary>
        /// Reads the persisted flag through the singleton, so the instance must exist first. The
        /// add accessors call EnsureInstance before any read.
        /// </summary>
        public static bool _pHasAlreadyBegunNewSession { get { return _pInstance._isNewSession._pValue; } }
        public static event Action _pOnBeginSession
        {
            add
            {
                // Must run before the check below, which dereferences the singleton.
                EnsureInstance();

                // Augment the event with a wrapper event that the instance can watch
                _onBeginSession += value;

                // Check for late subscribers: subscribing after the new session has begun... (skip, before Start has begun it)
                if (_pHasAlreadyBegunNewSession
                    && _pInstance._currSessionLength._pIsValueSet)
                {
                    // ... then call the event immediately, because presumably the new session has been called when the program first started...
                    UnityEngine.Debug.Log($"{LOG_TAG} A late subscriber was found to _onBeginSession(). The subscriber will be considered a new session.");
                    // Only this new subscriber is invoked, not the whole event. Earlier
                    // subscribers are not called a second time.
                    value.Invoke();
                }
            }
            remove
            { _onBeginSession -= value; }
        }

        /// <summary>
        /// Called (on Start()) only once at the beginning of the current session if a previous session "closed app" session exists. (when the program opens).
        /// Does NOT provide late subscriber support, because session resumption differs from the regular begin/end session.
        /// </summary>
        private static event Action _onResumeSession;
        /// <summary>
        /// This is the negation of the same flag, so at any moment exactly one of the two
        /// properties is true.
        /// </summary>
        public static bool _pHasAlreadyResumedOldSession { get { return !_pInstance._isNewSession._pValue; } }
        public static event Action _pOnResumeSession
        {
            // No late-subscriber replay here, so a handler added after Start has run misses the
            // resume for this launch.
            add { EnsureInstance(); _onResumeSession += value; }
            remove { _onResumeSession -= value; }
        }
        /// <summary>
        /// Elapsed unscaled time since the stored marker. For example, a marker of 12 and
        /// unscaledTime of 100 give 88 seconds.
        /// </summary>
        public static float _pSessionLength { get { return Time.unscaledTime - _pInstance._currSessionLength; } }

        /// <summary>
        /// The sum of the length of the current opened (but maybe paused) session plus all previously closed sessions. 
        /// </summary>
        public static float _pAllSessionsLength { get { return _pInstance._prevSessionsLength + _pSessionLength; } }

        /// <summary>
        /// The marker of the current session. 
        /// </summary>
        public static float _pEndSessionLength { get { return _pInstance._currSessionLength; } }

        /// <summary>
        /// Called only once at the end of the current session. (when the program ends)
        /// </summary>
        private static event Action _onEndSession;
        public static event Action _pOnEndSession
        {
            add { EnsureInstance(); _onEndSession += value; }
            remove { _onEndSession -= value; }
        }

        // unity methods
        void Awake()
        {
            // guarantee singleton lifecycle
            if (_IsSingletonHandled(this))
                return;

            // A new session, unless the app was closed for no longer than _appClosedLengthMaxSecs
            _isNewSession._pValue = !AppOpenCloseEvents._pHasAppClosedTime
                || AppOpenCloseEvents._pAppClosedTimeSpan.TotalSeconds > _appClosedLengthMaxSecs;
        }
        [SerializeField] private float _appClosedLengthMaxSecs = 60 * 5f;

        /// <summary>
        /// Has effect only when Application.isEditor is true; builds ignore it.
        /// </summary>
        [SerializeField] private bool _forceNewSessionInEditor;

        void Start()
        {
            print($"{LOG_TAG} Initialize on Awake() and Start(), try to invoke the {nameof(_onBeginSession)} event...");

            // We need to find out whether this is the first time the app is being opened
            bool isNewSession = _isNewSession._pValue || _forceNewSessionInEditor && Application.isEditor;

            // current session: time spent counting when the app is both opened and not paused
            _currSessionLength._pValue = isNewSession ? Time.unscaledTime
                : PlayerPrefs.GetFloat("LastAppCloseTime");

            print($"{LOG_TAG} The value of the current session after before accounting for past sessions:  \n" + _pSessionLength);

            // these events are guaranteed always to be called
            OnAppOpened();
            // Must follow OnAppOpened. It subtracts the marker OnAppOpened just stored in this
            // same frame, so it overwrites the value set from PlayerPrefs above.
            OnAppClosed();

            // all sessions: time spent counting when the app is both opened or paused
            _prevSessionsLength._pValue = isNewSession
                   ? 0
                   : PlayerPrefs.GetFloat("AppSessionLength", 0f);

            // Logged after _prevSessionsLength is assigned, because _pAllSessionsLength adds that
            // value to the current session length.
            Debug.Log(LOG_TAG + "The value of the all p sessions:  \n" + _pAllSessionsLength);

            // Debug only && Unity Editor only
            if (isNewSession && Debug.isDebugBuild && Application.isEditor)
                Debug.LogFormat("{0} New App Session within Unity Editor. \nIf the app OnAppResume() does not fire on shutdown then the runtime session is new. (only available within Unity Editor, because on a build, you're required to always close the app first.):  {1} \n\n" +
                                " Try to invoke the {2} event...",
                                LOG_TAG, (isNewSession ? "Session is NEW" : "Continoue the same previous session"), nameof(_onBeginSession));
            else
                Debug.Log(LOG_TAG + "Try to invoke the " + nameof(_onBeginSession) + " event...");

            // One-time initialization (per app session)   
            if (isNewSession)
                BeginSession();
            else
                ResumeSession();
        }

        void OnDestroy()
        {
            if (!_pInstance._GotDestroyed(this))
                return;
            // Note that the event is not RESET when OnDestroy(), it must continue to exist after the scene is loaded in the next scene, in anticipation of back navigation back to its start scene.

            // Initialize instance towards a potential new ApplicationSession
            _pInstance._isNewSession._pValue = false;

            Debug.Log("This is the first time the app is initializing the plugin, execute any op...");
        }

        void OnApplicationPause(bool pause)
        {
            // The length of all sessions so far, for a session resumed after this close
            if (pause)
                PlayerPrefs.SetFloat("AppSessionLength", _pAllSessionsLength);
        }

        void OnApplicationQuit()
        {
            OnApplicationPause(true);
            EndSession();
        }

        // _SUBLOGIC
        /// <summary>
        /// Use this method to set default values on the the singleton first instance when its most appropriate, and make sure that the instance is not a repeat instance
        /// </summary>
        private static void EnsureInstance()
        {
            // Get the singleton
            if (_pInstance == null)
            {
                Debug.LogFormat("{0}{1}", LOG_TAG, $"There's no instance of {nameof(AppSessionEvents)}, so create it yourself: will OnApplicationFocus and OnApplicationPause will be called?");

                // find from scene (SAFE)
                _pInstance = FindObjectOfType<AppSessionEvents>();

                // else, load from resources (FALLBACK)
                if (_pInstance == null)
                    _pInstance = Instantiate(Resources.Load<AppSessionEvents>(RESOURCE_NAME));

            }

            // Ensure the instance is there, to receive the event states
            if (_pInstance._IsNull())
                Debug.LogFormat("{0} {1} {2} \n\nThe instance '{3}' is missing from the scene, it is required upon the very first scene initialization upon app load! (fetching from resources or create new...)",
                              LOG_TAG, typeof(AppSessionEvents).Name, "static object", RESOURCE_NAME);

        }

        /// <summary>
        /// Place every per-app-session's OBJECT initialization logic here
        /// </summary>
        private void OnAppOpened()
        {
            print($"{LOG_TAG} Invoke the {nameof(AppSessionEvents)}.OnApplicationResume() event, IsExitingApp:" + _isNewSession._pValue);

            // 'CURRENT session' length
            _currSessionLength._pValue = Time.unscaledTime;

        }

        /// <summary>
        /// Place every per-app-session's OBJECT finalizing logic here
        /// </summary>
        private void OnAppClosed()
        {
            print($"{LOG_TAG} Invoke the {nameof(AppSessionEvents)}.OnApplicationPause() event, IsExitingApp:" + _isNewSession._pValue);

            // 'CURRENT session' length
            _currSessionLength._pValue = Time.unscaledTime - _currSessionLength;

        }

        /// <summary>
        /// Called once, when a new app session is occuring
        /// </summary>
        private void BeginSession()
        {
            Debug.Log(LOG_TAG + "Started a new session");

            // The null-conditional call makes this a no-op when nobody has subscribed.
            _onBeginSession?.Invoke();
        }

        /// <summary>
        /// Called once, when the current app session is about to end
        /// </summary>
        private void EndSession()
        {
            Debug.Log(LOG_TAG + "Ended the current session");

            // Guaranteed
            _onEndSession?.Invoke();
        }

        /// <summary>
        /// Called once, when the current app session occurs after being paused
        /// </summary>
        private void ResumeSession()
        {
            Debug.Log(LOG_TAG + "Resumed the previously opened session");

            // Only handlers registered by now run. Resume has no late-subscriber path.
            _onResumeSession?.Invoke();
        }

        /// <summary>
        /// A decorator managed use of a key to store the states of whether it's the first time the app is opened
        /// </summary>
        private PlayerPrefsValue<bool> _isNewSession = new PlayerPrefsValue<bool>("IsFirstTimeInit");

        /// <summary>
        /// A decorator managed the length of the current app session.
        /// </summary>
        private PlayerPrefsValue<float> _currSessionLength = new PlayerPrefsValue<float>("CurrentSessionLength");

        /// <summary>
        /// A decorator managed the length of all previous app connected sessions.
        /// </summary>
        private PlayerPrefsValue<float> _prevSessionsLength = new PlayerPrefsValue<float>("PreviousAllSessionsLength");
    }
}
