/*
 * Reward video variant of the controller. It sends close, completion, frame updates and app pause
 * to an RvResultHandler. The handler's _OnContinue is this controller's OnResult, so the handler
 * decides when the pending callback fires and with which result.
 */
namespace PrinoLix.Ads
{
    public class RewardVideoAdController : AdControllerBase
    {
        public override EAdType _pAdType
        {
            get
            {
                return EAdType.REWARD_VIDEO;
            }
        }

        public void Update(float dt)
        {
            // The handler's time-based logic advances only as far as the owner calls this with
            // elapsed time.
            _rvResultHandler.Update(dt);
        }

        public void OnApplicationPause(bool pause)
        {
            _rvResultHandler.OnApplicationPause(pause);
        }

        public void OnClosed(string placementID)
        {
            _rvResultHandler.OnRewardVideoClosed();
        }

        public void OnCompleted(string placementID)
        {
            _rvResultHandler.OnRewardVideoComplete();
        }

        protected override void OnResetEvents()
        {
        }

        public RewardVideoAdController()
        {
            // Created here; the placementID constructor chains to this one, so both constructors
            // get a handler.
            _rvResultHandler = new RvResultHandler { _OnContinue = OnResult };
        }

        protected override void OnPreShowAd()
        {
            // Runs before the state becomes SHOW_REQUESTED and before the show hook is called.
            _rvResultHandler.PreShowRewardVideo();
        }

        public RewardVideoAdController(string placementID) : this()
        {
        }

        private const string LOG_TAG = "[RewardVideoAdController] ";

        private RvResultHandler _rvResultHandler;
    }
}
