/*
 * Manages the game's ads by routing named placements to ad-system components and gating
 * interstitials with persisted counters and delays. Start-up runs through an initialisation proxy:
 * Init finds the systems, loads the JSON settings and builds one runtime record per placement, and
 * the state becomes FINISHED once the MaxSdk initialised event fires. Public calls look up a
 * placement, choose a system lazily when none is set, and then prepare, show or hide through it.
 * Show results drive the full-screen pause and mute, the interstitial counters and the
 * next-allowed time. User age and consent are stored in PlayerPrefs and passed to MaxSdk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using WelneVio;
using WelneVio.Collections;


namespace PrinoLix.Ads
{
	public class AdFacade : MonoBehaviour, InitialisationProxy.ITarget
	{
		private const string LOG_TAG = "[AdFacade] ";
		/// <summary>
		/// PlayerPrefs key of the JSON age record that SaveUserAge writes and LoadUserAge reads.
		/// </summary>
		private const string SAVE_KEY_USER_AGE		= "AF_UA";
		private const string SAVE_KEY_LAST_TIME		= "PAF_LD";

		private const string SAVE_KEY_TIMER_MAIN		= "PAF_TM";
		private const string SAVE_KEY_TIMER_SESH		= "PAF_TS";
		private const string SAVE_KEY_TIMER_WATCHED		= "PAF_TW";

		private const string SAVE_KEY_PLAYER_AGE = "PAF_PA";

		/// <summary>
		/// Highest ages still treated as a child: the ROW value is used on Android builds and the
		/// US value on all others.
		/// </summary>
		private const int CHILD_AGE_MAX_US = 12;
		private const int CHILD_AGE_MAX_ROW = 15;

		/// <summary>
		/// Whether this key exists counts as whether the personalised-ad question has been
		/// answered; its bool value is the answer.
		/// </summary>
		private const string SAVE_KEY_PERSONALIZED_AD_CONSENT	= "AF_PAC";

		/// <summary>
		/// Set by the first Awake and cleared by OnDestroy of that same object.
		/// </summary>
		public static AdFacade _pInstance { get; private set; }

		/// <summary>
		/// The events are static, so listeners can subscribe without holding the instance.
		/// </summary>
		public static event Action<EAdType> _OnAdTypeShown;
		public static event Action _OnBeginFullScreenAd;
		public static event Action _OnEndFullScreenAd;
		public static event DOnAdRevenue _OnAdRevenue;

		public bool _pIsShowingFullScreenAd { get { return _isShowingFullScreenAd; } }

		/// <summary>
		/// True only when this class set timeScale to 0 itself, so only then does it put it back.
		/// </summary>
		private bool _isPausingForAd = false;

		public static bool _pHasUserAge { get { return _userAge.HasValue; } }


		/// <summary>
		/// Unset reads as 0. Any assignment, 0 included, makes the age count as known.
		/// </summary>
		public static int _pUserAge 
		{
			get { return _userAge.HasValue ? _userAge.Value : 0; }
			set { _userAge = value; }
		}


		public static bool _pHasPersonalizedAdConsentAnswer { get { return PlayerPrefs.HasKey(SAVE_KEY_PERSONALIZED_AD_CONSENT); } }
		public static bool _pHasPersonalizedAdConsent { get { return PlayerPrefsUtils.GetBool(SAVE_KEY_PERSONALIZED_AD_CONSENT, false); } }


		/// <summary>
		/// Pairs a placement definition with the system chosen to serve it. The system may be null
		/// until one of the public calls retries the choice.
		/// </summary>
		private class RuntimePlacementData
		{
			public AdPlacementDefinition _placementDef;
			public IAdSystem _adSystem;

			public override string ToString()
			{
				return _placementDef.ToString();
			}
		}


		/// <summary>
		/// Filled by JsonUtility from the "AdFacade" text resource, so field names must match the
		/// JSON keys.
		/// </summary>
		[Serializable]
		public class Settings
		{
			public AdPlacementDefinition[] _adPlacements;
			public InterstitialSettings _interstitialSettings;
			public float _fullScreenAdTimeOutSecs;
			public string[] _removeAdsPurchaseIDs;
			public bool _doInternetCheckPreShow;
		}


		/// <summary>
		/// Delays are in seconds because they reach DelayNextInterstitial(float), which adds them
		/// with AddSeconds. Maximum counts block once a count reaches them, so a maximum of 0
		/// blocks every interstitial.
		/// </summary>
		[Serializable]
		public class InterstitialSettings
		{
			public bool _activatedFromStart;
			public float _delayAfterSessionStart;
			public float _delayAfterFTUE;
			public float _delayAfterPreviousAd;
			public float _delayAfterRewardVideo;
			public float _delayAfterMakePurchase;
			public int _perSessionMax;
			public int _perDayMax;

			/// <summary>
			/// Copies values into the existing object, so holders of
			/// _pSettings._interstitialSettings see the new values.
			/// </summary>
			public void Copy(InterstitialSettings src)
			{
				_activatedFromStart = src._activatedFromStart;
				_delayAfterSessionStart = src._delayAfterSessionStart;
				_delayAfterFTUE = src._delayAfterFTUE;
				_delayAfterPreviousAd = src._delayAfterPreviousAd;
				_delayAfterRewardVideo = src._delayAfterRewardVideo;
				_delayAfterMakePurchase = src._delayAfterMakePurchase;
				_perSessionMax = src._perSessionMax;
				_perDayMax = src._perDayMax;
			}
		}

		/// <summary>
		/// NULL means not blocked. The checks stop at the first reason that applies, in the order
		/// the properties below test them.
		/// </summary>
		private enum EInterstitialBlockedReason
		{
			NULL,
			NOT_ACTIVATED,
			FTUE_ACTIVE,
			ADS_REMOVED,
			FULL_SCREEN_AD,
			MAKING_PURCHASE,
			PER_DAY_COUNT,
			PER_SESSION_COUNT,
			DELAY
		}
		

		private static Settings _sSettings;
		public static Settings _pSettings
		{
			get
			{
				return _sSettings;
			}
		}


		/// <summary>
		/// The revenue value is nullable and the extra data may be left out.
		/// </summary>
		public delegate void DOnAdRevenue(string adPlatform, string currency, double? value, [Optional] AdRevenueExtraData extraData);

		public class AdRevenueExtraData
		{
			public string _instanceId;
			public string _instanceName;
			public string _impressionId;
			public string _adUnitId;
			public string _adUnitName;
			public string _adNetwork;
		}


		// AdFacade settings
		[SerializeField] private GameObject[] _mainAdSystems = null;

		// Runtime AdFacade data
		private static List<RuntimePlacementData> _sRuntimePlacementDataList;
		/// <summary>
		/// Only non-shared placements are keyed here. Shared ones exist only in the list, so
		/// lookups by their ID return null.
		/// </summary>
		private static Dictionary<string, RuntimePlacementData> _sRuntimePlacementDataLookup;
		/// <summary>
		/// Main systems come from the inspector or from main registrations. Active systems come
		/// only from non-main registrations and are pruned when they become inactive.
		/// </summary>
		private static List<IAdSystem> _sMainSystems;
		private static List<IAdSystem> _sActiveSystems;
		/// <summary>
		/// One-entry cache of the last placement ID resolved by ChooseSystemForAdPlacement and the
		/// system found for it.
		/// </summary>
		private string _cachedPlacementID;
		private IAdSystem _cachedAdSystem;
		private bool _isShowingFullScreenAd;
		private string _fullScreenAdPlacementID;
		/// <summary>
		/// Seconds of unscaled time since the current full-screen ad began.
		/// </summary>
		private float _fullScreenAdTimer;
		private bool _isInitialized = false;
		/// <summary>
		/// Read and written by the initialisation proxy through the interface, and set to FINISHED
		/// by OnInitComplete.
		/// </summary>
		private InitialisationState _initState;

		// Core data
		private static int? _userAge;

		// Personal data
		private PlayerPrefsValue<bool> _haveAdsBeenRemoved = new PlayerPrefsValue<bool>("PAF_RA");
		/// <summary>
		/// Backed by PlayerPrefs keys, so these values carry over between sessions.
		/// </summary>
		private PlayerPrefsValue<bool> _haveInterstitialsBeenActivated = new PlayerPrefsValue<bool>("PAF_PIA");
		private PlayerPrefsValue<DateTime> _nextInterstitialTime = new PlayerPrefsValue<DateTime>("PAF_NIT");
		private PlayerPrefsValue<int> _interstitialPerSessionCount = new PlayerPrefsValue<int>("PAF_IPSC");
		private PlayerPrefsValue<int> _interstitialPerDayCount = new PlayerPrefsValue<int>("PAF_IPDC");
		private PlayerPrefsValue<DateTime> _dayStartTime = new PlayerPrefsValue<DateTime>("PAF_DST");
		private EInterstitialBlockedReason _lastInterstitialBlockedReason = EInterstitialBlockedReason.NULL;

		// FTUE
		private static bool _isFtueActive = true;
		/// <summary>
		/// The request set calls SetFtueActive on a change. _isFtueActive starts true, so
		/// interstitials stay blocked until OnEndFtue clears it.
		/// </summary>
		private static BooleanStateRequests _isFtueActiveRequests = new BooleanStateRequests(SetFtueActive);



		/// <summary>
		/// The instance must be set before initialisation, because building placement data calls
		/// through _pInstance. It is kept across level loads with the static lists that point at
		/// its ad systems; the copy that a reload of the first scene makes goes at once.
		/// </summary>
		private void Awake()
		{
			if (_pInstance != null)
			{
				DestroyImmediate(gameObject);
				return;
			}
			_pInstance = this;
			DontDestroyOnLoad(gameObject);

			// Hands this object, the inspector systems and Init_Extras to the initialisation
			// proxy.
			InitialisationProxy.TryCreate(this, _mainAdSystems, Init_Extras);
		}


		/// <summary>
		/// The system and placement lists point at this instance's ad systems, so they go with it
		/// and the next AdFacade builds its own.
		/// </summary>
		private void OnDestroy()
		{
			if (_pInstance == this)
			{
				_pInstance = null;
				_sMainSystems = null;
				_sRuntimePlacementDataList = null;
			}
		}


		/// <summary>
		/// The timer uses unscaled time because a full-screen ad may set timeScale to 0.
		/// </summary>
		private void Update()
		{
			if (_isShowingFullScreenAd)
				UpdateFullScreenAd(Time.unscaledDeltaTime);
		}


		/// <summary>
		/// Needs the lists that FindAdSystems builds. A main system is added whatever its active
		/// state; a non-main one is added only when active and enabled. Duplicates are ignored.
		/// </summary>
		public static void RegisterExternalAdSystem(IAdSystem adSystem, bool isMainSystem)
		{
			if (isMainSystem && !_sMainSystems.Contains(adSystem))
			{
				_sMainSystems.Add(adSystem);
			}
			else if (!isMainSystem && adSystem.isActiveAndEnabled && !_sActiveSystems.Contains(adSystem))
			{
				_sActiveSystems.Add(adSystem);
			}
		}


		/// <summary>
		/// Only the active (non-main) list is searched, and the first system of the type wins. If
		/// the type or the placement is not found, nothing changes.
		/// </summary>
		public static void SetPreferredAdSystem<AdSystemT>(string placementID) where AdSystemT : IAdSystem
		{
			var adSystem = FindActiveAdSystem<AdSystemT>();
			if (adSystem == null)
				return;

			var runtimeData = FindRuntimePlacementData(placementID);
			if (runtimeData != null)
				runtimeData._adSystem = adSystem;
		}


		/// <summary>
		/// Searches every definition, shared ones included, unlike the runtime lookup.
		/// </summary>
		public bool IsPlacementSupported(string placementID)
		{
			return FindPlacementDefinition(placementID) != null;
		}


		public bool IsPlacementReady(string placementID)
		{
			var runtimeData = FindRuntimePlacementData(placementID);
			return runtimeData != null && runtimeData._adSystem != null && runtimeData._adSystem.IsAdReady(runtimeData._placementDef);
		}


		public bool IsPlacementShowing(string placementID)
		{
			return _isShowingFullScreenAd && placementID == _fullScreenAdPlacementID;
		}


		/// <summary>
		/// A TIMEOUT state is only reached when PrepareAd runs after the deadline, so callers need
		/// to call this again to move a stuck load on.
		/// </summary>
		public void PreparePlacement(string placementID)
		{
			// Find the runtime data for this placement
			var runtimeData = FindRuntimePlacementData(placementID);
			if (runtimeData == null)
			{
				Debug.LogWarning(LOG_TAG + "Ad placement " + placementID + " is not defined");
				return;
			}

			if (runtimeData._adSystem == null)
			{
				ChooseSystemForAdPlacement(runtimeData);
				if (runtimeData._adSystem == null)
				{
					Debug.LogWarning(LOG_TAG + "Ad system not found for placement " + placementID);
					return;
				}
			}

			PrepareAd(runtimeData);
		}


		public bool ShowPlacement(string placementID)
		{
			return ShowPlacement(placementID, null);
		}


		public bool ShowPlacement(string placementID, DAdResultCallback onResult)
		{
			// Before the SDK is ready, a caller with a callback is told the ad completed and gets
			// true, without anything being shown. A caller with no callback goes on to the checks
			// below.
			if (!_isInitialized && onResult != null)
			{
				onResult(EAdResult.OK_COMPLETED);
				return true;
			}

			// With no network, the caller gets ERROR_UNKNOWN and false before any lookup.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onResult?.Invoke(EAdResult.ERROR_UNKNOWN);
				return false;
			}

			// Find the runtime data for this placement
			var runtimeData = FindRuntimePlacementData(placementID);

			if (runtimeData == null)
			{
				Debug.LogWarning(LOG_TAG + "Ad placement " + placementID + " is not defined");
				onResult?.Invoke(EAdResult.ERROR_UNKNOWN);
				return false;
			}

			if (runtimeData._adSystem == null)
			{
				ChooseSystemForAdPlacement(runtimeData);
				if (runtimeData._adSystem == null)
				{
					Debug.LogWarning(LOG_TAG + "Ad system not found for placement " + placementID);
					onResult?.Invoke(EAdResult.ERROR_UNKNOWN);
					return false;
				}
			}

			return ShowAd(runtimeData, onResult);
		}

		/// <summary>
		/// Resolves the system lazily, in the same way as the show path, then asks it to hide the
		/// placement.
		/// </summary>
		public void HideBanner(string placementID)
		{
			// Find the runtime data for this placement
			var runtimeData = FindRuntimePlacementData(placementID);
			if (runtimeData == null)
			{
				Debug.LogWarning(LOG_TAG + "Ad placement " + placementID + " is not defined");
				return;
			}

			if (runtimeData._adSystem == null)
			{
				ChooseSystemForAdPlacement(runtimeData);
				if (runtimeData._adSystem == null)
				{
					Debug.LogWarning(LOG_TAG + "Ad system not found for placement " + placementID);
					return;
				}
			}

			runtimeData._adSystem.HideAd(runtimeData._placementDef);
		}


		/// <summary>
		/// Marks the placement's system as failed so that the next prepare waits for the retry gap.
		/// </summary>
		public void NotifyPlacementError(string placementID)
		{
			var runtimeData = FindRuntimePlacementData(placementID);
			if (runtimeData == null)
			{
				Debug.LogWarning(LOG_TAG + "Ad placement " + placementID + " is not defined");
				return;
			}

			if (runtimeData._adSystem == null)
			{
				ChooseSystemForAdPlacement(runtimeData);
				if (runtimeData._adSystem == null)
				{
					Debug.LogWarning(LOG_TAG + "Ad system not found for placement " + placementID);
					return;
				}
			}

			NotifyAdError(runtimeData);
		}


		
		/// <summary>
		/// Runs only while the state already reads INITIALISING. Systems and settings must be
		/// loaded before the placement data, because choosing a system reads both. The completion
		/// callback waits for the SDK initialised event, which sets _isInitialized before
		/// OnInitComplete marks the state FINISHED.
		/// </summary>
		private void Init(Action onComplete)
		{
			if (_initState != InitialisationState.INITIALISING)
				return;
			_initState = InitialisationState.INITIALISING;

			FindAdSystems();
			CheckLoadSettings();
			CheckInitRuntimePlacementData();
			_sMainSystems.ForEach(s => s.OnAdRevenue += OnAdRevenue);

			MaxSdkCallbacks.OnSdkInitializedEvent += (sdkConfiguration) =>
			{
				_isInitialized = true;
				if (onComplete != null)
					onComplete();
			};
			MaxSdk.SetTestDeviceAdvertisingIdentifiers(new string[] { "YOUR_TEST_DEVICE_ADVERTISING_ID" });
			MaxSdk.InitializeSdk();
		}


		private static void CheckLoadSettings()
		{
			// Load settings
			if (_sSettings == null)
			{
				// If the resource is missing, Load returns null and reading its text throws.
				var jsonAsset = Resources.Load<TextAsset>("AdFacade");
				_sSettings = JsonUtility.FromJson<Settings>(jsonAsset.text);
			}
		}


		private static void CheckInitRuntimePlacementData()
		{
			// Initialise runtime ad data
			if (_sRuntimePlacementDataList == null)
			{
				_sRuntimePlacementDataList = new List<RuntimePlacementData>();
				_sRuntimePlacementDataLookup = new Dictionary<string, RuntimePlacementData>();

				foreach (var placementDef in _sSettings._adPlacements)
				{
					var runtimeData = new RuntimePlacementData();
					runtimeData._placementDef = placementDef;
					// The method is static, so it reaches the instance set in Awake.
					runtimeData._adSystem = _pInstance.ChooseSystemForAdPlacement(placementDef);
					_sRuntimePlacementDataList.Add(runtimeData);
					// A duplicate non-shared ID makes Dictionary.Add throw.
					if (!placementDef._isShared)
						_sRuntimePlacementDataLookup.Add(placementDef._ID, runtimeData);
				}
			}
		}


		/// <summary>
		/// The stored record carries an expiry "time". If it can't be read or has passed, the
		/// stored age is not loaded and consent is pushed from the in-memory age instead. A stored
		/// age still valid reaches the SDK as a new one does.
		/// </summary>
		private static void LoadUserAge()
		{
			var json = PlayerPrefs.GetString(SAVE_KEY_USER_AGE);
			if (!string.IsNullOrEmpty(json))
			{
				JsonSerializer serializer = new JsonSerializer();
				TextReader reader = new StringReader(json);
				// The record is read as a JSON object node; time and age are read from its
				// children.
				JSONObjectNode node = serializer.Read(reader) as JSONObjectNode;

				var success = false;
				var now = DateTime.Now;
				var time = JSONClassNode.ToDateTime(node.GetChild("time"), ref success, true);

				if (!success || now >= time)
				{
					SetUserAge();
					SetUserConsent();
				}
				else
				{
					// The age is taken only when the child is present; otherwise the in-memory age
					// stays as it was.
					bool hasPlayerAge;
					var playerAge = node.GetChildInt("hasPlayerAge", out hasPlayerAge);
					if (hasPlayerAge)
					{
						_pUserAge = playerAge;
						SetUserAge();
					}
				}
			}
		}


		private static void SaveUserAge()
		{
			var node = new JSONObjectNode();
			// The expiry is the save time plus UA_STORAGE_EXPIRE_IN_DAYS. An unset age is saved as
			// 0, because _pUserAge reads 0.
			node.CreateChild("time", DateTime.Now.AddDays(K.Ads.UA_STORAGE_EXPIRE_IN_DAYS));
			node.CreateChild("hasPlayerAge", _pUserAge);

			var serializer = new JsonSerializer();
			var writer = new StringWriter();
			serializer.Write(node, writer);
			PlayerPrefs.SetString(SAVE_KEY_USER_AGE, writer.ToString());
		}


		/// <summary>
		/// Sends the adult-age test to MaxSdk as its user-consent flag. For example, on Android age
		/// 15 gives false and 16 gives true.
		/// </summary>
		private static void SetUserAge()
		{
			// An unknown age gives no consent, like an age under the child limit.
			var parentalConsent = _pIsPlayerAdultAge;
			MaxSdk.SetHasUserConsent(parentalConsent);
		}


		private static void SetUserConsent()
		{
			int playerAge = _pUserAge;
			// Android uses the ROW table and every other platform uses the US table.
			int[] ages = TargetPlatform.CURRENT == ETargetPlatform.ANDROID ? K.Ads.PERSONALISED_AD_CONSENT_AGES[EMarket.ROW] : K.Ads.PERSONALISED_AD_CONSENT_AGES[EMarket.US];
			for (int i = 0; i < ages.Length; ++i)
				if (playerAge <= ages[i]) playerAge = ages[i];
			PlayerPrefsUtils.SetBool(SAVE_KEY_PERSONALIZED_AD_CONSENT, playerAge >= 18);
		}


		/// <summary>
		/// The main list is built once, from the inspector objects: the component on the object
		/// itself is tried first, then its children, and inactive systems are skipped. The active
		/// list is pruned on every call, walking backwards so that RemoveAt keeps the indices
		/// valid.
		/// </summary>
		private void FindAdSystems()
		{
			// Create or find the ad systems
			if (_sMainSystems == null)
			{
				_sMainSystems = new List<IAdSystem>();
				_sActiveSystems = new List<IAdSystem>();

				if (_mainAdSystems != null)
				{
					for (int i = 0; i < _mainAdSystems.Length; ++i)
					{
						var adSystem = _mainAdSystems[i].GetComponent<IAdSystem>();
						if (adSystem != null && adSystem.isActiveAndEnabled)
							_sMainSystems.Add(adSystem);
						else
						{
							adSystem = _mainAdSystems[i].GetComponentInChildren<IAdSystem>();
							if (adSystem != null && adSystem.isActiveAndEnabled)
								_sMainSystems.Add(adSystem);
						}
					}
				}
			}

			// Remove inactive active systems
			if (_sActiveSystems.Count > 0)
			{
				for (int i = _sActiveSystems.Count - 1; i >= 0; --i)
				{
					if (_sActiveSystems[i] == null || !_sActiveSystems[i].isActiveAndEnabled)
						_sActiveSystems.RemoveAt(i);
				}
			}
		}


		private static IAdSystem FindActiveAdSystem<AdSystemT>() where AdSystemT : IAdSystem
		{
			return _sActiveSystems != null ? _sActiveSystems.Find(s => s is AdSystemT) : null;
		}


		private static AdPlacementDefinition FindPlacementDefinition(string placementID)
		{
			// Returns the first definition with the ID, or null.
			return Array.Find(_sSettings._adPlacements, p => p._ID == placementID);
		}


		/// <summary>
		/// Needs the lookup built by CheckInitRuntimePlacementData.
		/// </summary>
		private static RuntimePlacementData FindRuntimePlacementData(string placementID)
		{
			RuntimePlacementData result = null;
			_sRuntimePlacementDataLookup.TryGetValue(placementID, out result);
			return result;
		}


		private IAdSystem ChooseSystemForAdPlacement(AdPlacementDefinition placementDef, bool clearCache = false)
		{
			if (clearCache)
			{
				_cachedPlacementID = null;
				_cachedAdSystem = null;
			}

			// A cache hit depends only on the ID, so a system that was disabled later is still
			// returned unless clearCache is set.
			if (_cachedAdSystem != null && !string.IsNullOrEmpty(_cachedPlacementID) && _cachedPlacementID.Equals(placementDef._ID))
				return _cachedAdSystem;

			if (IsPlacementSupported(placementDef._ID))
			{
				// Supported ad types are tried in order, and each type's search methods in table
				// order; the first system whose ID for that method equals the placement ID wins.
				for (int i = 0; i < placementDef._supportedAdTypes.Length; ++i)
				{
					var searchList = K.Ads.SEARCH_LIST_BY_TYPE[placementDef._supportedAdTypes[i]];
					for (int j = 0; j < searchList.Length; ++j)
					{
						var method = searchList[j];
						// A method is skipped unless its mediation flag matches the placement's.
						if ((placementDef._useMediation && method._useMediation == false) || (!placementDef._useMediation && method._useMediation == true))
							continue;

						// The method flag chooses whether the main or the active systems are
						// searched.
						var adSystems = method._isMain ? _sMainSystems : _sActiveSystems;
						for (int a = 0; a < adSystems.Count; ++a)
						{
							var adSystem = adSystems[a];
							if (method._idMethod(adSystem).Equals(placementDef._ID))
							{
								_cachedAdSystem = adSystem;
								_cachedPlacementID = placementDef._ID;

								return adSystem;
							}
						}
					}
				}
			}
			return null;
		}


		private void ChooseSystemForAdPlacement(RuntimePlacementData runtimeData, bool clearCache = false)
		{
			runtimeData._adSystem = ChooseSystemForAdPlacement(runtimeData._placementDef, clearCache);
		}


		/// <summary>
		/// The load state and its timers live on the ad system, so every placement on one system
		/// shares them.
		/// </summary>
		private void PrepareAd(RuntimePlacementData runtimeData)
		{
			if (!_isInitialized)
				return;
			// Prepare the ad
			var adSystem = runtimeData._adSystem;
			var placementDef = runtimeData._placementDef;

			// _isInitialized becomes true in the SDK event just before the completion callback
			// sets FINISHED, so both checks are needed.
			if (_initState != InitialisationState.FINISHED)
				return;

			if (!IsPlacementSupported(placementDef._ID))
				return;

			if (adSystem.IsAdReady(placementDef))
				return;

			// Check the ad can show
			if (Application.internetReachability == NetworkReachability.NotReachable)
				return;

			switch (adSystem._pLoadState)
			{
				// A first request starts a load with a deadline of MAX_LOAD_TIME_SECS from now.
				// For example, with 30 s and a start at t=100, the deadline is 130.
				case EAdLoadState.NULL:
				{
					adSystem._pLoadState = EAdLoadState.IN_PROGRESS;
					adSystem._pLoadStartTimeout = Time.unscaledTime + K.Ads.MAX_LOAD_TIME_SECS;
					adSystem.LoadAd(placementDef);
				}
				break;
				case EAdLoadState.IN_PROGRESS:
				{
					// A call after the deadline, such as at t=131, only marks TIMEOUT. The retry
					// happens on a later call once the retry gap has passed.
					if (adSystem._pLoadStartTimeout < Time.unscaledTime)
					{
						adSystem._pLoadState = EAdLoadState.TIMEOUT;
					}
				}
				break;
				case EAdLoadState.LOADED:
				{
					// Error: ad should be ready
					// Retry ad load
					adSystem._pLoadState = EAdLoadState.IN_PROGRESS;
					adSystem._pLoadStartTimeout = Time.unscaledTime + K.Ads.MAX_LOAD_TIME_SECS;
					adSystem.LoadAd(placementDef);
				}
				break;
				case EAdLoadState.FAILED:
				case EAdLoadState.TIMEOUT:
				default:
				{
					var timeSinceLastTry = Time.unscaledTime - adSystem._pLastLoadRetryTime;
					// A retry waits until more than MIN_LOAD_RETRY_GAPS_SECS have passed since the
					// last retry. The NULL and LOADED cases do not update the last-retry time.
					if (timeSinceLastTry > K.Ads.MIN_LOAD_RETRY_GAPS_SECS)
					{
						adSystem._pLoadState = EAdLoadState.IN_PROGRESS;
						adSystem._pLastLoadRetryTime = Time.unscaledTime;
						adSystem._pLoadStartTimeout = Time.unscaledTime + K.Ads.MAX_LOAD_TIME_SECS;
						adSystem.LoadAd(placementDef);
					}
				}
				break;
			}
		}


		private bool ShowAd(RuntimePlacementData runtimeData, DAdResultCallback onResult)
		{
			// The caller gets ERROR_UNKNOWN and false until the state is FINISHED.
			if (_initState != InitialisationState.FINISHED || runtimeData == null)
			{
				onResult?.Invoke(EAdResult.ERROR_UNKNOWN);
				return false;
			}
			// Show the ad
			var adSystem = runtimeData._adSystem;
			var success = adSystem.ShowAd(runtimeData._placementDef, (result) =>
			{
				// A NULL result marks the ad beginning. Skipped and completed results end it and
				// update the interstitial state. ERROR_UNKNOWN marks the load failed.
				switch (result)
				{
					case EAdResult.NULL:
					{
						OnBeginFullScreenAd(runtimeData);

						if (runtimeData._placementDef._type == EAdType.INTERSTITIAL)
							OnInterstitialShown();

						if (runtimeData._placementDef._type == EAdType.REWARD_VIDEO)
							OnRewardVideoShown();
					}
					break;
					case EAdResult.OK_SKIPPED:
					case EAdResult.OK_COMPLETED:
					{
						OnEndFullScreenAd(runtimeData);
						if (runtimeData._placementDef._type == EAdType.INTERSTITIAL)
							OnInterstitialAdComplete();

						if (runtimeData._placementDef._type == EAdType.REWARD_VIDEO)
							OnRewardVideoAdComplete();
					}
					break;
					case EAdResult.ERROR_UNKNOWN:
					{
						NotifyAdError(runtimeData);
					}
					break;
					default:
						break;
				}

				// Every result is passed on to the caller, the NULL begin signal included.
				if (onResult != null)
					onResult(result);
			});

			return success;
		}


		/// <summary>
		/// A second begin while an ad is already showing is ignored. Game time is paused only if it
		/// was running, and that is recorded in _isPausingForAd.
		/// </summary>
		private void OnBeginFullScreenAd(RuntimePlacementData runtimeData)
		{
			if (!_isShowingFullScreenAd)
			{
				_isShowingFullScreenAd = true;
				_fullScreenAdPlacementID = runtimeData._placementDef._ID;
				_fullScreenAdTimer = 0f;
				SoundManager.Mute = true;
				SoundManager.SetMusicMute(true);
				_isPausingForAd = Time.timeScale > 0;
				if (_isPausingForAd)
					Time.timeScale = 0f;
				_OnBeginFullScreenAd?.Invoke();
			}
		}


		/// <summary>
		/// timeScale is set back to 1, not to the value it had before. Input axes are reset so that
		/// presses made during the ad do not carry into the game.
		/// </summary>
		private void OnEndFullScreenAd(RuntimePlacementData runtimeData)
		{
			if (_isShowingFullScreenAd)
			{
				_isShowingFullScreenAd = false;
				_fullScreenAdPlacementID = null;
				SoundManager.Mute = false;
				SoundManager.SetMusicMute(false);
				if (_isPausingForAd)
				{
					Time.timeScale = 1f;
					_isPausingForAd = false;
				}
				_OnEndFullScreenAd?.Invoke();

				Input.ResetInputAxes();
			}
		}


		/// <summary>
		/// When the timeout passes, the ad is hidden and ended as if it had completed, with
		/// interstitial or reward handling. Without a placement ID, only the sound mute and the
		/// pause are undone.
		/// </summary>
		private void UpdateFullScreenAd(float dt)
		{
			_fullScreenAdTimer += dt;
			if (_fullScreenAdTimer >= _sSettings._fullScreenAdTimeOutSecs)
			{
				if (_fullScreenAdPlacementID != null)
				{
					var runtimeData = FindRuntimePlacementData(_fullScreenAdPlacementID);
					var adSystem = runtimeData._adSystem;
					var placementDef = runtimeData._placementDef;
					adSystem.HideAd(placementDef);
					OnEndFullScreenAd(runtimeData);

					if (placementDef._type == EAdType.INTERSTITIAL)
						OnInterstitialAdComplete();

					if (placementDef._type == EAdType.REWARD_VIDEO)
						OnRewardVideoAdComplete();
				}
				else
				{
					SoundManager.Mute = false;
					if (_isPausingForAd)
					{
						Time.timeScale = 1f;
						_isPausingForAd = false;
					}
				}
			}
		}


		private void OnInterstitialShown()
		{
			if (_OnAdTypeShown != null)
				_OnAdTypeShown(EAdType.INTERSTITIAL);
		}


		private void OnRewardVideoShown()
		{
			if (_OnAdTypeShown != null)
				_OnAdTypeShown(EAdType.REWARD_VIDEO);
		}


		/// <summary>
		/// Only a load IN_PROGRESS is moved to FAILED; any other state is logged and left
		/// unchanged.
		/// </summary>
		private void NotifyAdError(RuntimePlacementData runtimeData)
		{
			// Notify ad load error
			var adSystem = runtimeData._adSystem;
			switch (adSystem._pLoadState)
			{
				case EAdLoadState.IN_PROGRESS:
				{
					adSystem._pLoadState = EAdLoadState.FAILED;
				}
				break;
				default:
				{
					Debug.LogWarning("Error found notifying ad error. State was " + adSystem._pLoadState + " expected " + EAdLoadState.IN_PROGRESS);
				}
				break;
			}
		}


		/// <summary>
		/// Forwards revenue from each main system, subscribed in Init, to the static event.
		/// </summary>
		private void OnAdRevenue(string adPlatform, string currency, double? value, AdRevenueExtraData extraData)
		{
			if (_OnAdRevenue != null)
				_OnAdRevenue(adPlatform, currency, value, extraData);
		}

        InitialisationState InitialisationProxy.ITarget._pInitialisationState
        {
            get
            {
                return _initState;
            }
            set
            {
                _initState = value;
            }
        }
        /// <summary>
        /// The proxy starts initialisation here, and completion marks the state FINISHED.
        /// </summary>
        void InitialisationProxy.ITarget.OnStartInitialising()
        {
            Init(OnInitComplete);
        }
        /// <summary>
        /// The proxy polls this and sees FINISHED once the SDK callback has run.
        /// </summary>
        InitialisationState InitialisationProxy.ITarget.OnUpdateInitialising()
        {
            return GetReadyState();
        }

        private void OnInitComplete()
        {
			_initState = InitialisationState.FINISHED;
        }

        private InitialisationState GetReadyState()
        {
			return _initState;
        }

        /// <summary>
        /// False when no age is known. The oldest child age is 15 on ANDROID_ROW and 12 elsewhere, so
        /// age 13 passes on US but not on ROW.
        /// </summary>
        public static bool _pIsPlayerAdultAge
		{
			get
			{
				return _pHasUserAge && _pUserAge > (TargetPlatform.CURRENT == ETargetPlatform.ANDROID ? CHILD_AGE_MAX_ROW : CHILD_AGE_MAX_US);
			}
		}

		/// <summary>
		/// Uses the same test as _pIsPlayerAdultAge: with no age it is false, and on US age 12 is
		/// false and 13 is true.
		/// </summary>
		public static bool _pShouldAskAdPermission
		{
			get { return _pHasUserAge && _pUserAge > (TargetPlatform.CURRENT == ETargetPlatform.ANDROID ? CHILD_AGE_MAX_ROW : CHILD_AGE_MAX_US); }
		}

		/// <summary>
		/// Covers only the removed, FTUE and purchase reasons; it does not include counts, delay or
		/// activation.
		/// </summary>
		public bool _pIsInterstitialAdBlocked { get { return _pInterstitialBlockedReason != EInterstitialBlockedReason.NULL; } }

		public bool _pHaveAdsBeenRemoved
		{
			get { return _haveAdsBeenRemoved._pValue; }
			private set { _haveAdsBeenRemoved._pValue = value; }
		}

		public bool _pHaveInterstitialsBeenActivated
		{
			get { return _haveInterstitialsBeenActivated._pValue; }
			private set { _haveInterstitialsBeenActivated._pValue = value; }
		}

		private bool _pIsMakingPurchase { get { return BooleanStateRequests.GetCurrentState(Purchaser.purchaseStateRequests); } }

		/// <summary>
		/// Each step keeps an earlier reason, so removed ads outrank FTUE, and FTUE outranks a
		/// purchase in progress.
		/// </summary>
		private EInterstitialBlockedReason _pInterstitialBlockedReason
		{
			get
			{
				var result = _pHaveAdsBeenRemoved ? EInterstitialBlockedReason.ADS_REMOVED : EInterstitialBlockedReason.NULL;
				result = result == EInterstitialBlockedReason.NULL && _isFtueActive ? EInterstitialBlockedReason.FTUE_ACTIVE : result;
				result = result == EInterstitialBlockedReason.NULL && _pIsMakingPurchase ? EInterstitialBlockedReason.MAKING_PURCHASE : result;
				return result;
			}
		}


		/// <summary>
		/// Changes only the in-memory settings loaded from the resource; nothing here saves them.
		/// </summary>
		public void SetInterstitialParams(InterstitialSettings newParams)
		{
			_pSettings._interstitialSettings.Copy(newParams);
		}


		public void ActivateInterstitials()
		{
			_pHaveInterstitialsBeenActivated = true;
		}


		public bool CheckShowInterstitial(string placementID)
		{
			return CheckShowInterstitial(placementID, null);
		}


		/// <summary>
		/// A blocked interstitial answers OK_BLOCKED and false; the reason is kept. The per-day
		/// count starts again on a new day.
		/// </summary>
		public bool CheckShowInterstitial(string placementID, DAdResultCallback onContinue)
		{
			// The day check runs first, so a new day clears the per-day count before it is tested.
			CheckBeginDay();
			var settings = _pSettings._interstitialSettings;
			var reason = _pInterstitialBlockedReason;
			// The first reason that applies is kept. For example, with activation done, no ad
			// showing, a per-day count of 5 against a maximum of 5, and a delay pending, the
			// result is PER_DAY_COUNT.
			reason = reason == EInterstitialBlockedReason.NULL && !_pHaveInterstitialsBeenActivated && !settings._activatedFromStart ? EInterstitialBlockedReason.NOT_ACTIVATED : reason;
			reason = reason == EInterstitialBlockedReason.NULL && _isShowingFullScreenAd ? EInterstitialBlockedReason.FULL_SCREEN_AD : reason;
			reason = reason == EInterstitialBlockedReason.NULL && _interstitialPerDayCount._pValue >= settings._perDayMax ? EInterstitialBlockedReason.PER_DAY_COUNT : reason;
			reason = reason == EInterstitialBlockedReason.NULL && _interstitialPerSessionCount._pValue >= settings._perSessionMax ? EInterstitialBlockedReason.PER_SESSION_COUNT : reason;
			reason = reason == EInterstitialBlockedReason.NULL && DateTime.Now < _nextInterstitialTime._pValue ? EInterstitialBlockedReason.DELAY : reason;
			_lastInterstitialBlockedReason = reason;
			if (reason != EInterstitialBlockedReason.NULL)
			{
				onContinue?.Invoke(EAdResult.OK_BLOCKED);
				return false;
			}

			// The continue callback becomes the show result callback.
			return ShowPlacement(placementID, onContinue);
		}


		public void DelayNextInterstitial(float seconds)
		{
			DelayNextInterstitial(DateTime.Now.AddSeconds(seconds));
		}


		public void DelayNextInterstitial(DateTime time)
		{
			// Only moves the time later. For example, with the next time at 10:05, a request for
			// 10:03 changes nothing.
			if (_nextInterstitialTime._pValue < time)
				_nextInterstitialTime._pValue = time;
		}


		/// <summary>
		/// The age is always saved, but it is sent to MaxSdk now only if the SDK is initialised;
		/// otherwise LoadUserAge sends it at a later start.
		/// </summary>
		public static void SetAge(int age)
		{
			_pUserAge = age;
			SaveUserAge();
			if (MaxSdk.IsInitialized())
				SetUserAge();
		}


		public void RemoveAds()
		{
			_pHaveAdsBeenRemoved = true;
		}	


		public static void OnBeginFtue(object source)
		{
			_isFtueActiveRequests.RequestBooleanState(source, true);
		}


		public static void OnEndFtue(object source)
		{
			// The flag follows the combined request state, so FTUE stays active while another
			// source still requests it. If there is no instance nothing is delayed, and if there
			// are no settings the delay is 0.
			_isFtueActiveRequests.RequestBooleanState(source, false);
			SetFtueActive(_isFtueActiveRequests._pCurrentState);
			_pInstance?.DelayNextInterstitial(_pSettings?._interstitialSettings._delayAfterFTUE ?? 0f);
		}


		/// <summary>
		/// Start-up begins a session, restores a past remove-ads purchase and listens for new ones.
		/// </summary>
		private void Init_Extras()
		{
			LoadUserAge();
			Purchaser._OnPurchaseComplete += OnPurchaseComplete;
			Purchaser._OnPurchaseRestored += OnPurchaseRestored;
			// Settings must be loaded before the purchase check and the session start, because
			// both read _pSettings.
			CheckLoadSettings();
			CheckRemoveAdsPurchase();
			OnBeginSession();
		}


		private void OnBeginSession()
		{
			// The per-session count is stored in PlayerPrefs, so it is reset here at each start.
			_interstitialPerSessionCount._pValue = 0;
			DelayNextInterstitial(_pSettings._interstitialSettings._delayAfterSessionStart);
		}


		private void CheckBeginDay()
		{
			var today = DateTime.Today;
			// A stored day earlier than today's local midnight means a new day has begun.
			if (_dayStartTime._pValue < today)
				OnBeginDay(today);
		}


		private void OnBeginDay(DateTime today)
		{			
			_interstitialPerDayCount._pValue = 0;
			_dayStartTime._pValue = today;
		}


		private void OnInterstitialAdComplete()
		{
			// Without explicit activation, nothing is counted and no delay is set, even when
			// interstitials are activated from start.
			if (!_pHaveInterstitialsBeenActivated)
				return;

			// Each shown interstitial counts toward both limits and pushes the next one back by
			// the after-ad delay.
			++_interstitialPerSessionCount._pValue;
			++_interstitialPerDayCount._pValue;
			DelayNextInterstitial(_pSettings._interstitialSettings._delayAfterPreviousAd);

			// Check day reset
			CheckBeginDay();
		}


		private void OnRewardVideoAdComplete()
		{
			if (!_pHaveInterstitialsBeenActivated)
				return;

			var triggerTime = DateTime.Now.AddSeconds(_pSettings._interstitialSettings._delayAfterRewardVideo);

			DelayNextInterstitial(triggerTime);
		}


		private void OnPurchaseComplete(string productID)
		{
			// Any purchase delays the next interstitial; products on the remove-ads list also
			// remove ads.
			var index = Array.IndexOf(_pSettings._removeAdsPurchaseIDs, productID);
			if (index >= 0)
				RemoveAds();
			DelayNextInterstitial(_pSettings._interstitialSettings._delayAfterMakePurchase);
		}


		private void OnPurchaseRestored(string productID)
		{
			CheckRemoveAdsPurchase(productID);
		}


		private void CheckRemoveAdsPurchase()
		{
			foreach (var productID in _pSettings._removeAdsPurchaseIDs)
				CheckRemoveAdsPurchase(productID);
		}


		private void CheckRemoveAdsPurchase(string productID)
		{
			// Uses Purchaser's instance to ask whether the product was received, and removes ads
			// only for products on the remove-ads list.
			if (Purchaser._pInstance.IsProductReceived(productID))
			{
				var index = Array.IndexOf(_pSettings._removeAdsPurchaseIDs, productID);
				if (index >= 0)
					RemoveAds();
			}
		}


		private static void SetFtueActive(bool isActive)
		{
			_isFtueActive = isActive;
		}
    }
}
