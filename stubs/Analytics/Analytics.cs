// Stand-in for the analytics service that the ad systems report to: the player's ad user segments
// (none assigned here) and the ad events, which it logs.
using UnityEngine;

namespace Mirevex.Core.Interfaces
{
    public interface IAnalyticsModule
    {
        string GetAdsUserSegmentA();
        string GetAdsUserSegmentB();
    }
}

namespace PrinoLix.Kernel
{
    using Mirevex.Core.Interfaces;

    /// <summary>The one instance of a service, made on first use.</summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance { get { return _instance ?? (_instance = new T()); } }
    }

    public class AnalyticsManager
    {
        private class Module : IAnalyticsModule
        {
            public string GetAdsUserSegmentA() { return ""; }
            public string GetAdsUserSegmentB() { return ""; }
        }

        private readonly IAnalyticsModule _module = new Module();

        public IAnalyticsModule GetAnalyticsModule() { return _module; }
    }

    public class AnalyticsFacade
    {
        public void TrackAd(string adSystem, string adType, string action, string placement, string segmentA, string segmentB)
        {
            Debug.Log("[Analytics] TrackAd " + string.Join(" ", adSystem, adType, action, placement, segmentA, segmentB));
        }
    }
}
