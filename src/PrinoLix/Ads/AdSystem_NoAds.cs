/*
 * Implements the ad system interface as a stub that never serves ads: initialising, loading,
 * showing and hiding all return false, the ad state is the enum's zero value, and age and consent
 * input is discarded. The load-state, timeout and retry-time properties are plain auto-properties,
 * so they keep whatever a caller stores.
 */
namespace PrinoLix.Ads
{
    using System;
    using UnityEngine;
    
    /**
     * Ad system used when the ad system is disabled.
     */
    public class AdSystem_NoAds : MonoBehaviour, IAdSystem
    {
        private const string LOG_TAG = "[AdSystem_NoAds] ";
        
#region IAdSystem
        string IAdSystem.AdSystemName => AdSystemNaming.NO_ADS;
        private bool isShowingAd => false;
        bool IAdSystem.IsInitialised => false;
        EAdLoadState IAdSystem._pLoadState { get; set; }
        float IAdSystem._pLoadStartTimeout { get; set; }
        float IAdSystem._pLastLoadRetryTime { get; set; }

        /// <summary>
        /// Handlers are neither stored nor removed, so no revenue callback is ever raised.
        /// </summary>
        event AdFacade.DOnAdRevenue IAdSystem.OnAdRevenue
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Returns false without calling onComplete, so a caller waiting on it is never notified.
        /// </summary>
        bool IAdSystem.Initialise(Action onComplete)
        {
            return default(bool);
        }

        void IAdSystem.SetUserAge(int age)
        {
        }

        void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {
        }

        bool IAdSystem.IsAdTypeSupported(EAdType adType)
        {
            return default(bool);
        }

        /// <summary>
        /// Gives the zero-valued EAdState for every placement.
        /// </summary>
        EAdState IAdSystem.GetAdState(AdPlacementDefinition placementDef)
        {
            return default(EAdState);
        }

        bool IAdSystem.LoadAd(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        /// <summary>
        /// Returns false and never calls onResult.
        /// </summary>
        bool IAdSystem.ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult)
        {
            return default(bool);
        }

        private bool IsAdDisplayed(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        bool IAdSystem.HideAd(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        void IAdSystem.DestroyAd(AdPlacementDefinition placementDef)
        {
        }
#endregion
    }
}
