/*
 * Raises app-open and app-close events from Unity lifecycle callbacks, using a MonoBehaviour that
 * is created when first needed and kept across scene loads. Pause and focus loss close at once.
 * Resume and focus gain set a flag that Update turns into an open on the next frame, and the save
 * system's load raises the first open. Paired flags make opens and closes alternate, and closes
 * caused by a full-screen ad, a purchase or another app in front are skipped. Time open is summed
 * each frame and folded into a stored value at each close and each save.
 */
using UnityEngine;

using System;

namespace PrinoLix
{
    public class AppOpenCloseEvents : MonoBehaviour
    {
        private const string LOG_TAG = "[AppOpenCloseEvents] ";
        private const string SAVE_DATA_GROUP_ID = "AOCE";

        /// <summary>
        /// Sentinel meaning no close has been recorded; FromBinary(0) is tick zero, 1 January of
        /// year 1.
        /// </summary>
        private static readonly DateTime INVALID_APP_CLOSED_TIME = DateTime.FromBinary(0L);

        private static AppOpenCloseEvents _pInstance { get; set; }
        public static bool _pHasHandledAppOpen { get { return _hasHandledAppOpen; } }
        public static bool _pHasHandledAppClose { get { return _hasHandledAppClose; } }
        public static bool _pHasAppClosedTime { get { return _appClosedTime._pValue != INVALID_APP_CLOSED_TIME; } }
        /// <summary>
        /// Check _pHasAppClosedTime first: while the sentinel is still stored, this measures from
        /// year 1, not from a real close.
        /// </summary>
        public static TimeSpan _pAppClosedTimeSpan { get { return DateTime.UtcNow - _appClosedTime._pValue; } }
        public static TimeSpan _pAppOpenTimeSpan { get { return TimeSpan.FromSeconds(_pAppOpenLength); } }
        public static bool _pClosedForPopup { get { return _isClosedForPopup; } }

        private static bool _hasHandledAppOpen = false;
        private static bool _hasHandledAppClose = false;

        private static PlayerPrefsValue<DateTime> _appClosedTime = new PlayerPrefsValue<DateTime>(
            LOG_TAG + "_appClosedTime",
            INVALID_APP_CLOSED_TIME
        );
        private static PlayerPrefsValue<float> _savedAppOpenLength = new PlayerPrefsValue<float>(
            LOG_TAG + "_pSavedAppOpenLength",
            0.0f
        );
        private static float _pSavedAppOpenLength
        {
            get { return _savedAppOpenLength._pValue; }
            set { _savedAppOpenLength._pValue = value; }
        }
        /// <summary>
        /// Stored total plus the seconds counted since the last fold; for example, 120 saved and
        /// 5.5 since the save give 125.5, which is what _pAppOpenTimeSpan reports.
        /// </summary>
        private static float _pAppOpenLength { get { return _pSavedAppOpenLength + _appOpenLengthSinceSave; } }
        private static bool _pIsShowingFullScreenAd { get { return Ads.AdFacade._pInstance != null && Ads.AdFacade._pInstance._pIsShowingFullScreenAd; } }
        private static bool _pIsMakingPurchase { get { return BooleanStateRequests.GetCurrentState(Purchaser.purchaseStateRequests); } }

        private static bool _isClosedForPopup = false;

        public static event Action _pOnAppOpen
        {
            add
            {
                // Only the first subscriber creates the instance; the null check after adding
                // covers a null handler, which leaves the event empty.
                bool isFirst = _onAppOpen == null;

                _onAppOpen += value;

                if (isFirst && _onAppOpen != null)
                {
                    EnsureInstance();
                }
            }
            remove
            {
                _onAppOpen -= value;
            }
        }
        private static Action _onAppOpen;

        public static event Action _pOnAppClose
        {
            add
            {
                bool isFirst = _onAppClose == null;

                _onAppClose += value;

                if (isFirst && _onAppClose != null)
                {
                    // OnSave is hooked once for the first close subscriber and unhooked in remove
                    // when the last one leaves, so it stays hooked only while close handlers
                    // exist.
                    SaveData.SaveDataFacade._pOnSave += OnSave;

                    EnsureInstance();
                }
            }
            remove
            {
                _onAppClose -= value;

                if (_onAppClose == null)
                {
                    SaveData.SaveDataFacade._pOnSave -= OnSave;
                }
            }
        }
        private static Action _onAppClose;

        private static float _appOpenLengthSinceSave = 0.0f;
        private static bool _ignoreFocusInEditor = false;

        /// <summary>
        /// Set by resume or focus gain and consumed by the next Update, which raises the open there
        /// instead of in the callback.
        /// </summary>
        private static bool _wasJustResumed = false;

        private void Awake()
        {
            // The app's one instance is kept across level loads; the copy that a reload of the
            // first scene makes goes at once, before it starts.
            if (_pInstance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }

            _pInstance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // Loading resets the saved open length and raises the first open through the popup
            // check; the editor focus flag is set only for the length of that call, so editor
            // focus callbacks raised from inside open handlers are ignored.
            SaveData.SaveDataFacade._pOnLoaded += delegate ()
            {
                _pSavedAppOpenLength = 0.0f;

                _ignoreFocusInEditor = true;
                OnAppOpened(true);
                _ignoreFocusInEditor = false;
            };
            SaveData.SaveDataFacade.FindOrCreateSaveDataGroup(SAVE_DATA_GROUP_ID);
            SaveData.SaveDataFacade.Load();

            Loggers._pSaveDataLogger.Log(LOG_TAG + "Data restored: " + SAVE_DATA_GROUP_ID);
        }

        private void Update()
        {
            float dt = Time.deltaTime;

            // The resume frame raises the open and does not add its delta to the open length.
            if (_wasJustResumed)
            {
                if (Application.isEditor)
                {
                    if (!_ignoreFocusInEditor)
                    {
                        OnAppOpened(true);
                    }
                }
                else
                {
                    OnAppOpened(true);
                }

                _wasJustResumed = false;
            }
            else
            {
                UpdateAppOpenLength(dt);
            }
        }

        private void OnDestroy()
        {
            if (Application.isPlaying)
            {
                // Only the kept instance, and only while close handlers exist, reports a close;
                // copies destroyed in Awake never match _pInstance.
                if (_onAppClose != null && _pInstance == this)
                {
                    if (Application.isEditor)
                    {
                        if (!_ignoreFocusInEditor && _pInstance == this)
                        {
                            OnAppClosed(false);
                        }
                    }
                    else
                    {
                        OnAppClosed(false);
                    }
                }
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (Application.isPlaying)
            {
                // A pause closes at once, while unpausing only sets _wasJustResumed so that Update
                // raises the open on the next frame.
                if (pause)
                {
                    OnAppClosed(true);
                }
                else
                {
                    _wasJustResumed = true;
                }
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (Application.isPlaying)
            {
                if (Application.isEditor && _ignoreFocusInEditor)
                {
                }
                else
                {
                    if (focus)
                    {
                        _wasJustResumed = true;
                    }
                    else
                    {
                        OnAppClosed(true);
                    }
                }
            }
        }

        private void OnApplicationQuit()
        {
            OnAppClosed(false);
        }

        private static void EnsureInstance()
        {
            if (_pInstance == null)
            {
                new GameObject(typeof(AppOpenCloseEvents).ToString()).AddComponent<AppOpenCloseEvents>();
            }
        }

        private static void OnAppOpened(bool checkPopup)
        {
            // Without the popup check, an open fires only if none has been handled since the last
            // close; with it, an open fires whenever CheckClosingForPopup returns false, and the
            // handled flag is not consulted.
            if ((!_pHasHandledAppOpen && !checkPopup)
                || (checkPopup && !CheckClosingForPopup())
            )
            {
                _hasHandledAppOpen = true;
                _hasHandledAppClose = false;

                // In the editor, an empty event logs a warning in place of the call.
                if (Application.isEditor && _onAppOpen == null)
                {
                    Debug.LogWarning(
                        LOG_TAG + "Missing handler for <_pOnAppOpen>, were you in the middle of editing code?"
                    );
                }
                else
                {
                    if (_onAppOpen != null)
                    {
                        _onAppOpen();
                    }
                }
            }
        }

        private static void OnAppClosed(bool checkPopup)
        {
            // Focus loss and pause both come with one close, so it is handled once either way.
            if ((!_pHasHandledAppClose && !checkPopup)
                || (checkPopup && !_pHasHandledAppClose && !CheckClosingForPopup())
            )
            {
                _hasHandledAppClose = true;
                _hasHandledAppOpen = false;

                // The running length is folded into the stored total before the handlers run, so
                // they read the full _pAppOpenTimeSpan, and the counter restarts at zero.
                _pSavedAppOpenLength = _pAppOpenLength;
                _appOpenLengthSinceSave = 0.0f;

                if (_onAppClose != null)
                {
                    _onAppClose();
                }

                // The close time is stamped after the handlers, so during them _pAppClosedTimeSpan
                // still refers to the previous close.
                _appClosedTime._pValue = DateTime.UtcNow;

                Localytics.CloseApp();
            }
        }

        private static bool CheckClosingForPopup()
        {
            // A close or open counts as a popup when a full-screen ad is showing, a purchase is in
            // progress, or the current external app id is not this app's identifier; the result is
            // also kept for _pClosedForPopup.
            bool is_closing_for_popup = _pIsShowingFullScreenAd || _pIsMakingPurchase;
            is_closing_for_popup = (
                is_closing_for_popup
                || (ExternalApplication._pCurrAppId != Application.identifier)
            );

            _isClosedForPopup = is_closing_for_popup;

            return is_closing_for_popup;
        }

        private static void UpdateAppOpenLength(float dt)
        {
            _appOpenLengthSinceSave += dt;
        }

        private static void OnSave()
        {
            // Folds the running seconds into the stored value as a save happens, so the save
            // includes them, and resets the counter so they are not counted twice; for example, 60
            // saved plus 12.3 running becomes 72.3 saved and 0 running.
            _pSavedAppOpenLength = _pAppOpenLength;
            _appOpenLengthSinceSave = 0.0f;
        }
    }
}
