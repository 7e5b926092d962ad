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
        string IAdSystem.systemName => AdSystemNaming.NO_ADS;
        bool IAdSystem.isShowingAd => false;

        /// <summary>
        /// Handlers are discarded on add, so revenue subscribers never get events from this system.
        /// </summary>
        event AdFacade.DOnAdRevenue IAdSystem._onAdRevenue
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Returns false and never invokes onComplete, so nothing is set up when ads are off.
        /// </summary>
        bool IAdSystem.Init(Action onComplete)
        {
            return default(bool);
        }

        void IAdSystem.SetAgeOfUser(int age)
        {
        }

        void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {
        }

        /// <summary>
        /// Every ad type reports as disabled.
        /// </summary>
        bool IAdSystem.IsAdTypeEnabled(EAdType adType)
        {
            return default(bool);
        }

        EAdState IAdSystem.CheckAdState(AdPlacementDefinition placementDef)
        {
            return default(EAdState);
        }

        bool IAdSystem.ForceHasAds(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        /// <summary>
        /// Returns false without invoking onResult, so a show request never produces a result
        /// callback.
        /// </summary>
        bool IAdSystem.ShowAdFromServer(AdPlacementDefinition placementDef, DAdResultCallback onResult)
        {
            return default(bool);
        }

        bool IAdSystem.IsAdDisplayed(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        void IAdSystem.HideAd(AdPlacementDefinition placementDef)
        {
        }
#endregion
    }
}
