/*
 * Adapts a fake on-screen ad display to the ad-system interface by pointing the base class's
 * ready, prepare, show and hide delegates at a shared FakeAds instance. Awake fills those
 * delegates after base.Awake, and each one passes its placement id into the FakeAds callbacks,
 * which report back through the base's On...Ad handlers. The interface members forward to the
 * base's own methods, while the age, consent and revenue hooks do nothing. Ad types count as
 * supported off mobile, or on mobile when the serialized flag is set.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace PrinoLix.Ads
{
    /// <summary>
    /// This simply displays a fake Ad on top of the game.
    /// Can be used during development and testing.
    /// </summary>
    public class AdSystem_FakeAds : AdSystemBase, IAdSystem
    {
        private const string LOG_TAG = "[AdSystem_FakeAds] ";

        [SerializeField]
        private bool _fakeAdsOnDevice;

        /// <summary>
        /// On a phone with the flag off this is false, so IsAdTypeSupported reports no ad type as
        /// supported.
        /// </summary>
        private bool _pWantActive => _fakeAdsOnDevice || !Application.isMobilePlatform;

        protected override void Awake()
        {
            base.Awake();
            // Each lambda reads FakeAds._pInstance when it is invoked, not here, so that instance
            // must exist by the time an ad is checked, loaded or shown.
            _pInterstitialAdReady = id => FakeAds._pInstance._pInterstitialReady;
            _pPrepareInterstitialAd = id => FakeAds._pInstance.PrepareInterstitial(() => OnInterstitialAdReady(id));
            _pShowInterstitialAd = id => FakeAds._pInstance.ShowInterstitial(() => OnInterstitialAdShown(id), () => OnInterstitialAdClicked(id), () => OnInterstitialAdClosed(id));
            _pBannerAdReady = id => FakeAds._pInstance._pBannerReady;
            _pPrepareBannerAd = id => FakeAds._pInstance.PrepareBanner(() => OnBannerAdReady(id));
            _pShowBannerAd = id => FakeAds._pInstance.ShowBanner(() => OnBannerAdShown(id), () => OnBannerAdClicked(id));
            _pHideBannerAd = id => FakeAds._pInstance.HideBanner();
            _pRewardVideoAdReady = id => FakeAds._pInstance._pRewardVideoReady;
            _pPrepareRewardVideoAd = id => FakeAds._pInstance.PrepareRewardVideo(() => OnRewardVideoAdReady(id));
            _pShowRewardVideoAd = id => FakeAds._pInstance.ShowRewardVideo(() => OnRewardVideoAdShown(id), () => OnRewardVideoAdClicked(id), () => OnRewardVideoAdClosed(id), () => OnRewardVideoAdCompleted(id));
        }

        string IAdSystem.AdSystemName => AdSystemName;

        bool IAdSystem.IsInitialised => IsInitialised;

        /// <summary>
        /// Subscriptions are discarded, so this system never raises revenue events.
        /// </summary>
        event AdFacade.DOnAdRevenue IAdSystem.OnAdRevenue
        {
            add { }
            remove { }
        }

        bool IAdSystem.Initialise(Action onComplete)
        {
            return Initialise(onComplete);
        }

        void IAdSystem.SetUserAge(int age)
        {

        }

        void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {

        }

        bool IAdSystem.IsAdTypeSupported(EAdType adType)
        {

            // The same answer is given for every ad type.
            return _pWantActive;
        }

        EAdState IAdSystem.GetAdState(AdPlacementDefinition placementDef)
        {
            return GetAdState(placementDef);
        }

        private bool IsAdLoaded(AdPlacementDefinition placementDef)
        {
            return this.IsAdReady(placementDef);
        }

        bool IAdSystem.ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult)
        {
            return ShowAd(placementDef, onResult);
        }

        private bool IsAdShowing(AdPlacementDefinition placementDef)
        {
            return ((IAdSystem)this).IsAdShowing(placementDef);
        }

        bool IAdSystem.LoadAd(AdPlacementDefinition placementDef)
        {
            return LoadAd(placementDef);
        }
    }
}
