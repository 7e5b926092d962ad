// Stand-in for the AppLovin MAX SDK that AdFacade starts: it initialises at once and keeps the
// user's consent; it serves no ads.
using System;

public static class MaxSdk
{
    public class SdkConfiguration
    {
    }

    private static bool _isInitialized;
    private static bool _hasUserConsent;

    public static void SetTestDeviceAdvertisingIdentifiers(string[] advertisingIdentifiers)
    {
    }

    public static void InitializeSdk()
    {
        _isInitialized = true;
        MaxSdkCallbacks.RaiseSdkInitialized(new SdkConfiguration());
    }

    public static bool IsInitialized() { return _isInitialized; }

    public static void SetHasUserConsent(bool hasUserConsent) { _hasUserConsent = hasUserConsent; }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdk.SdkConfiguration> OnSdkInitializedEvent;

    internal static void RaiseSdkInitialized(MaxSdk.SdkConfiguration configuration) { OnSdkInitializedEvent?.Invoke(configuration); }
}
