using UnityEngine;
using UnityEngine.UI;

namespace PrinoLix.Ads
{
    // A helper class for managing a Reward Video Ad Button. You should not modify the code in this file to add your own logic.
    // Instead, create your own script that references an instance of this class, and does the button's onClick functionality.

    [RequireComponent(typeof(Button))]
    public class RewardVideoAdButtonHelper : MonoBehaviour
    {
        private const string LOG_TAG = "[RewardVideoAdButtonHelper] ";

        /// <summary>
        /// Stored in _userAction and reported through OnRewardVideoAdButtonGone when the button is
        /// hidden.
        /// </summary>
        public enum EAnalyticsUserAction
        {
            NONE,   // The button hasn't been shown yet.
            PRESS,  // The player pressed on the button to show all or part of a Reward Video Ad
            OTHER,  // Some other action was performed, like pressing a different button, or clicking a menu option.
        }

        /////////////
        // Handlers
        /////////////

        public interface IRewardVideoAdHandler
        {
            bool IsRewardVideoAdReady(string placementID);
            void ShowRewardVideoAd(string placementID, DAdResultCallback onResult);
        }

        public interface IAnalyticsEventHandler
        {
            void OnRewardVideoAdButtonShown(RewardVideoAdButtonHelper button);
            void OnRewardVideoAdButtonGone(RewardVideoAdButtonHelper button, EAnalyticsUserAction userAction, string otherUserActionId = null);
            void OnRewardVideoAdStarted(RewardVideoAdButtonHelper button);
            void OnRewardVideoAdRewarded(RewardVideoAdButtonHelper button);
            void OnRewardVideoAdComplete(RewardVideoAdButtonHelper button, bool wasRewarded);
        }

        /// <summary>
        /// Shared by every button instance. The ad handler must be registered before a press or a
        /// readiness check, because neither checks it for null. The analytics handler may stay
        /// null, and its events are then dropped.
        /// </summary>
        private static IRewardVideoAdHandler _sRewardVideoAdHandler;
        private static IAnalyticsEventHandler _sAnalyticsEventHandler;

        //////////
        // Public
        //////////

        // The id on the button's Button component
        [SerializeField]
        private string _rvAdButtonId;

        // If this is true, the button will show an ad regardless of whether the user has pressed it the max number of times today.
        [SerializeField]
        private bool _useFTUEMode;

        // If this is given a value, then it will be used instead of the GameObject's name when inserting the object id field
        // into analytics events.
        [SerializeField]
        private string _analyticsId;

        // This is the ad placement id on the AppLovin dashboard that this button will show ads for.
        [AdPlacementID]
        [SerializeField]
        private string _placementID;

        /// <summary>
        /// Guards Initialize, OnButtonShown and OnButtonGone so that each shown or gone event fires
        /// once per transition.
        /// </summary>
        private bool _isShowingButton;
        private int _pressedCount;
        private EAnalyticsUserAction _userAction;
        private string _otherUserActionId;
        private bool _isShowingAd;
        /// <summary>
        /// The caller's callback for the ad in progress, invoked once and then cleared.
        /// </summary>
        private DAdResultCallback _onNextResult;

        private string _pLogTag { get { return LOG_TAG; } }

        private int _pPressedCount
        {
            get { return _pressedCount; }
            set { SetPressedCount(value); }
        }

        // A reference to the Button component on this game object.
        public Button _pButton { get; private set; }
        public string _pRewardVideoAdButtonId { get { return _rvAdButtonId; } }
        public bool _pIsFTUEMode { get { return _useFTUEMode; } }
        public string _pAnalyticsId { get { return _analyticsId; } }
        /// <summary>
        /// Dereferences the ad handler without a null check, so SetRewardVideoAdHandler must have
        /// been called first.
        /// </summary>
        public bool _pIsRewardVideoAdReady { get { return _sRewardVideoAdHandler.IsRewardVideoAdReady(_placementID); } }

        private void Awake()
        {
            _pButton = GetComponent<Button>();
        }

        // Call this at runtime to register an Ad Handler to be responsible for showing Reward Video Ads on buttons managed by this button helper.
        public static void SetRewardVideoAdHandler(IRewardVideoAdHandler handler) { _sRewardVideoAdHandler = handler; }

        // Call this at runtime to register an Analytics handler, which will be called when certain events happen.
        public static void SetAnalyticsEventHandler(IAnalyticsEventHandler eventHandler) { _sAnalyticsEventHandler = eventHandler; }

        // Call this to make changes before running Initialize().
        public void Setup(string rvAdButtonId, bool useFTUEMode = false, string analyticsId = null)
        {
            _rvAdButtonId = rvAdButtonId;
            _useFTUEMode = useFTUEMode;
            _analyticsId = analyticsId;

            // Resets the pressed count to its starting value, which decides whether the button
            // starts interactable.
            InitPressedCount();
        }

        // Call this just after Setup(...) to initialize this instance of the Helper.
        public void Initialize()
        {
            // Already showing, so return without firing a second shown event.
            if (_isShowingButton)
                return;

            FireRewardVideoAdButtonShownEvent();

            // In FTUE mode the button is interactable only when the count is exactly 0. Otherwise
            // it is interactable when the count is below 1, so a negative count also enables it.
            if (_pIsFTUEMode)
            {
                OnFTUEModeChanged();
            }
            else if (_pressedCount < 1)
            {
                _pButton.interactable = true;
            }
            else
            {
                _pButton.interactable = false;
            }

            // Set last. OnButtonGone only acts while this is true.
            _isShowingButton = true;
        }

        // Call this if this Helper's button is ever shown again after it was previously hidden.
        public void OnButtonShown()
        {
            // Only acts after OnButtonGone has cleared the showing flag.
            if (_isShowingButton)
                return;

            FireRewardVideoAdButtonShownEvent();

            if (_pIsFTUEMode)
            {
                OnFTUEModeChanged();
            }
            else if (_pressedCount < 1)
            {
                _pButton.interactable = true;
            }
            else
            {
                _pButton.interactable = false;
            }

            _isShowingButton = true;
        }

        // Call this was this Helper's button is ever hidden.
        public void OnButtonGone()
        {
            if (!_isShowingButton)
                return;

            // While an ad is playing, the button going away is always reported as a press,
            // replacing any earlier OTHER action.
            if (_isShowingAd)
            {
                _userAction = EAnalyticsUserAction.PRESS;
            }
            else if (_userAction == EAnalyticsUserAction.PRESS)
            {
                Debug.LogWarning(LOG_TAG + "OnButtonGone() is being called while an Ad is being shown because the Ad was show through the Button being pressed. Ad playback was probably interrupted without warning because the button is suddenly being destroyed/hidden.");
            }

            FireRewardVideoAdButtonGoneEvent(_userAction, _otherUserActionId);

            // OTHER stays recorded across hide and show, with only its id cleared, so a later gone
            // event reports OTHER with a null id. PRESS and NONE reset to NONE.
            if (_userAction == EAnalyticsUserAction.OTHER)
                _otherUserActionId = null;
            else
                _userAction = EAnalyticsUserAction.NONE;

            _pButton.interactable = false;
            // Removes every onClick listener, including ones added by other scripts, so they must
            // be added again when the button is shown.
            _pButton.onClick.RemoveAllListeners();
            _isShowingButton = false;
        }

        // Call this when the Button that this Helper wraps around is pressed.
        public void OnButtonPressed(DAdResultCallback onResult)
        {
            // Presses during an ad are ignored and do not increase the count.
            if (_isShowingAd)
                return;

            // Counted before the ad is shown. With the non-FTUE rule of "below 1", any press keeps
            // the button disabled on later shows.
            SetPressedCount(_pressedCount + 1);
            _pButton.interactable = false;

            // Recorded so that OnButtonGone reports PRESS.
            _userAction = EAnalyticsUserAction.PRESS;
            _pButton.interactable = false;

            ShowRewardVideoAd(onResult);
        }

        // Call this when the user pressed some other button, or clicked a menu option.
        public void OnOtherUserAction(string actionId)
        {
            // The last action wins. A later press, or hiding the button during an ad, overwrites
            // it.
            _userAction = EAnalyticsUserAction.OTHER;
            _otherUserActionId = actionId;
        }

        /////////////
        // Private
        /////////////

        private void InitPressedCount()
        {
            // Unpressed, so Initialize and OnButtonShown make the button interactable in both modes.
            _pressedCount = 0;
        }
        
        private void SetPressedCount(int newCount)
        {
            _pressedCount = newCount;
        }

        private void OnFTUEModeChanged()
        {
            if (_pressedCount == 0)
            {
                _pButton.interactable = true;
            }
            else
            {
                _pButton.interactable = false;
            }
        }

        private void ShowRewardVideoAd()
        {
            ShowRewardVideoAd(OnResult);
        }

        private void ShowRewardVideoAd(DAdResultCallback onResult)
        {
            // The handler always receives OnResult, so analytics fires before the caller's
            // callback runs.
            _onNextResult = onResult;
            // Set before the handler is called, so that a result it reports at once clears it.
            _isShowingAd = true;
            _sRewardVideoAdHandler.ShowRewardVideoAd(_placementID, OnResult);
        }

        private void OnResult(EAdResult result)
        {
            // Only OK_COMPLETED counts as rewarded. Every other result reports false.
            if (result == EAdResult.OK_COMPLETED)
            {
                FireRewardVideoAdCompleteEvent(true);
            }
            else
            {
                FireRewardVideoAdCompleteEvent(false);
            }

            // The caller may pass null. The callback runs at most once per ad.
            if (_onNextResult != null)
            {
                _onNextResult(result);
                _onNextResult = null;
            }

            // Cleared last, so a press made from inside the caller's callback is still ignored.
            _isShowingAd = false;
        }

        /////////////
        // Analytics
        /////////////

        // Notifies the analytics handler that the button has been shown.
        private void FireRewardVideoAdButtonShownEvent()
        {
            // Analytics is optional. Without a handler the event is silently dropped.
            if (_sAnalyticsEventHandler == null)
                return;

            _sAnalyticsEventHandler.OnRewardVideoAdButtonShown(this);
        }

        // Notifies the analytics handler that the button has gone, with the user action that preceded it.
        private void FireRewardVideoAdButtonGoneEvent(EAnalyticsUserAction userAction, string otherUserActionId = null)
        {
            if (_sAnalyticsEventHandler == null)
                return;

            _sAnalyticsEventHandler.OnRewardVideoAdButtonGone(this, userAction, otherUserActionId);
        }

        // Notifies the analytics handler that the Reward Video Ad has started.
        private void FireRewardVideoAdStartedEvent()
        {
            if (_sAnalyticsEventHandler == null)
                return;

            _sAnalyticsEventHandler.OnRewardVideoAdStarted(this);
        }

        // Notifies the analytics handler that the user is to be rewarded.
        private void FireRewardVideoAdRewardedEvent()
        {
            if (_sAnalyticsEventHandler == null)
                return;

            _sAnalyticsEventHandler.OnRewardVideoAdRewarded(this);
        }

        // Notifies the analytics handler that an attempt to show a Reward Video Ad has completed.
        private void FireRewardVideoAdCompleteEvent(bool wasRewarded)
        {
            if (_sAnalyticsEventHandler == null)
                return;

            _sAnalyticsEventHandler.OnRewardVideoAdComplete(this, wasRewarded);
        }
    }
}
