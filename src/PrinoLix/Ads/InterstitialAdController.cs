/*
 * Interstitial variant of the controller; closing the ad is the point where the caller's result is
 * delivered.
 */
namespace PrinoLix.Ads
{
    public class InterstitialAdController : AdControllerBase
    {
        public override EAdType _pAdType
        {
            get
            {
                return EAdType.INTERSTITIAL;
            }
        }

        public void OnClosed(string placementID)
        {
            // A close always reports OK_COMPLETED, whatever happened during display.
            OnResult(EAdResult.OK_COMPLETED);
        }

        public InterstitialAdController()
        {
        }

        public InterstitialAdController(string placementID)
        {
        }

        private const string LOG_TAG = "[InterstitialAdController] ";
    }
}
