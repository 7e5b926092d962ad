/*
 * Runs as an initialisation step that on iOS, when no earlier tracking answer is recorded, keeps
 * reporting INITIALISING until the configured wait has passed, then FINISHED. startInitialising
 * must run first, because it decides whether the wait applies and stamps the start time that
 * updateInitialisation measures against. The wait comes from the runtime settings asset, or from a
 * default object whose wait is 0.
 */
using System;
using UnityEngine;

namespace PrinoLix.Ads
{
    // Holds the state of the iOS App Tracking Transparency permission request.
    public class iOSAppTrackingFacade : InitialisationObject
    {
        private const string LOG_TAG = "[iOSAppTrackingFacade] ";

        [System.Serializable]
        public class Settings
        {
            public float _maxTimeToWaitForSystemPopupSecs;
        }

        private static iOSAppTrackingFacade.Settings _defaultSettings = new Settings();

        private static bool _isRequestingTrackingPermission = false;
        private static bool _oldTrackingPermissionDetermined = false;
        private static bool _oldTrackingPermissionGranted = false;
        private static float _trackingPermissionRequestTime = 0.0f;
        private static bool _isShowingTrackingPermissionRequestPopup = false;
        
        private static Action _onTrackingPermissionRequestResult;

        /// <summary>
        /// With no asset loaded this returns a default Settings whose wait is 0 seconds, so
        /// updateInitialisation finishes on its first call.
        /// </summary>
        private static Settings _pSettings
        {
            get
            {
                Settings settings = iOSAppTrackingFacadeRuntimeSettings._pSettings;
                if (settings == null)
                    return _defaultSettings;

                return settings;
            }
        }

        /// <summary>
        /// Only iOS asks for tracking permission. With no answer the step gives up after the
        /// settings' maximum wait.
        /// </summary>
        public override void startInitialising()
        {
            _isRequestingTrackingPermission = Application.platform == RuntimePlatform.IPhonePlayer && !_oldTrackingPermissionDetermined;
            // Real time is used, so a timeScale of 0 does not stall the wait.
            _trackingPermissionRequestTime = Time.realtimeSinceStartup;
        }

        public override InitialisationState updateInitialisation()
        {
            // Example with a 3 second wait started at 10.0: at 12.5 the elapsed 2.5 is below 3, so
            // it keeps initialising; at 13.0 it finishes, and clearing the flag makes every later
            // call finish at once.
            if (_isRequestingTrackingPermission && Time.realtimeSinceStartup - _trackingPermissionRequestTime < _pSettings._maxTimeToWaitForSystemPopupSecs)
                return InitialisationState.INITIALISING;
            _isRequestingTrackingPermission = false;
            return InitialisationState.FINISHED;
        }
    }
}
