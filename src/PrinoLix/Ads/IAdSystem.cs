using System;
using PrinoLix.UserTrackingFacade;

namespace PrinoLix.Ads
{
	/// <summary>
	/// Where AdFacade stands with an ad system's current load.
	/// </summary>
	public enum EAdLoadState
	{
		NULL,
		IN_PROGRESS,
		LOADED,
		FAILED,
		TIMEOUT
	}

	/// <summary>
	/// Names the ad systems give themselves.
	/// </summary>
	public static class AdSystemNaming
	{
		public const string NO_ADS = "NoAds";
	}

	/// <summary>
	/// One ad network as AdFacade sees it: its state per placement, load, show with a result, hide,
	/// and the user's age and consent. The load state fields are AdFacade's own book-keeping.
	/// </summary>
	public interface IAdSystem
	{
		bool isActiveAndEnabled { get; }
		string AdSystemName { get; }
		bool IsInitialised { get; }
		event AdFacade.DOnAdRevenue OnAdRevenue;
		EAdLoadState _pLoadState { get; set; }
		float _pLoadStartTimeout { get; set; }
		float _pLastLoadRetryTime { get; set; }
		bool Initialise(Action onComplete);
		void SetUserAge(int age);
		void SetUserConsent(EUserConsentState consentState);
		bool IsAdTypeSupported(EAdType adType);
		EAdState GetAdState(AdPlacementDefinition placementDef);
		bool LoadAd(AdPlacementDefinition placementDef);
		bool ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult);
		bool HideAd(AdPlacementDefinition placementDef);
		void DestroyAd(AdPlacementDefinition placementDef);
	}
}
