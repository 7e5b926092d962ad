/*
 * Lazily loads the settings asset from a Resources folder and exposes the Settings object it
 * wraps, or null when no such asset exists.
 */
using UnityEngine;

namespace PrinoLix.Ads
{
    // This class is essentially a container for the iOSAppTrackingFacade.Settings global settings object.
    public class iOSAppTrackingFacadeRuntimeSettings : SerializableWrapper<iOSAppTrackingFacade.Settings>
    {
        private const string LOG_TAG = "[iOSAppTrackingFacadeRuntimeSettings] ";

        private static iOSAppTrackingFacadeRuntimeSettings _instance = null;
        private static iOSAppTrackingFacadeRuntimeSettings _pInstance
        {
            get
            {
                // When the asset is missing, _instance stays null, so every access tries
                // Resources.Load again.
                if (_instance != null)
                    return _instance;

                _instance = Resources.Load<iOSAppTrackingFacadeRuntimeSettings>("iOSAppTrackingFacadeRuntimeSettings");
                return _instance;
            }
        }

        public static iOSAppTrackingFacade.Settings _pSettings
        {
            get
            {
                iOSAppTrackingFacadeRuntimeSettings serializableSettings = _pInstance;
                // Returning null here lets iOSAppTrackingFacade fall back to its default settings.
                if (serializableSettings == null)
                    return null;

                return serializableSettings._pData;
            }
        }
    }
}
