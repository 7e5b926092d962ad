using System;
using System.Collections.Generic;
using PrinoLix.Ads;
using UnityEngine;

public class ProjectAdFacade : InitialisationObject
{
	private const string LOG_TAG = "[ProjectAdFacade] ";

	/// <summary>
	/// Seconds between checks for showing a full-screen ad, set per instance in the Inspector.
	/// </summary>
	[SerializeField]
	private float _checkShowInterstitialIntervalSecs;

	/// <summary>
	/// Set in the Inspector; decides whether a banner is wanted from launch.
	/// </summary>
	[SerializeField]
	private bool _showBannerOnLaunch;

	/// <summary>
	/// The fields below are static, so every instance shares them and they persist across scene
	/// loads.
	/// </summary>
	private static bool _blockInterstitials;

	private static BooleanStateRequests _blockInterstitialsRequests;

	private static bool _isShowingInterstitial;

	private static float _checkShowInterstitialTimer;

	private static bool _isFtueActive = true;

	private static readonly BooleanStateRequests.Context _ftueController = new BooleanStateRequests.Context();

	private static bool _wantBannerAd = false;

	private static bool _isShowingBannerAd = false;

	private static IReadOnlyList<string> _placementIDs;

	/// <summary>
	/// The app's one instance, kept across level loads, as AdFacade is.
	/// </summary>
	private static ProjectAdFacade _instance;

	public static bool _pIsFtueActive { get { return _isFtueActive; } }

	public static IReadOnlyList<string> _pPlacementIds
	{
		get
		{
			return _placementIDs ?? (_placementIDs = GetPlacementIDs());
		}
	}

	/// <summary>
	/// True once AdFacade has finished its start-up step.
	/// </summary>
	private bool _pIsInitialized
	{
		get
		{
			return AdFacade._pInstance != null && ((InitialisationProxy.ITarget)AdFacade._pInstance)._pInitialisationState == InitialisationState.FINISHED;
		}
	}

	protected override void Awake()
	{
		if (_instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		// No banner is up for a new instance yet.
		_isShowingBannerAd = false;
		base.Awake();
		_blockInterstitialsRequests = new BooleanStateRequests(blocked => _blockInterstitials = blocked);
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (!_pIsInitialized)
			return;
		UpdateInterstitials(Time.deltaTime);
		CheckShowHideBannerAd();
	}

	public static void SetFtueActive(bool active)
	{
		_isFtueActive = active;
		if (active)
			AdFacade.OnBeginFtue(_ftueController);
		else
			AdFacade.OnEndFtue(_ftueController);
		CheckActivateInterstitials();
	}

	/// <summary>
	/// Interstitials start once the first-time experience is over.
	/// </summary>
	public static void CheckActivateInterstitials()
	{
		if (!_isFtueActive && AdFacade._pInstance != null)
			AdFacade._pInstance.ActivateInterstitials();
	}

	public static void BlockInterstitials(object blocker)
	{
		_blockInterstitialsRequests.RequestBooleanState(blocker, true);
	}

	public static void UnblockInterstitials(object blocker)
	{
		_blockInterstitialsRequests.RequestBooleanState(blocker, false);
	}

	/// <summary>
	/// Every interval of play, unless blocked, in the first-time experience or already showing one,
	/// an interstitial is offered to AdFacade, which decides whether it may show.
	/// </summary>
	private void UpdateInterstitials(float dt)
	{
		if (_blockInterstitials || _isFtueActive || _isShowingInterstitial)
			return;
		_checkShowInterstitialTimer += dt;
		if (_checkShowInterstitialTimer < _checkShowInterstitialIntervalSecs)
			return;
		_checkShowInterstitialTimer = 0f;
		CheckShowInterstitialAd(FindPlacementID(EAdType.INTERSTITIAL), null);
	}

	public static bool IsRewardVideoAdAvailable(string placement)
	{
		return IsPlacementAvailable(placement);
	}

	public static bool IsInterstitialAdAvailable(string placement)
	{
		return IsPlacementAvailable(placement);
	}

	public static bool IsBannerAdAvailable(string placement)
	{
		return IsPlacementAvailable(placement);
	}

	/// <summary>
	/// A placement that is not ready yet is asked to prepare, so that it may be ready later.
	/// </summary>
	private static bool IsPlacementAvailable(string placement)
	{
		if (AdFacade._pInstance == null)
			return false;
		if (AdFacade._pInstance.IsPlacementReady(placement))
			return true;
		AdFacade._pInstance.PreparePlacement(placement);
		return false;
	}

	/// <summary>
	/// The callback gets the final result only: rewarded when the video was watched to the end.
	/// </summary>
	public static void ShowRewardVideoAd(string placement, DOnShowRewardVideoAdResult onResult)
	{
		if (AdFacade._pInstance == null)
		{
			onResult?.Invoke(false);
			return;
		}
		AdFacade._pInstance.ShowPlacement(placement, result =>
		{
			if (result != EAdResult.NULL)
				onResult?.Invoke(result.ShouldReward(false));
		});
	}

	private static void CheckShowInterstitialAd(string placement, Action onResult)
	{
		_isShowingInterstitial = true;
		AdFacade._pInstance.CheckShowInterstitial(placement, result =>
		{
			if (result == EAdResult.NULL)
				return;
			_isShowingInterstitial = false;
			onResult?.Invoke();
		});
	}

	public static void ShowBanner()
	{
		_wantBannerAd = true;
		CheckShowHideBannerAd();
	}

	public static void HideBanner()
	{
		_wantBannerAd = false;
		CheckShowHideBannerAd();
	}

	/// <summary>
	/// Ends or begins the first-time experience on AdFacade as this side knows it, and prepares the
	/// placements that ask for it.
	/// </summary>
	private static void Init(bool andShowBanner)
	{
		_placementIDs = GetPlacementIDs();
		SetFtueActive(_isFtueActive);
		if (andShowBanner)
			ShowBanner();
		foreach (AdPlacementDefinition placementDef in AdFacade._pSettings._adPlacements)
		{
			if (placementDef._pPrepareOnInit)
				AdFacade._pInstance.PreparePlacement(placementDef._pPlacementID);
		}
	}

	/// <summary>
	/// Removed ads hide and stop the banner too.
	/// </summary>
	private static void CheckShowHideBannerAd()
	{
		if (AdFacade._pInstance == null)
			return;
		bool wantBannerAd = _wantBannerAd && !AdFacade._pInstance._pHaveAdsBeenRemoved;
		if (wantBannerAd == _isShowingBannerAd)
			return;
		string placement = FindPlacementID(EAdType.BANNER);
		if (wantBannerAd)
			_isShowingBannerAd = AdFacade._pInstance.ShowPlacement(placement);
		else
		{
			AdFacade._pInstance.HideBanner(placement);
			_isShowingBannerAd = false;
		}
	}

	private static IReadOnlyList<string> GetPlacementIDs()
	{
		return Array.ConvertAll(AdFacade._pSettings._adPlacements, p => p._pPlacementID);
	}

	/// <summary>
	/// The first placement of the given type in AdFacade's settings.
	/// </summary>
	private static string FindPlacementID(EAdType adType)
	{
		return Array.Find(AdFacade._pSettings._adPlacements, p => p._pAdType == adType)?._pPlacementID;
	}

	/// <summary>
	/// Runs after AdFacade's own step, which loads the settings.
	/// </summary>
	public override void startInitialising()
	{
		Init(_showBannerOnLaunch);
	}

	public ProjectAdFacade()
	{
	}

	/// <summary>
	/// The bool passed to the callback says whether the player earned the reward.
	/// </summary>
	public delegate void DOnShowRewardVideoAdResult(bool rewarded);
}
