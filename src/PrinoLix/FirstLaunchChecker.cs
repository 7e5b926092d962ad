using UnityEngine;

namespace PrinoLix
{
    // Checks player prefs if it's the first time the game has been launched.
    // Scripts can use any time after Awake.
    public partial class FirstLaunchChecker : MonoBehaviour, InitialisationProxy.ITarget
    {
        private static FirstLaunchChecker _instance = null;
        [SerializeField] string _altCheckPlayerPrefsKey = null;

        const string LOG_TAG = "[FirstLaunchChecker] ";

        // This should maybe just be called 'True first launch', as this doesn't also
        // check if the app has been installed on a different device
        private static bool? _isFirstLaunch = null;
        /// <summary>
        /// Reading this before Awake leaves _hasDoneFirstLaunch null and throws, which is why
        /// scripts must wait until after Awake.
        /// </summary>
        public static bool _pIsFirstLaunch
        {
            get
            {
                if (_isFirstLaunch == null)
                    CheckSetFirstLaunchValue();

                return (bool)_isFirstLaunch;
            }
        }

        // Any true entries in here will cause it to be not a first launch
        private static PlayerPrefsValue<bool> _hasDoneFirstLaunch = default;

        void Awake()
        {
            _hasDoneFirstLaunch = PlayerPrefsValue<bool>.TryCreate("FirstAppLaunch", false);
            _hasDoneFirstLaunch._pIsVolatile = false;

            if (_instance != null)
            {
                Debug.LogError(LOG_TAG + "There's already a FirstLaunchChecker in the scene");
            }
            else
            {
                _instance = this;

                // Computed once. Later reads return the cached result instead of rereading the
                // preference.
                // A checker in a reloaded scene keeps it.
                if (_isFirstLaunch == null)
                    CheckSetFirstLaunchValue();
            }
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the slot. Destroying a rejected duplicate leaves
            // it alone.
            if (this == _instance)
            {
                _instance = null;
            }
        }

        private static void CheckSetFirstLaunchValue()
        {
            Debug.Log(LOG_TAG + "We're keeping track of stuff somehow");
            if (_hasDoneFirstLaunch._pValue)
            {
                _isFirstLaunch = false;
            }
            else
            {
                _isFirstLaunch = true;
                // The stored flag is set during the first launch itself, so _isFirstLaunch stays
                // true for this run while the next launch reads false.
                SetFirstLaunchValue();
            }
        }

        private static void SetFirstLaunchValue()
        {
            _hasDoneFirstLaunch._pValue = true;
        }

        #region ITarget implementation details
        private InitialisationState _initState = new InitialisationState();

        InitialisationState InitialisationProxy.ITarget._pInitialisationState
        {
            get { return _initState; }
            set { _initState = value; }
        }

        void InitialisationProxy.ITarget.OnStartInitialising()
        { }

        InitialisationState InitialisationProxy.ITarget.OnUpdateInitialising()
        {
            return InstanceInitialiseOnLoad(_initState);
        }

        /// <summary>
        /// The check was made in Awake, so the start-up step is finished as soon as it is polled.
        /// </summary>
        private InitialisationState InstanceInitialiseOnLoad(InitialisationState state)
        {
            return InitialisationState.FINISHED;
        }
        #endregion // ITarget implementation details
    }
}
