/*
 * Banner variant of the controller, with an extra hook that hides a shown banner.
 */
using System;

namespace PrinoLix.Ads
{
    public class BannerAdController : AdControllerBase
    {
        public override EAdType _pAdType
        {
            get
            {
                return EAdType.BANNER;
            }
        }

        public BannerAdController()
        {
        }

        public BannerAdController(string placementID)
        {
        }

        public bool HideBanner(string placementID)
        {
            if (_pHideBanner == null)
                return false;
            _pHideBanner(placementID);
            // Hiding drops the pending callback without invoking it, then re-checks readiness for
            // the current placement.
            ResetEvents();
            SetReadyOrNot();
            return true;
        }

        private const string LOG_TAG = "[BannerAdController] ";

        public Action<string> _pHideBanner;
    }
}
