using System;

namespace PrinoLix.Ads
{
    public class BannerAdController : AdControllerBase
    {
        public override EAdType _pAdType
        {
            get
            {
                return EAdType.Banner;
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
            return default(bool);
        }

        private const string LOG_TAG = "[BannerAdController] ";

        /// <summary>
        /// Like the base hooks, this is a public field, so assigning it replaces any earlier
        /// handler.
        /// </summary>
        public Action<string> _pHideBanner;
    }
}
