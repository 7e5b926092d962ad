namespace PrinoLix.Ads
{
    public class RewardVideoAdController : AdControllerBase
    {
        public override EAdType _pAdType
        {
            get
            {
                return EAdType.RewardVideo;
            }
        }

        /// <summary>
        /// This class does not derive from MonoBehaviour, so Unity never calls Update or
        /// OnApplicationPause here. An owner must forward the frame time and the pause state.
        /// </summary>
        public void Update(float dt)
        {
        }

        public void OnApplicationPause(bool pause)
        {
        }

        public void OnClosed(string placementID)
        {
        }

        public void OnCompleted(string placementID)
        {
        }

        protected override void OnResetEvents()
        {
        }

        public RewardVideoAdController()
        {
        }

        protected override void OnPreShowAd()
        {
        }

        public RewardVideoAdController(string placementID)
        {
        }

        private const string LOG_TAG = "[RewardVideoAdController] ";

        private RvResultHandler _rvResultHandler;
    }
}
