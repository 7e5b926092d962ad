// Stand-in for the Nornemex Belly ad SDK: the events it raises about its ads and its banner types.
// No ad fills here, so the SDK itself raises no event.
using System;

namespace RenteVio.NornemexBelly
{
    public enum BannerSize { }

    public enum BannerPosition { NONE, TOP, BOTTOM }

    public class VideoAdReward
    {
    }

    public static class NornemexBellyEvents
    {
        public static event Action<bool, string> OnRewardedVideoAvailabilityChanged;
        public static event Action<string> OnRewardedVideoAdStarted;
        public static event Action OnRewardedVideoAdEnded;
        public static event Action<string> OnRewardedVideoAdClosed;
        public static event Action<string> OnRewardedVideoAdClicked;
        public static event Action<VideoAdReward> OnRewardedVideoAdRewarded;
        public static event Action<string> OnRewardedVideoAdShowFailed;
        public static event Action OnInterstitialAdReady;
        public static event Action OnInterstitialAdLoadFailed;
        public static event Action OnInterstitialAdOpened;
        public static event Action OnInterstitialAdClosed;
        public static event Action<string> OnInterstitialAdShowSucceeded;
        public static event Action<string> OnInterstitialAdShowFailed;
        public static event Action<string> OnInterstitialAdClicked;
        public static event Action<string> OnBannerAdScreenPresented;
        public static event Action OnBannerAdScreenDismissed;
        public static event Action<string> OnBannerAdLoadFailed;
        public static event Action<string> OnBannerAdLoaded;
        public static event Action OnBannerAdLeftApplication;
        public static event Action<string> OnBannerAdClicked;
    }
}
