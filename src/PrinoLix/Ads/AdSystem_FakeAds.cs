using System;
using PrinoLix.Core;
using DG.Tweening;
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

        private bool _pWantActive => _fakeAdsOnDevice || !Application.isMobilePlatform;

        protected override void Awake()
        {
            base.Awake();

        }

        string IAdSystem.pName => null;

        bool IAdSystem.pIsInitialised => false;

        event AdFacade.DOnAdRevenue IAdSystem.OnAdRevenue
        {
            // Handlers are discarded, so OnAdRevenue never fires.
            add { }
            remove { }
        }

        /// <summary>
        /// Returns false and never calls onComplete.
        /// </summary>
        bool IAdSystem.Initialise(Action onComplete)
        {
            return false;
        }

        void IAdSystem.SetUserAge(int age)
        {

        }

        void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {

        }

        bool IAdSystem.IsAdTypeSupported(EAdType adType)
        {

            // The answer ignores adType, so every type gets the same result.
            return IsPlatformSupported();
        }

        EAdState IAdSystem.GetAdState(AdPlacementDefinition placementDef)
        {
            // Always NotLoaded, matching IsAdLoaded, which always returns false.
            return EAdState.NotLoaded;
        }

        bool IAdSystem.IsAdLoaded(AdPlacementDefinition placementDef)
        {
            return false;
        }

        bool IAdSystem.ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult)
        {
            // Reports the show as accepted without invoking onResult, so no result reaches the
            // caller.
            return true;
        }

        bool IAdSystem.IsAdShowing(AdPlacementDefinition placementDef)
        {
            return false;
        }

        void IAdSystem.LoadAd(AdPlacementDefinition placementDef)
        {

        }
    }
}
