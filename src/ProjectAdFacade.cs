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

	private static bool _isFtueActive;

	private static readonly BooleanStateRequests.Context _ftueController;

	private static bool _wantBannerAd = false;

	private static bool _isShowingBannerAd = false;

	private static IReadOnlyList<string> _placementIDs;

	public static IReadOnlyList<string> _pPlacementIds
	{
		get
		{
			return default(IReadOnlyList<string>);
		}
	}

	private bool _pIsInitialized
	{
		get
		{
			return default(bool);
		}
	}

	protected override void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public static void SetFtueActive(bool active)
	{
	}

	public static void CheckActivateInterstitials()
	{
	}

	public static void BlockInterstitials(object blocker)
	{
	}

	public static void UnblockInterstitials(object blocker)
	{
	}

	private void UpdateInterstitials(float dt)
	{
	}

	public static bool IsRewardVideoAdAvailable(string placement)
	{
		return default(bool);
	}

	public static bool IsInterstitialAdAvailable(string placement)
	{
		return default(bool);
	}

	public static bool IsBannerAdAvailable(string placement)
	{
		return default(bool);
	}

	public static void ShowRewardVideoAd(string placement, DOnShowRewardVideoAdResult onResult)
	{
	}

	private static void CheckShowInterstitialAd(string placement, Action onResult)
	{
	}

	public static void ShowBanner()
	{
	}

	public static void HideBanner()
	{
	}

	private static void Init(bool andShowBanner)
	{
	}

	private static void CheckShowHideBannerAd()
	{
	}

	private static IReadOnlyList<string> GetPlacementIDs()
	{
		return null;
	}

	public override void startInitialising()
	{
	}

	public ProjectAdFacade()
	{
	}

	/// <summary>
	/// The bool passed to the callback says whether the player earned the reward.
	/// </summary>
	public delegate void DOnShowRewardVideoAdResult(bool rewarded);
}
