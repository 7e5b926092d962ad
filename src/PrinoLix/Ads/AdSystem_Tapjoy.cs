#if (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)

using System;
using JetBrains.Annotations;
using UnityEngine;

namespace PrinoLix.Ads
{
	public class AdSystem_Tapjoy : MonoBehaviour, IAdSystem
	{
		private const string LOG_TAG = "[AdSystem_Tapjoy] ";

		#region Utilities

		[CanBeNull]
		private static bool IsAdReady(string placementID)
		{
			return true;
		}

		[CanBeNull]
		private static bool PrepareAd(string placementID)
		{
			return true;
		}

		[CanBeNull]
		private static bool ShowAd(string placementID, DAdResultCallback onResult)
		{
			return true;
		}
		

		private static bool HideAd(string placementID)
		{
			return false;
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
			return true;
		}

		void IAdSystem.SetUserAge(int age)
		{
		}

		void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
		{
		}

		bool IAdSystem.IsAdTypeEnabled(EAdType adType)
		{
			return true;
		}

		EAdState IAdSystem.GetPlacementState(AdPlacementDefinition placementDef)
		{
			return IsAdReady(placementDef.ID) ? EAdState.Ready : EAdState.NotReady;
		}
		
		bool IAdSystem.PreloadPlacement(AdPlacementDefinition placementDef)
		{
			return PrepareAd(placementDef.ID);
		}

		bool IAdSystem.ShowPlacement(AdPlacementDefinition placementDef, DAdResultCallback onResult)
		{
			return ShowAd(placementDef.ID, onResult);
		}
		
		bool IAdSystem.HidePlacement(AdPlacementDefinition placementDef)
		{
			return HideAd(placementDef.ID);
		}

		void IAdSystem.SetBannerPos(AdPlacementDefinition placementDef)
		{
		}

		#endregion
	}
}

#endif // (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)
