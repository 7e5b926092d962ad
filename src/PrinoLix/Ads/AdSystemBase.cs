/*
 * A MonoBehaviour base for ad systems that routes each request to one of three per-type
 * controllers (interstitial, banner, reward video) keyed by EAdType. Subclasses plug their SDK
 * calls in through the write-only hook properties and report SDK events back through the protected
 * On... methods, which forward them to the matching controller. Each placement-based request first
 * translates the game's placement ID through a map built lazily from the serialized table. Awake
 * creates the controllers, so it must run before any hook is set or request made; Update and
 * OnApplicationPause feed only the reward video controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.Ads
{
	public class AdSystemBase : MonoBehaviour
	{
		private const string LOG_TAG = "[AdSystemBase] ";

		/// <summary>
		/// One inspector row pairing the game's placement ID with the ID the ad system uses for it.
		/// </summary>
		[System.Serializable]
		public struct PlacementIdMapEntry
		{
			[AdPlacementID]
			public string _appPlacementId;

			public string _sysPlacementId;
		}

		[SerializeField]
		private PlacementIdMapEntry[] _placementIdMap;

		private InterstitialAdController _interstitialAdController;

		private BannerAdController _bannerAdController;

		private RewardVideoAdController _rewardVideoAdController;

		/// <summary>
		/// Filled in Awake with three types only; a type outside them, such as OFFERWALL, makes the
		/// indexers in GetAdState, PrepareAd, ShowAd and OnPlacementError throw
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<EAdType, AdControllerBase> _adControllers;

		/// <summary>
		/// Null until the first read of _pPlacementIdMap builds it.
		/// </summary>
		private Dictionary<string, string> _runtimePlacementIdMap;

		/// <summary>
		/// The hook setters write straight into the controllers, so setting one before Awake throws
		/// NullReferenceException.
		/// </summary>
		protected Func<string, bool> _pInterstitialAdReady
		{
			set
			{
				_interstitialAdController._pAdReady = value;
			}
		}

		protected Action<string> _pPrepareInterstitialAd
		{
			set
			{
				_interstitialAdController._pPrepareAd = value;
			}
		}

		protected Action<string> _pShowInterstitialAd
		{
			set
			{
				_interstitialAdController._pShowAd = value;
			}
		}

		protected Func<string, bool> _pBannerAdReady
		{
			set
			{
				_bannerAdController._pAdReady = value;
			}
		}

		protected Action<string> _pPrepareBannerAd
		{
			set
			{
				_bannerAdController._pPrepareAd = value;
			}
		}

		protected Action<string> _pShowBannerAd
		{
			set
			{
				_bannerAdController._pShowAd = value;
			}
		}

		protected Action<string> _pHideBannerAd
		{
			set
			{
				_bannerAdController._pHideBanner = value;
			}
		}

		protected Func<string, bool> _pRewardVideoAdReady
		{
			set
			{
				_rewardVideoAdController._pAdReady = value;
			}
		}

		protected Action<string> _pPrepareRewardVideoAd
		{
			set
			{
				_rewardVideoAdController._pPrepareAd = value;
			}
		}

		protected Action<string> _pShowRewardVideoAd
		{
			set
			{
				_rewardVideoAdController._pShowAd = value;
			}
		}

		/// <summary>
		/// Builds the runtime map on first use so the serialized table is read once.
		/// </summary>
		private IReadOnlyDictionary<string, string> _pPlacementIdMap
		{
			get
			{
				CheckInitRuntimePlacementIdMap();
				return _runtimePlacementIdMap;
			}
		}

		/// <summary>
		/// Taken from the runtime type, so each subclass reports its own class name.
		/// </summary>
		public string AdSystemName => GetType().Name;

		public bool IsInitialised { get; private set; }

		/// <summary>
		/// No system here reports revenue itself; a subclass whose SDK does raises its own.
		/// </summary>
		public event AdFacade.DOnAdRevenue OnAdRevenue;

		/// <summary>
		/// Each ready callback below sets this to LOADED whatever the placement; the other states
		/// and the two timing values are left to other code.
		/// </summary>
		public EAdLoadState _pLoadState { get; set; }

		public float _pLoadStartTimeout { get; set; }

		public float _pLastLoadRetryTime { get; set; }

		/// <summary>
		/// An override must call this first, since every hook setter and request reads these
		/// controllers.
		/// </summary>
		protected virtual void Awake()
		{
			_interstitialAdController = new InterstitialAdController();
			_bannerAdController = new BannerAdController();
			_rewardVideoAdController = new RewardVideoAdController();
			_adControllers = new Dictionary<EAdType, AdControllerBase>
			{
				{ EAdType.INTERSTITIAL, _interstitialAdController },
				{ EAdType.BANNER, _bannerAdController },
				{ EAdType.REWARD_VIDEO, _rewardVideoAdController }
			};
		}

		protected virtual void Update()
		{
			// Unscaled time keeps the reward video timer running when Time.timeScale is zero.
			_rewardVideoAdController.Update(Time.unscaledDeltaTime);
		}

		protected virtual void OnApplicationPause(bool pause)
		{
			_rewardVideoAdController.OnApplicationPause(pause);
		}

		/// <summary>
		/// The game's placement id as the ad system knows it; an id with no row passes unchanged.
		/// </summary>
		protected string ValidatePlacementId(string placementID)
		{
			// Null or empty IDs are warned about and returned as given; with a row ("menu",
			// "sys_menu"), "menu" becomes "sys_menu", while "shop" with no row stays "shop".
			if (string.IsNullOrEmpty(placementID))
				Debug.LogWarning(LOG_TAG + "Empty placement id");
			else if (_pPlacementIdMap.TryGetValue(placementID, out string sysPlacementId))
				return sysPlacementId;
			return placementID;
		}

		/// <summary>
		/// Marks the system initialised at once and calls onComplete before returning; the result
		/// is always true.
		/// </summary>
		public bool Initialise(Action onComplete)
		{
			IsInitialised = true;
			onComplete?.Invoke();
			return true;
		}

		/// <summary>
		/// The SDK adapters pass age and consent on to their SDK; the base has none to tell.
		/// </summary>
		public void SetUserAge(int age)
		{
		}

		public void SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
		{
		}

		/// <summary>
		/// A type is supported when a show hook is plugged in for it.
		/// </summary>
		public bool IsAdTypeSupported(EAdType adType)
		{
			// Types with no controller, and controllers whose show hook is unset, report false.
			return _adControllers.TryGetValue(adType, out AdControllerBase controller) && controller._pShowAd != null;
		}

		public bool LoadAd(AdPlacementDefinition placementDef)
		{
			// Loading and preparing are the same step here.
			return PrepareAd(placementDef);
		}

		public bool HideAd(AdPlacementDefinition placementDef)
		{
			// Only banners can be hidden; any other type returns false without reaching a
			// controller.
			return placementDef._pAdType == EAdType.BANNER && HideBanner(placementDef);
		}

		public void DestroyAd(AdPlacementDefinition placementDef)
		{
			// Destroying only hides, so for a non-banner placement it has no effect.
			HideAd(placementDef);
		}

		/// <summary>
		/// The placement ID may be left out by the SDK code reporting the event.
		/// </summary>
		protected void OnInterstitialAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
			_pLoadState = EAdLoadState.LOADED;
			_interstitialAdController.OnReady(placementID);
		}

		protected void OnInterstitialAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
			_interstitialAdController.OnShown(placementID);
		}

		protected void OnInterstitialAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
			_interstitialAdController.OnClicked(placementID);
		}

		protected void OnInterstitialAdClosed([System.Runtime.InteropServices.Optional] string placementID)
		{
			_interstitialAdController.OnClosed(placementID);
		}

		protected void OnInterstitialAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
			// The controller takes the ID first and the message second, the reverse of this
			// method's parameters.
			_interstitialAdController.OnError(placementID, errorMessage);
		}

		protected void OnBannerAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
			_pLoadState = EAdLoadState.LOADED;
			_bannerAdController.OnReady(placementID);
		}

		protected void OnBannerAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
			_bannerAdController.OnShown(placementID);
		}

		protected void OnBannerAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
			_bannerAdController.OnClicked(placementID);
		}

		protected void OnBannerAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
			_bannerAdController.OnError(placementID, errorMessage);
		}

		protected void OnRewardVideoAdCompleted([System.Runtime.InteropServices.Optional] string placementID)
		{
			// Completion has no counterpart for the other types, which have no reward to settle.
			_rewardVideoAdController.OnCompleted(placementID);
		}

		protected void OnRewardVideoAdReady([System.Runtime.InteropServices.Optional] string placementID)
		{
			_pLoadState = EAdLoadState.LOADED;
			_rewardVideoAdController.OnReady(placementID);
		}

		protected void OnRewardVideoAdShown([System.Runtime.InteropServices.Optional] string placementID)
		{
			_rewardVideoAdController.OnShown(placementID);
		}

		protected void OnRewardVideoAdClicked([System.Runtime.InteropServices.Optional] string placementID)
		{
			_rewardVideoAdController.OnClicked(placementID);
		}

		protected void OnRewardVideoAdClosed([System.Runtime.InteropServices.Optional] string placementID)
		{
			_rewardVideoAdController.OnClosed(placementID);
		}

		protected void OnRewardVideoAdError(string errorMessage, [System.Runtime.InteropServices.Optional] string placementID)
		{
			_rewardVideoAdController.OnError(placementID, errorMessage);
		}

		/// <summary>
		/// Lets SDK code report a failure by placement definition; the error reaches the controller
		/// under the translated ID, like every other request.
		/// </summary>
		protected void OnPlacementError(AdPlacementDefinition placementDef, [System.Runtime.InteropServices.Optional] string errorMessage)
		{
			_adControllers[placementDef._pAdType].OnError(ValidatePlacementId(placementDef._pPlacementID), errorMessage);
		}

		protected EAdState GetAdState(EAdType adType)
		{
			// Reads the state of the controller's current placement rather than of a given ID.
			return _adControllers[adType]._pCurrentPlacementState;
		}

		public EAdState GetAdState(AdPlacementDefinition placementDef)
		{
			// Looks the state up under the translated ID, so the controller never sees the game's
			// own ID.
			return _adControllers[placementDef._pAdType].GetAdState(ValidatePlacementId(placementDef._pPlacementID));
		}

		protected bool PrepareAd(AdPlacementDefinition placementDef)
		{
			return _adControllers[placementDef._pAdType].PrepareAd(ValidatePlacementId(placementDef._pPlacementID));
		}

		public bool ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult)
		{
			return _adControllers[placementDef._pAdType].ShowAd(ValidatePlacementId(placementDef._pPlacementID), onResult);
		}

		protected bool HideBanner(AdPlacementDefinition placementDef)
		{
			// Goes to the banner controller without checking the type; HideAd does that check.
			return _bannerAdController.HideBanner(ValidatePlacementId(placementDef._pPlacementID));
		}

		private void CheckInitRuntimePlacementIdMap()
		{
			if (_runtimePlacementIdMap != null)
				return;
			_runtimePlacementIdMap = new Dictionary<string, string>();
			// A null table yields an empty map; for a game ID listed twice the first row wins and
			// later ones only log a warning.
			foreach (PlacementIdMapEntry entry in _placementIdMap ?? new PlacementIdMapEntry[0])
			{
				if (string.IsNullOrEmpty(entry._appPlacementId))
					continue;
				if (_runtimePlacementIdMap.ContainsKey(entry._appPlacementId))
					Debug.LogWarning(LOG_TAG + "Placement " + entry._appPlacementId + " is mapped twice");
				else
					_runtimePlacementIdMap.Add(entry._appPlacementId, entry._sysPlacementId);
			}
		}
	}
}
