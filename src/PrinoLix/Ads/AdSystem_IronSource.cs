namespace PrinoLix.Ads
{
#if MIREVEX_ADS_UNITY_LEVELPLAY
    using UnityEngine;
    using System;
    using PrinoLix;
    using com.unity3d.mediation;
    using PrinoLix.Analytics;
    
    public class AdSystem_IronSource : AdSystemBase, IAdSystem
    {
        private const string LOG_TAG = "[AdSystem_IronSource] ";
    
        /*
         * ironSource Banner sizes.
         */
        public enum EBannerSize
        {
            /* 320 x 50 */
            BANNER,
            /* 728 x 90 */
            LARGE,
            /* 300 x 250 */
            RECTANGLE,
            /* The SmartBanners */
            SMART
        }
        
        #region Config
        [SerializeField] private string _appKeyAndroid;
        
        [SerializeField] private string _appKey_iOS;

        /* Enable the usage of other app keys (used by the parent application) if the child age is configured. */
        [SerializeField] private bool _isEnableChildAppKeys = false;
        
        [SerializeField] private string _appKeyAndroid_Child;

        [SerializeField] private string _appKey_iOS_Child;
        
        /* The maximum age of children */
        [SerializeField] private int _maxChildAge = 0;
        
        /**
         * The enabled ad types of the ad system
         */
        [SerializeField] private EAdType[] _adTypes;
        
        [SerializeField] private EBannerSize _bannerSize = EBannerSize.SMART;
        
        /* The position of banner */
        [SerializeField] private int _bannerPos = (int) IronSourceBannerPosition.BOTTOM;
        #endregion

        #region Data
        /* The age of user */
        private int _userAge = -1;

        /* The cached state of reward video ad */
        private EAdState? _rvAdStateCached = null;
        #endregion
        
#region Unity
        protected override void Awake()
        {
            base.Awake();
        }
        
        private void OnEnable()
        {
        }
        
        private void OnDisable()
        {
        }
        
        protected override void OnApplicationPause(bool pause) {}
#endregion

        private string _pAppKey
        {
            get
            {
                string r = null;
                
#if UNITY_IOS
                if(_isEnableChildAppKeys)
                    return (_userAge <= _maxChildAge) ? _appKey_iOS_Child : _appKey_iOS;
                else
                    return _appKey_iOS;
#elif UNITY_ANDROID
                if(_isEnableChildAppKeys)
                    return (_userAge <= _maxChildAge) ? _appKeyAndroid_Child : _appKeyAndroid;
                else
                    return _appKeyAndroid;
#endif
                return r;
            }
        }

        private bool Init(Action onComplete)
        {
            string appKey = _pAppKey;

            SetUserConsent(UserTrackingFacade.I.userConsentState);
            
            /* Test mode: validate the integration of the ad networks. */
            if (_enableTestMode)
            {
                IronSource.Agent.validateIntegration();
            }

            /* Init the SDK. */
            IronSource.Agent.init(appKey, null);

            /* Set events */
            AddEvents();
            
            /* Load banner ad */
            if (((IAdSystem)this).IsAdTypeEnabled(EAdType.BANNER))
            {
                IronSourceBannerSize bannerSize =
                    _bannerSize == EBannerSize.LARGE ? IronSourceBannerSize.LARGE :
                    _bannerSize == EBannerSize.RECTANGLE ? IronSourceBannerSize.RECTANGLE :
                    _bannerSize == EBannerSize.SMART ? IronSourceBannerSize.SMART :
                    IronSourceBannerSize.BANNER;
                IronSource.Agent.loadBanner(bannerSize, (IronSourceBannerPosition)_bannerPos);
            }
            
            /* Load reward video ad */
            if (((IAdSystem)this).IsAdTypeEnabled(EAdType.REWARD_VIDEO))
            {
                IronSource.Agent.loadRewardedVideo();
            }
            
            /* Load interstitial ad */
            if (((IAdSystem)this).IsAdTypeEnabled(EAdType.INTER))
            {
                IronSource.Agent.loadInterstitial();
            }

            return true;
        }

        private void SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {
            switch (consentState)
            {
                case UserTrackingFacade.EUserConsentState.UNINIT:
                    IronSource.Agent.setMetaData("is_deviceid_optout", "false");
                    break;
                
                case UserTrackingFacade.EUserConsentState.ACCEPTED:
                    IronSource.Agent.setConsent(true);
                    IronSource.Agent.setMetaData("do_not_sell", "false");
                    IronSource.Agent.setMetaData("is_deviceid_optout", "false");
                    break;
                
                case UserTrackingFacade.EUserConsentState.DENIED:
                    IronSource.Agent.setConsent(false);
                    IronSource.Agent.setMetaData("do_not_sell", "true");
                    IronSource.Agent.setMetaData("is_deviceid_optout", "true");
                    break;
            }
        }

        #region Interstitial
        private void OnInterstitialAdReady() { }
        private void OnInterstitialAdShown() { }
        private void OnInterstitialAdClicked() { _bannerAdState = EAdState.PLAYED; }
        private void OnInterstitialAdClosed() { }
        private void OnInterstitialAdShowSucceededEvent() { _bannerAdState = EAdState.SUCCEEDED; }

        #endregion

        #region Banner
        private void OnBannerAdReady() { }
                    
        private void OnBannerAdClicked() { _bannerAdState = EAdState.PLAYED; }
        #endregion
        
#region Reward video ad
        /* Invoked when the availability of reward video ads changes. */
        private void OnRewardVideoAvailabilityChanged(bool isAvailable)
        {
            _rvAdStateCached = null;
        }
        
        /* Invoked when the Rewarded Video ad view has opened. Your Activity will lose focus. Please avoid performing heavy
         tasks till the video ad will be closed. */
        protected void OnRewardVideoAdShown() { _rvAdStateCached = null; }
        
        /* Invoked when the Rewarded Video ad view is about to be closed. */
        protected void OnRewardVideoAdClosed() { _rvAdStateCached = null; }
        
        /* Invoked when the video ad starts playing. */
        private void OnRewardVideoAdStarted() { _rvAdStateCached = null; }
        
        /* Invoked when the video ad finishes playing. */
        private void OnRewardVideoAdEnded() { _rvAdStateCached = null; }

        private void RefreshRvAdState()
        {
            bool isAvailable = IronSource.Agent.isRewardedVideoAvailable();

            _rvAdStateCached = isAvailable
                ? EAdState.AVAILABLE
                : EAdState.NOT_AVAILABLE;
        }
#endregion
        
#region IAdSystem

        string IAdSystem.systemName => AdSystemNaming.IRON_SOURCE;
        bool IAdSystem.isShowingAd => false;

        event AdFacade.DOnAdRevenue IAdSystem._onAdRevenue
        {
            add { _onAdRevenue += value; }
            remove { _onAdRevenue -= value; }
        }
        
        private event AdFacade.DOnAdRevenue _onAdRevenue;
        
        bool IAdSystem.Init(Action onComplete)
        {
            return Init(onComplete);
        }

        void IAdSystem.SetAgeOfUser(int age)
        {
            _userAge = age;
        }

        void IAdSystem.SetUserConsent(UserTrackingFacade.EUserConsentState consentState)
        {
            SetUserConsent(consentState);
        }
        
        bool IAdSystem.IsAdTypeEnabled(EAdType adType)
        {
            return Array.IndexOf(_adTypes, adType) >= 0;
        }

        /**
         * Checks the state of ad.
         */
        EAdState IAdSystem.CheckAdState(AdPlacementDefinition placementDef)
        {
            EAdState r = default(EAdState);
            switch (placementDef.adType)
            {
                case EAdType.REWARD_VIDEO: 
                    if (_rvAdStateCached != null)
                    {
                        r = _rvAdStateCached.Value;
                    }
                    else
                    {
                        RefreshRvAdState();
                        r = _rvAdStateCached.Value;
                    }
                    break;
            }
            
            return r;
        }

        bool IAdSystem.ForceHasAds(AdPlacementDefinition placementDef)
        {
            bool r = default(bool);
            switch (placementDef.adType)
            {
                case EAdType.REWARD_VIDEO: 
                    r = IronSource.Agent.isRewardedVideoAvailable();
                    break;
                case EAdType.INTER: 
                    r = IronSource.Agent.isInterstitialReady();
                    break;
                case EAdType.BANNER: 
                    r = true;
                    break;
            }

            return r;
        }

        bool IAdSystem.ShowAdFromServer(AdPlacementDefinition placementDef, DAdResultCallback onResult)
        {
            bool r = default(bool);
            switch (placementDef.adType)
            {
                case EAdType.REWARD_VIDEO: 
                    if (IronSource.Agent.isRewardedVideoAvailable())
                    {
                        IronSource.Agent.showRewardedVideo();
                        r = true;
                    };
                    break;
                case EAdType.INTER: 
                    if (IronSource.Agent.isInterstitialReady())
                    {
                        IronSource.Agent.showInterstitial();
                        r = true;
                    };
                    break;
                case EAdType.BANNER: 
                    _bannerAdState = EAdState.SUCCEEDED;
                    r = true;
                    break;
            }
            
            return r;
        }

        bool IAdSystem.IsAdDisplayed(AdPlacementDefinition placementDef)
        {
            return default(bool);
        }

        void IAdSystem.HideAd(AdPlacementDefinition placementDef)
        {
            switch (placementDef.adType)
            {
                case EAdType.BANNER: 
                    IronSource.Agent.hideBanner();
                    break;
            }
        }
#endregion
    }
#endif // MIREVEX_ADS_UNITY_LEVELPLAY
}
