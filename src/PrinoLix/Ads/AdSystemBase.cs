using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.Ads
{
	/// <summary>
	/// Unity component for one ad network. Subclasses override Awake, Update and
	/// OnApplicationPause, which Unity calls as message methods.
	/// </summary>
	public class AdSystemBase : MonoBehaviour
	{
		private const string LOG_TAG = "[AdSystemBase] ";

		/// <summary>
		/// One inspector row pairing the game's placement id with the id used by the ad system.
		/// </summary>
		[System.Serializable]
		public struct PlacementIdMapEntry
		{
			[AdPlacementID]
			public string _appPlacementId;

			public string _sysPlacementId;
		}

		/// <summary>
		/// Edited in the inspector; nothing here stops empty rows or repeated game ids.
		/// </summary>
		[SerializeField]
		private PlacementIdMapEntry[] _placementIdMap;

		private InterstitialAdController _interstitialAdController;

		private BannerAdController _bannerAdController;

		private RewardVideoAdController _rewardVideoAdController;

		/// <summary>
		/// Keyed by EAdType, so each ad type has at most one controller.
		/// </summary>
		private Dictionary<EAdType, AdControllerBase> _adControllers;

		/// <summary>
		/// Built at runtime from _placementIdMap. Dictionary keys are unique, so two rows with the
		/// same game id cannot both be kept.
		/// </summary>
		private Dictionary<string, string> _runtimePlacementIdMap;

		/// <summary>
		/// Set-only hooks where a subclass plugs in its SDK calls. Every hook takes a placement id
		/// string, and ready checks return bool.
		/// </summary>
		protected Func<string, bool> _pInterstitialAdReady
		{
			set
			{
			}
		}

		protected Action<string> _pPrepareInterstitialAd
		{
			set
			{
			}
		}

		protected Action<string> _pShowInterstitialAd
		{
			set
			{
			}
		}

		protected Func<string, bool> _pBannerAdReady
		{
			set
			{
			}
		}

		protected Action<string> _pPrepareBannerAd
		{
			set
			{
			}
		}

		protected Action<string> _pShowBannerAd
		{
			set
			{
			}
		}

		protected Action<string> _pHideBannerAd
		{
			set
			{
			}
		}

		protected Func<string, bool> _pRewardVideoAdReady
		{
			set
			{
			}
		}

		protected Action<string> _pPrepareRewardVideoAd
		{
			set
			{
			}
		}

		protected Action<string> _pShowRewardVideoAd
		{
			set
			{
			}
		}

		/// <summary>
		/// Exposed as IReadOnlyDictionary so readers cannot edit the map through this property.
		/// </summary>
		private IReadOnlyDictionary<string, string> _pPlacementIdMap
		{
			get { return null; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnApplicationPause(bool pause)
		{
		}

		protected string ValidatePlacementId(string placementID)
		{
			return null;
		}

		protected void OnInterstitialAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnInterstitialAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnInterstitialAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnInterstitialAdClosed([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnInterstitialAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnBannerAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnBannerAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnBannerAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnBannerAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdCompleted([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdClosed([System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnRewardVideoAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
		}

		protected void OnPlacementError(AdPlacementDefinition placementDef, [System.Runtime.InteropServices.Optional] string errorMessage)
		{
		}

		protected EAdState GetAdState(EAdType adType)
		{
			return default(EAdState);
		}

		protected EAdState GetAdState(AdPlacementDefinition placementDef)
		{
			return default(EAdState);
		}

		protected bool PrepareAd(AdPlacementDefinition placementDef)
		{
			return default(bool);
		}

		protected bool ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult)
		{
			return default(bool);
		}

		protected bool HideBanner(AdPlacementDefinition placementDef)
		{
			return default(bool);
		}

		/// <summary>
		/// Builds _runtimePlacementIdMap when it is needed, not in a fixed order from Awake.
		/// </summary>
		private void CheckInitRuntimePlacementIdMap()
		{
		}
	}
}
