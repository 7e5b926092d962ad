/*
 * Callback interfaces for an updated conversion value, a deferred deep link string and resolved
 * link parameters; none is implemented here.
 */
using UnityEngine;

public interface SingularConversionValueUpdatedHandler
{
    void OnConversionValueUpdated (int value);
}

public interface SingularDeferredDeepLinkHandler
{
    void OnDeferredDeepLink (string deepLink);
}

public interface SingularLinkHandler
{
    void OnSingularLinkResolved (SingularLinkParams linkParams);
}
