#if (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)

using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Advertisements;

namespace PrinoLix.Ads
{
	public class AdSystem_UnityAds : MonoBehaviour, IAdSystem
	{
		#region Variable

		private const string LOG_TAG = "[AdSystem_UnityAds] ";

		[SerializeField] private string _androidGameId;
		[SerializeField] private string _iOSGameId;
		[SerializeField] private bool _testMode = false;
		
		#endregion

		#region Utilities

		[CanBeNull]
		private static bool IsAdReady(string placementID)
		{
			return Advertisement.IsReady(placementID);
		}

		[CanBeNull]
		private static bool ShowAd(string placementID, DAdResultCallback onResult)
		{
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
			return true;
		}

		bool IAdSystem.ShowPlacement(AdPlacementDefinition placementDef, DAdResultCallback onResult)
		{
			return ShowAd(placementDef.ID, onResult);
		}
		
		bool IAdSystem.HidePlacement(AdPlacementDefinition placementDef)
		{
			return true;
		}

		void IAdSystem.SetBannerPos(AdPlacementDefinition placementDef)
		{
			switch (placementDef.Type)
            {
				case EAdType.Banner:
				{
					switch (placementDef.as_Banner.Pos)
					{
						case AdPlacementDefinition.Banner.EBannerPos.TOP:
							Advertisement.Banner.SetPosition(BannerPosition.TOP_CENTER);
							break;
						case AdPlacementDefinition.Banner.EBannerPos.BOTTOM:
							Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
							break;
						default:
							MirevexDebug.LogWarning(LOG_TAG + "The banner position is not setted.");
							break;
					}
				}
				break;
				
				default: break;
            }
		}

		#endregion
	}
}

#endif // (UNITY_ANDROID || UNITY_IOS || UNITY_TVOS)
