#if (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)

using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.Ads
{
	public class AdSystem_TapDaq : MonoBehaviour, IAdSystem
	{
		private const string LOG_TAG = "[AdSystem_TapDaq] ";

		#region Enum

		public enum EBannerSize
		{
			STANDARD,
			LARGE,
			MEDIUM,
			FULL,
			LEADERBOARD,
			SMART,
			CUSTOM
		}

		public enum EBannerPos
		{
			TOP,
			BOTTOM,
			CUSTOM
		}

		#endregion

		#region Variable

		[SerializeField]
		private EBannerSize _bannerSize = EBannerSize.CUSTOM;
		[SerializeField]
		private EBannerPos _bannerPos = EBannerPos.BOTTOM;
		private Dictionary<string, AdControllerBase> _adControllers;

		#endregion
		
		private void OnEnable()
		{
		}

		private void OnDisable()
		{
		}

		#region Public Method

		private bool Init(Action onComplete)
		{
			return false;
		}

		#endregion

		#region Private Method

		private static void SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
		{
		}

		private AdControllerBase GetAdController(AdPlacementDefinition placementDef)
		{
			return GetAdController(placementDef.ID, placementDef.Type);
		}

		private AdControllerBase GetAdController(string placementID, EAdType adType)
		{
			if (_adControllers == null)
				_adControllers = new Dictionary<string, AdControllerBase>();

			if (_adControllers.TryGetValue(placementID, out var adController))
				return adController;

			adController = adType switch
			{
				EAdType.Interstitial => CreateInterstitalAdController(placementID),
				EAdType.Banner => CreateBannerAdController(placementID),
				EAdType.Reward => CreateRewardVideoAdController(placementID),
				_ => null
			};

			if (adController != null)
				_adControllers[placementID] = adController;

			return adController;
		}

		private InterstitialAdController CreateInterstitalAdController(string placementID)
		{
			return new InterstitialAdController(this, placementID);
		}

		private BannerAdController CreateBannerAdController(string placementID)
		{
			return new BannerAdController(this, placementID);
		}

		private RewardVideoAdController CreateRewardVideoAdController(string placementID)
		{
			return new RewardVideoAdController(this, placementID);
		}
		
		private EAdState GetPlacementState(AdPlacementDefinition placementDef)
		{
			var adController = GetAdController(placementDef);
			return MirevexAd_TapDaq.IsAdReady(placementDef.ID) ? EAdState.Ready : EAdState.NotReady;
		}

		private bool PreparePlacement(AdPlacementDefinition placementDef)
		{
			var adController = GetAdController(placementDef);

			return MirevexAd_TapDaq.PrepareAd(placementDef.ID);
		}

		private bool ShowPlacement(AdPlacementDefinition placementDef, DAdResultCallback onResultCallback)
		{
			var adController = GetAdController(placementDef);

			return MirevexAd_TapDaq.ShowAd(placementDef.ID, onResultCallback);
		}

		private bool HideBanner(AdPlacementDefinition placementDef)
		{
			var adController = GetAdController(placementDef.ID, EAdType.Banner) as BannerAdController;
			var placementID = adController?.ID;

			return true;
		}

		#endregion

		#region Implement Interface IAdSystem

		string IAdSystem.name => transform.name;

		bool IAdSystem.isAdTypeEnabled => true;

		event AdFacade.DOnAdRevenue IAdSystem.onAdRevenue
		{
			add => AdFacade.onAdRevenue += value;
			remove => AdFacade.onAdRevenue -= value;
		}

		bool IAdSystem.Init(Action onComplete)
		{
			return Init(onComplete);
		}

		void IAdSystem.SetUserAge(int age)
		{
		}

		void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
		{
			SetUserConsent(consentState);
		}
		
		bool IAdSystem.IsAdTypeEnabled(EAdType adType)
		{
			return true;
		}

		EAdState IAdSystem.GetPlacementState(AdPlacementDefinition placementDef)
		{
			return GetPlacementState(placementDef);
		}
		
		bool IAdSystem.PreloadPlacement(AdPlacementDefinition placementDef)
		{
			return PreparePlacement(placementDef);
		}

		bool IAdSystem.ShowPlacement(AdPlacementDefinition placementDef, DAdResultCallback onResult)
		{
			return ShowPlacement(placementDef, onResult);
		}
		
		bool IAdSystem.HidePlacement(AdPlacementDefinition placementDef)
		{
			return HideBanner(placementDef);
		}

		void IAdSystem.SetBannerPos(AdPlacementDefinition placementDef)
		{

		}

		#endregion
	}
}

#endif // (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)
