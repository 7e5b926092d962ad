using System;
using System.Collections.Generic;

using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// Used to time events that continue running while the app is closed / on another popup.
    /// </summary>
    public class SafeTimer
    {
        #region Nested Classes

        private class Updater : MonoBehaviour
        {
            private static Updater _pInstance { get; set; }

            private void Awake()
            {
                if( _pInstance != null )
                {
                    Destroy( gameObject );
                    return;
                }
                else
                {
                    _pInstance = this;
                    DontDestroyOnLoad( gameObject );
                }
            }

            private void Update()
            {
                StaticUpdate( Time.unscaledDeltaTime );
            }

            private void OnDestroy()
            {
                if( _pInstance == this )
                    _pInstance = null;
            }
        }
        #endregion

        // The header for all log messages from this class
        private const string LOG_TAG = "[SafeTimer] ";

        // The group of SaveData to save the timer's values to
        private const string SAVE_DATA_GROUP_ID = "AOCE";

        /// <summary>
        /// The time that will indicate the app wasn't properly opened, 
        /// or that we can't find out when it was the last time the app was closed.
        /// </summary>
        private static readonly DateTime INVALID_APP_CLOSED_TIME = new DateTime( 1, 1, 1, 0, 0, 0, DateTimeKind.Utc ); // 12:00:00 midnight, January 1, 0001, as UTC

        // The list of active timers. Only the "current" (last opened) 
        private static LinkedList<SafeTimer> _timers;

        private static bool _wasAppJustResumed = true;

        private string _timerID;

        #region SaveData Values

        private SaveData.SaveDataValue<float> _savedTime;

        private float _pSavedTime
        {
            get { return _savedTime.value; }
            set { _savedTime.value = value; }
        }

        private SaveData.SaveDataValue<bool> _isPaused;

        public bool _pIsPaused
        {
            get { return _isPaused.value; }
            private set { _isPaused.value = value; }
        }
        #endregion

        private bool _pauseForPopups;

        private float _timeSinceSave;

        private static LinkedListNode<SafeTimer> _timersListNode;

        public bool _pIsRunning { get { return !_pIsPaused; } }

        private string _pLogTag { get => LOG_TAG + "\"" + _timerID + "\" "; }

        public float _pTimeSecs { get { return _pSavedTime; } }
        public TimeSpan _pTimeSpan { get { return TimeSpan.FromSeconds( _pSavedTime ); } }

        /// <summary>
        /// A timer kept under its id in the save data: it goes on from its saved time and state.
        /// Timers are made after the first scene has loaded.
        /// </summary>
        public SafeTimer( string timerID )
        {
            _timerID = timerID;
            _savedTime = new SaveData.SaveDataValue<float>( SAVE_DATA_GROUP_ID, timerID + "_savedTime", 0f );
            _isPaused = new SaveData.SaveDataValue<bool>( SAVE_DATA_GROUP_ID, timerID + "_isPaused", false );
            _timersListNode = _timers.AddLast( this );
        }

        public void Reset( bool andPause )
        {
            ResetTime();

            if( andPause )
                Pause();

            SaveTime();
        }

        /// <summary>
        /// Remove this timer from the updating loop so that the time is saved
        /// next time the app opens.
        /// </summary>
        public void Pause()
        {
            _pIsPaused = true;
        }

        /// <summary>
        /// Return this timer to the updating loop so that the time will be
        /// incremented every Update until it is paused again.
        /// </summary>
        public void Resume()
        {
            _pIsPaused = false;
        }

        #region Static Fields

        /// <summary>
        /// When was the app last opened? Used to know how much time passed when it was started again.
        /// </summary>
        private static DateTime _windowsLastOpened;

        /// <summary>
        /// When the app was last closed, as the DateTime.now was at the moment OnPause or OnQuit was called
        /// </summary>
        private static DateTime _appLastClosed = DateTime.MinValue;

        /// <summary>
        /// When the app was last closed, as the DateTime.now was at the moment OnPause or OnQuit was called
        /// </summary>
        private static SaveData.SaveDataValue<DateTime> _windowsLastClosed;
        #endregion

        [RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.AfterSceneLoad )]
        private static void StaticInit()
        {
            _timers = new LinkedList<SafeTimer>();

            // A quit reaches the close handlers too
            AppOpenCloseEvents._pOnAppClose += OnAppClose;
            AppOpenCloseEvents._pOnAppOpen += OnAppOpen;
            SaveData.SaveDataFacade._pOnSave += OnSave;
            new GameObject( typeof( Updater ).ToString() ).AddComponent<Updater>();

            _windowsLastOpened = DateTime.Now;
            _windowsLastClosed = new SaveData.SaveDataValue<DateTime>( SAVE_DATA_GROUP_ID, "windowsLastClosed", DateTime.MinValue );

            _appLastClosed = INVALID_APP_CLOSED_TIME;
            _timersListNode._PrevUntilNull( node => node.Value.SaveTime() );
        }

        private static void OnAppOpen()
        {
#if SAFE_TIMER_LOGS
            Loggers._pTimeOutLogger.Log( LOG_TAG + ResultsScreenController._pWasAppResumed );
#endif
            _appLastClosed = _windowsLastClosed.value;
            _windowsLastClosed.value = _appLastClosed;

            _windowsLastOpened = DateTime.Now;

            if( !_wasAppJustResumed )
            {
                // The app is being opened for the first time
                _timersListNode._PrevUntilNull( node => node.Value.SaveTime() );
            }
            else
            {
                _wasAppJustResumed = false;
            } 

#if SAFE_TIMER_LOGS
            Loggers._pTimeOutLogger.Log(
                LOG_TAG + "Opening App. \n" +
                "the time that we last got the \"pausing\" event is: " + _appLastClosed + ", " +
                "now it is " + _windowsLastOpened + " meaning the app was closed for " + ( _windowsLastOpened - _appLastClosed ).Seconds + "\n" +
                "values: \" widowsLastOpened: " + _windowsLastOpened + " windowsLastClosed: " + _windowsLastClosed.value );
#endif

            CheckAddClosedForPopupTime( 0f );
        }

        private static void OnAppClose()
        {
            _wasAppJustResumed = true;

            _appLastClosed = DateTime.Now;
            ( (float) _appLastClosed.Subtract( _windowsLastClosed.value ).TotalSeconds )._DebugAssertGtZero(); // for DEVELOPMENT_BUILD only
#if SAFE_TIMER_LOGS
            Loggers._pTimeOutLogger.Log(
                LOG_TAG + "Closing App, saving values. \n" +
                "the time that we last got the \"pausing\" event is: " + _windowsLastClosed.value + ", " +
                "now it is " + _appLastClosed + " meaning the app was closed for " + ( (float) _appLastClosed.Subtract( _windowsLastClosed.value ).TotalSeconds ).ToString() + "\n" +
                "values: \"appLastClosed: " + _windowsLastClosed.value + " appFocusPaused: " + _windowsLastClosed.value );
#endif
            _windowsLastClosed.value = _appLastClosed;
        }

        private static void OnSave()
        {
            if( _windowsLastClosed._pIsLoaded )
                _windowsLastClosed.SaveToDisk();
        }

        private static void CheckAddClosedForPopupTime( float closedForPopupTime )
        {
            float timePassed = (float) ( DateTime.Now - _appLastClosed ).TotalSeconds + closedForPopupTime;
            if( timePassed > 8f * 60f && _appLastClosed != INVALID_APP_CLOSED_TIME && _timers.Last != null )
            {
#if SAFE_TIMER_LOGS
                Loggers._pTimeOutLogger.Log(
                    LOG_TAG + "Elapsed more than 8 minutes while closed, as if the app was closed while on a popup. \n" +
                    "total seconds to add: " + timePassed );
#endif
                SafeTimer tempTimer = _timers.Last.Value;
                tempTimer._pauseForPopups = true;
                tempTimer.AddTime( timePassed );
                tempTimer._pauseForPopups = false;
            }
        }

        #region Static Update

        private static void StaticUpdate( float dt )
        {
            IncrementTimers( dt );
            SaveTimers();
        }

        private static void IncrementTimers( float dt )
        {
            foreach( SafeTimer safeTimer in _timers )
                if( safeTimer._pIsRunning )
                    safeTimer.AddTime( dt );
        }

        private static void SaveTimers()
        {
            foreach( SafeTimer safeTimer in _timers )
                if( safeTimer._pIsRunning )
                    safeTimer.SaveTime();
        }
        #endregion

        #region Instance Methods

        private void ResetTime()
        {
            _savedTime.value = 0f;
#if SAFE_TIMER_LOGS
            Loggers._pTimeOutLogger.Log( _pLogTag + " resetting time" );
#endif
        }

        private void AddTime( float dt )
        {
            _savedTime.value += dt;
#if SAFE_TIMER_LOGS
            Loggers._pTimeOutLogger.Log( _pLogTag + " adding " + dt + " seconds, total is now " + _savedTime.value, colour: Color.magenta );
#endif
        }

        private void SaveTime()
        {
            _savedTime.Save();
        }
        #endregion
    }
}
