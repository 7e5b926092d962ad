/*
 * Wraps TapjoyFacade.Settings through SerializableWrapper, while its static _pSettings getter
 * always returns null.
 */
using UnityEngine;

namespace PrinoLix.Ads {
    public class TapjoyFacadeSettings : SerializableWrapper<TapjoyFacade.Settings> {
        private const string LOG_TAG = "[TapjoyFacadeSettings] ";

        private static bool? _exists;
        private static TapjoyFacadeSettings _instance;
        
        public static TapjoyFacade.Settings _pSettings {
            get {
            return null;
            }
        }
    }
}
