/*
 * Listens to the ad SDK's static NornemexBellyEvents while the component is enabled and turns
 * rewarded video, interstitial and banner callbacks into analytics ad events through TrackAdEvent.
 * TrackAdEvent remembers the last non-null placement for each ad type. Handlers whose callback
 * gives no placement, and some rewarded handlers that ignore theirs, read that value back through
 * GetMoPubPlacement. Every event also carries two ad user segments, read from the analytics module
 * at the moment of the call. The private members at the end mostly forward to AdSystemBase.
 */
using RenteVio.NornemexBelly;
using System;
using System.Collections.Generic;
using UnityEngine;
using PrinoLix.Ads;
using PrinoLix.Kernel;
using PrinoLix.UserTrackingFacade;
using Mirevex.Core.Interfaces;

/// <summary>
/// Relays Nornemex Belly ad events to analytics, with each event tagged with the player's two ad user
/// segments.
/// </summary>
public class AdSystem_Nornemex : AdSystemBase, IAdSystem
{
	
    private const string LOG_TAG = "[AdSystem_Nornemex] ";

    [SerializeField] private int _requiredUserAge;
    [SerializeField] private BannerSize _bannerSize;
    /// <summary>
    /// Set in the Inspector. Awake asserts that it is not NONE.
    /// </summary>
    [SerializeField] private BannerPosition _bannerPos;
    [SerializeField] private Color _bannerBackgroundColor;

    private bool _isBannerReady = false;

    protected override void Awake()
	{
        // Runs before base.Awake, so a bad Inspector value is reported before base setup. Unity's
        // Debug.Assert only logs and does not throw, and it is compiled out of builds without
        // UNITY_ASSERTIONS.
        Debug.Assert(this._bannerPos != BannerPosition.NONE, $"{LOG_TAG} Banner position cannot be NONE!");
        base.Awake();
	}

	/// <summary>
	/// The SDK events are static, so this instance is reached only while it is subscribed. Each +=
	/// here must be matched by a -= in OnDisable. Otherwise a disabled or destroyed component keeps
	/// receiving callbacks, and re-enabling it would add a second copy of a handler, which would
	/// then fire twice.
	/// </summary>
	private void OnEnable()
	{
        NornemexBellyEvents.OnRewardedVideoAvailabilityChanged += OnRewardedVideoAvailabilityChangedEvent;
        NornemexBellyEvents.OnRewardedVideoAdStarted += OnRewardedVideoAdStartedEvent;
        NornemexBellyEvents.OnRewardedVideoAdEnded += OnRewardedVideoAdEndedEvent;
        NornemexBellyEvents.OnRewardedVideoAdClosed += OnRewardedVideoAdClosedEvent;
        NornemexBellyEvents.OnRewardedVideoAdClicked += OnRewardedVideoAdClickedEvent;
        NornemexBellyEvents.OnRewardedVideoAdRewarded += OnRewardedVideoAdRewardedEvent;
        NornemexBellyEvents.OnRewardedVideoAdShowFailed += OnRewardedVideoAdShowFailedEvent;
        NornemexBellyEvents.OnInterstitialAdReady += OnInterstitialAdReadyEvent;
        NornemexBellyEvents.OnInterstitialAdLoadFailed += OnInterstitialAdLoadFailedEvent;
        NornemexBellyEvents.OnInterstitialAdOpened += OnInterstitialAdOpenedEvent;
        NornemexBellyEvents.OnInterstitialAdClosed += OnInterstitialAdClosedEvent;
        NornemexBellyEvents.OnInterstitialAdShowSucceeded += OnInterstitialAdShowSucceededEvent;
        NornemexBellyEvents.OnInterstitialAdShowFailed += OnInterstitialAdShowFailedEvent;
        NornemexBellyEvents.OnInterstitialAdClicked += OnInterstitialAdClickedEvent;
        NornemexBellyEvents.OnBannerAdScreenPresented += OnBannerAdScreenPresentedEvent;
        NornemexBellyEvents.OnBannerAdScreenDismissed += OnBannerAdScreenDismissedEvent;
        NornemexBellyEvents.OnBannerAdLoadFailed += OnBannerAdLoadFailedEvent;
        NornemexBellyEvents.OnBannerAdLoaded += OnBannerAdLoadedEvent;
        NornemexBellyEvents.OnBannerAdLeftApplication += OnBannerAdLeftApplicationEvent;
        NornemexBellyEvents.OnBannerAdClicked += OnBannerAdClickedEvent;
    }

	/// <summary>
	/// Mirrors OnEnable one-for-one, removing the same twenty handlers, so no callback reaches this
	/// component while it is disabled.
	/// </summary>
	private void OnDisable()
	{
        NornemexBellyEvents.OnRewardedVideoAvailabilityChanged -= OnRewardedVideoAvailabilityChangedEvent;
        NornemexBellyEvents.OnRewardedVideoAdStarted -= OnRewardedVideoAdStartedEvent;
        NornemexBellyEvents.OnRewardedVideoAdEnded -= OnRewardedVideoAdEndedEvent;
        NornemexBellyEvents.OnRewardedVideoAdClosed -= OnRewardedVideoAdClosedEvent;
        NornemexBellyEvents.OnRewardedVideoAdClicked -= OnRewardedVideoAdClickedEvent;
        NornemexBellyEvents.OnRewardedVideoAdRewarded -= OnRewardedVideoAdRewardedEvent;
        NornemexBellyEvents.OnRewardedVideoAdShowFailed -= OnRewardedVideoAdShowFailedEvent;
        NornemexBellyEvents.OnInterstitialAdReady -= OnInterstitialAdReadyEvent;
        NornemexBellyEvents.OnInterstitialAdLoadFailed -= OnInterstitialAdLoadFailedEvent;
        NornemexBellyEvents.OnInterstitialAdOpened -= OnInterstitialAdOpenedEvent;
        NornemexBellyEvents.OnInterstitialAdClosed -= OnInterstitialAdClosedEvent;
        NornemexBellyEvents.OnInterstitialAdShowSucceeded -= OnInterstitialAdShowSucceededEvent;
        NornemexBellyEvents.OnInterstitialAdShowFailed -= OnInterstitialAdShowFailedEvent;
        NornemexBellyEvents.OnInterstitialAdClicked -= OnInterstitialAdClickedEvent;
        NornemexBellyEvents.OnBannerAdScreenPresented -= OnBannerAdScreenPresentedEvent;
        NornemexBellyEvents.OnBannerAdScreenDismissed -= OnBannerAdScreenDismissedEvent;
        NornemexBellyEvents.OnBannerAdLoadFailed -= OnBannerAdLoadFailedEvent;
        NornemexBellyEvents.OnBannerAdLoaded -= OnBannerAdLoadedEvent;
        NornemexBellyEvents.OnBannerAdLeftApplication -= OnBannerAdLeftApplicationEvent;
        NornemexBellyEvents.OnBannerAdClicked -= OnBannerAdClickedEvent;
    }

	#region Nornemex Belly Callbacks

	/// <summary>
	/// Records a Show for a reward ad with the caller's placement. A non-null placement also
	/// becomes the cached reward placement that later placement-less events report.
	/// </summary>
	private void ShowRewardVideoAd(string placement)
    {
		this.TrackAdEvent(RenteVio.NornemexBelly.AdAction.Show, RenteVio.NornemexBelly.AdType.REWARD, placement);
	}

    private void ShowInterstitialAd(string placement)
	{
        this.TrackAdEvent(RenteVio.NornemexBelly.AdAction.Show, RenteVio.NornemexBelly.AdType.INTERSTITIAL, placement);
    }

    #region Rewarded Videos

    private void OnRewardedVideoAvailabilityChangedEvent(bool available, string placement)
    {
        // Only a change to available is tracked, as Loaded. A change to unavailable sends nothing
        // and leaves the cached placement as it was.
        if (available)
            this.TrackAdEvent(RenteVio.NornemexBelly.AdAction.Loaded, RenteVio.NornemexBelly.AdType.REWARD, placement);
	}

	private void OnRewardedVideoAdStartedEvent(string placement)
	{
        // Reports the cached reward placement, not the placement argument. Example: after
        // OnRewardedVideoAvailabilityChangedEvent(true, "shop"), this sends "shop" whatever the
        // SDK passes here. If no reward placement has been cached yet, it sends null.
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Show, RenteVio.NornemexBelly.AdType.REWARD, GetMoPubPlacement(RenteVio.NornemexBelly.AdType.REWARD));
	}

	private void OnRewardedVideoAdEndedEvent()
	{
    }

	private void OnRewardedVideoAdClosedEvent(string placement)
	{
    }

	private void OnRewardedVideoAdClickedEvent(string placement)
	{
        // Like the started handler, this uses the cached reward placement rather than its own
        // argument.
        this.TrackAdEvent(RenteVio.NornemexBelly.AdAction.Clicked, RenteVio.NornemexBelly.AdType.REWARD, GetMoPubPlacement(RenteVio.NornemexBelly.AdType.REWARD));
	}

	private void OnRewardedVideoAdRewardedEvent(VideoAdReward videoAdReward)
	{
        // The reward details in videoAdReward are not forwarded. Only the RewardReceived action
        // and the cached reward placement are sent.
        this.TrackAdEvent(RenteVio.NornemexBelly.AdAction.RewardReceived, RenteVio.NornemexBelly.AdType.REWARD, GetMoPubPlacement(RenteVio.NornemexBelly.AdType.REWARD));
    }

	private void OnRewardedVideoAdShowFailedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.FailedShow, RenteVio.NornemexBelly.AdType.REWARD, placement);
	}

	#endregion Rewarded Videos

	#region Interstitial Ads

	private void OnInterstitialAdReadyEvent()
    {
        // The SDK's ready callback names no placement, so the last interstitial placement seen is
        // reported. Example: after OnInterstitialAdShowSucceededEvent("level_end"), a later ready
        // event reports "level_end".
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Loaded, RenteVio.NornemexBelly.AdType.INTERSTITIAL, GetMoPubPlacement(RenteVio.NornemexBelly.AdType.INTERSTITIAL));
    }

	private void OnInterstitialAdLoadFailedEvent()
	{
        // A load failure is sent with the FailedShow action, the same action the show-failure
        // handlers use.
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.FailedShow, RenteVio.NornemexBelly.AdType.INTERSTITIAL, GetMoPubPlacement(RenteVio.NornemexBelly.AdType.INTERSTITIAL));
	}

	private void OnInterstitialAdOpenedEvent()
	{
        
	}

	private void OnInterstitialAdClosedEvent()
	{
	}

    private void OnInterstitialAdShowSucceededEvent(string placement)
    {
        // Passes the SDK's placement straight through. TrackAdEvent also caches it when it is
        // non-null, for the ready and load-failed handlers.
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Show, RenteVio.NornemexBelly.AdType.INTERSTITIAL, placement);
    }

	private void OnInterstitialAdShowFailedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.FailedShow, RenteVio.NornemexBelly.AdType.INTERSTITIAL, placement);
	}

	private void OnInterstitialAdClickedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Clicked, RenteVio.NornemexBelly.AdType.INTERSTITIAL, placement);
    }

	#endregion Interstitial Ads

	#region Banner Ads

	private void OnBannerAdScreenPresentedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Show, RenteVio.NornemexBelly.AdType.BANNER, placement);
	}

	private void OnBannerAdScreenDismissedEvent()
	{
        
	}

	/// <summary>
	/// Banner load failures are also sent as FailedShow.
	/// </summary>
	private void OnBannerAdLoadFailedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.FailedShow, RenteVio.NornemexBelly.AdType.BANNER, placement);
	}

	private void OnBannerAdLoadedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Loaded, RenteVio.NornemexBelly.AdType.BANNER, placement);
	}

	private void OnBannerAdLeftApplicationEvent()
	{
        
	}

	private void OnBannerAdClickedEvent(string placement)
	{
        TrackAdEvent(RenteVio.NornemexBelly.AdAction.Clicked, RenteVio.NornemexBelly.AdType.BANNER, placement);
    }

	#endregion Banner Ads

	#endregion Nornemex Belly Callbacks

	private void TrackAdEvent(RenteVio.NornemexBelly.AdAction action, RenteVio.NornemexBelly.AdType adType, string placement)
	{
        // A null placement is still sent on to analytics but is not stored, so it never erases the
        // last placement known for that type.
        if (placement != null)
            _lastPlacements[adType] = placement;
        // Both segments are fetched again for every event, so a segment change takes effect on the
        // next event sent.
        string segmentA = Singleton<AnalyticsManager>.Instance.GetAnalyticsModule().GetAdsUserSegmentA();
        string segmentB = Singleton<AnalyticsManager>.Instance.GetAnalyticsModule().GetAdsUserSegmentB();

        // Type and action go out as enum names, e.g. AdAction.Show becomes "Show". For a
        // Unity object, this.ToString() gives "<GameObject name> (AdSystem_Nornemex)", so renaming the
        // GameObject changes the reported system name.
        Singleton<AnalyticsFacade>.Instance.TrackAd(this.ToString(), adType.ToString(), action.ToString(), placement, segmentA, segmentB);
    }

	/// <summary>
	/// The placement the SDK last named for each ad type, for the events that name none.
	/// </summary>
	private readonly Dictionary<RenteVio.NornemexBelly.AdType, string> _lastPlacements = new Dictionary<RenteVio.NornemexBelly.AdType, string>();

	private string GetMoPubPlacement(RenteVio.NornemexBelly.AdType adType)
	{
		// When the type has no entry, TryGetValue sets placement to null, and that null is what
		// callers receive.
		_lastPlacements.TryGetValue(adType, out string placement);
		return placement;
	}

    /// <summary>
    /// This member and the other private new members at the end hide the inherited ones only inside
    /// this class. Being private, none of them can implicitly implement IAdSystem or be reached
    /// from outside.
    /// </summary>
    private new string AdSystemName => base.AdSystemName;
    private new bool IsInitialised => base.IsInitialised;
    /// <summary>
    /// Both accessors discard the handler, so subscribing through this event stores nothing and
    /// nothing is ever raised from it.
    /// </summary>
    private new event AdFacade.DOnAdRevenue OnAdRevenue
	{
		add
		{
		}
		remove
		{
		}
	}
    
    private new bool Initialise(Action onComplete)
    {
        // Returns true without calling base.Initialise or onComplete.
        return true;
    }
    /// <summary>
    /// Forwards the age unchanged to the base class. _requiredUserAge is not consulted here.
    /// </summary>
    private new void SetUserAge(int age) => base.SetUserAge(age);

    private new void SetUserConsent(EUserConsentState consentState) => base.SetUserConsent(consentState);

    private new bool IsAdTypeSupported(EAdType adType) => base.IsAdTypeSupported(adType);

    private new EAdState GetAdState(AdPlacementDefinition placementDef) => base.GetAdState(placementDef);
    
    private new bool LoadAd(AdPlacementDefinition placementDef) => base.LoadAd(placementDef);
    
    /// <summary>
    /// Forwards the placement definition and callback unchanged to the base implementation.
    /// </summary>
    private new bool ShowAd(AdPlacementDefinition placementDef, DAdResultCallback onResult) => base.ShowAd(placementDef, onResult);
    private new bool HideAd(AdPlacementDefinition placementDef) => base.HideAd(placementDef);

    private new void DestroyAd(AdPlacementDefinition placementDef) => base.DestroyAd(placementDef);
}
