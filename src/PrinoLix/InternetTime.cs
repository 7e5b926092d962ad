/*
 * Supplies clock values through static properties backed by one InternetTime component. Awake runs
 * Init, which sets the static instance and starts a coroutine that, a frame later and again on
 * every scene load, arms a sync by setting the timer to _serverTimeSyncPeriodSecs and raising
 * _wantServerTimeSync. Update counts that timer down and ends the sync, which marks initialisation
 * FINISHED for the InitialisationManager that Start registers with. GetNow then chooses between
 * the device clock and the cached server time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PrinoLix
{
    public class InternetTime : MonoBehaviour, InitialisationProxy.ITarget
    {
        private const string LOG_TAG = "[InternetTime] ";

        private static InternetTime _instance;

        [SerializeField]
        private EInitializeType _initType;

        [SerializeField]
        private bool _useDeviceTime;

        [SerializeField]
        private float _serverTimeSyncPeriodSecs;

        [SerializeField]
        private float _initWaitTimeout;

        private bool _isInitialised;

        private float _serverTimeSyncTimer;

        private bool _wantServerTimeSync;

        private bool _hasValidCachedTimeData;

        private DateTime _cachedDeviceTime;

        private DateTime _cachedServerTime;

        private bool _wasPaused;

        private InitialisationState _initState;

        private float _initStartTime;

        /// <summary>
        /// True only with valid cached server data and device time not forced.
        /// </summary>
        public static bool _pHasInternetTime => _instance != null && _instance._hasValidCachedTimeData && !_instance._useDeviceTime;

        public static DateTime _pInternetNow => (!(_instance == null)) ? _instance.GetNow(fallback: false) : DateTime.Now;

        public static DateTime _pInternetToday => _pInternetNow.Date;

        public static DateTime _pDeviceNow => DateTime.Now;

        public static DateTime _pDeviceToday => _pDeviceNow.Date;

        /// <summary>
        /// Reads _instance without a null check, so an InternetTime must exist; it returns a cached
        /// value, not a running clock.
        /// </summary>
        public static DateTime _pFallbackNow => (!_instance._useDeviceTime) ? _instance._cachedServerTime : _instance._cachedDeviceTime;

        public static DateTime _pFallbackToday => _pFallbackNow.Date;

        private void Awake()
        {
            Init(null);
        }

        private void Start()
        {
            if (InitialisationManager._pInstance != null && _initState == InitialisationState.WAITING_TO_START)
            {
                InitialisationManager._pInstance.RegisterTarget(this);
            }
            _cachedDeviceTime = DateTime.Now;
            _cachedServerTime = DateTime.Now;
        }

        private void Update()
        {
            float serverTimeSyncTimer = _serverTimeSyncTimer;
            UpdateServerTimeSync(Time.deltaTime);
            // The sync ends on any frame where the timer is non-negative after counting down, or
            // where it was already negative before this frame, more than _initWaitTimeout seconds
            // have passed since Init and a sync is still wanted. For example, with a 5 second
            // period and a 0.016 second frame the timer reads 4.984 and the sync ends on the first
            // frame; with a period of 0 it drops below zero, is pinned at -10, and the sync ends
            // only after the wait timeout.
            if (_serverTimeSyncTimer >= 0f || (!(serverTimeSyncTimer >= 0f) && Time.realtimeSinceStartup - _initStartTime > _initWaitTimeout && _wantServerTimeSync))
            {
                OnServerTimeSyncComplete();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Pausing at 100 seconds adds 100 and resuming at 130 subtracts 130, so each pause
                // and resume pair moves the cached device time by the realtime at pause minus the
                // realtime at resume, here back 30 seconds.
                _cachedDeviceTime = _cachedDeviceTime.Add(TimeSpan.FromSeconds(Time.realtimeSinceStartup));
            }
            else if (_wasPaused)
            {
                _cachedDeviceTime = _cachedDeviceTime.Add(TimeSpan.FromSeconds(0.0 - Time.realtimeSinceStartup));
            }
            _wasPaused = pause;
        }

        private void Init(Action onComplete)
        {
            if (!_isInitialised)
            {
                _initStartTime = Time.realtimeSinceStartup;
                _isInitialised = true;
                // For a duplicate only an error is logged, and its own coroutine is then hosted by
                // the first instance.
                InternetTime instance = _instance;
                if (instance == null)
                {
                    instance = this;
                    _instance = this;
                }
                else if (_instance != this)
                {
                    Debug.LogErrorFormat("[InternetTime] Only 1 instance of this script should exist! Current instance: {0}", _instance);
                }
                instance.StartCoroutine(_GetInternetTime(onComplete));
            }
        }

        private IEnumerator _GetInternetTime(Action onComplete)
        {
            yield return null;
            GetInternetTime(onComplete);
            // Each Init adds one handler, so every later scene load arms another sync.
            SceneManager.sceneLoaded += delegate
            {
                GetInternetTime(onComplete);
            };
        }

        private void GetInternetTime(Action onComplete = null)
        {
            _serverTimeSyncTimer = _serverTimeSyncPeriodSecs;
            RequestServerTimeSync();
        }

        private void RequestServerTimeSync()
        {
            _wantServerTimeSync = true;
        }

        private void ScheduleServerTimeSync()
        {
            if (_serverTimeSyncTimer >= 0f)
            {
                _serverTimeSyncTimer = Mathf.Max(_serverTimeSyncTimer, 60f);
            }
        }

        private void UpdateServerTimeSync(float dt)
        {
            if (_wantServerTimeSync)
            {
                _serverTimeSyncTimer -= dt;
                if (_serverTimeSyncTimer < 0f && _wantServerTimeSync)
                {
                    _serverTimeSyncTimer = -10f;
                }
            }
        }

        private void OnServerTimeSyncComplete()
        {
            // No time server is asked, so a sync ends with no server data cached and GetNow keeps
            // to the device clock.
            _wantServerTimeSync = false;
            _initState = InitialisationState.FINISHED;
        }

        private DateTime GetNow(bool fallback)
        {
            // With valid server data and device time not forced, or with fallback true, the result
            // is _cachedServerTime plus realtimeSinceStartup.
            return (!_hasValidCachedTimeData || (_useDeviceTime && !fallback)) ? _pDeviceNow : (_cachedServerTime + TimeSpan.FromSeconds(Time.realtimeSinceStartup));
        }

        InitialisationState InitialisationProxy.ITarget._pInitialisationState
        {
            get
            {
                // Awake sets _isInitialised through Init, so this reports FINISHED from then on,
                // whatever _initState holds.
                return (!_isInitialised) ? InitialisationState.WAITING_TO_START : InitialisationState.FINISHED;
            }
            set
            {
                _isInitialised = (value == InitialisationState.FINISHED);
            }
        }

        void InitialisationProxy.ITarget.OnStartInitialising()
        {
            Init(null);
            // Init does nothing once Awake has run; the state then waits in INITIALISING until
            // Update completes the sync.
            if (_initState == InitialisationState.WAITING_TO_START)
            {
                _initState = InitialisationState.INITIALISING;
            }
        }

        InitialisationState InitialisationProxy.ITarget.OnUpdateInitialising()
        {
            return _initState;
        }
    }
}
