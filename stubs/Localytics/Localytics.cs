// Stand-in for the Localytics analytics SDK: closing the app's analytics session, which it logs.
using UnityEngine;

public static class Localytics
{
    public static void CloseApp() { Debug.Log("[Localytics] CloseApp"); }
}
