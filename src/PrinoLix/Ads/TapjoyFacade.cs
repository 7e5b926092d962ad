/*
 * Exposes a static placement-based ad API whose bodies do nothing. The status properties always
 * report false, every placement counts as content-ready, and the create, request, show and hide
 * calls are empty, so ShowPlacement never invokes onResult. The serializable settings classes
 * group placements per platform next to an _initOnScene string, and neither event is raised in
 * this class.
 */
using System;
using UnityEngine;

namespace PrinoLix.Ads {
    public static class TapjoyFacade {
        private const string LOG_TAG = "[TapjoyFacade] ";

        [Serializable]
        public class PlacementSettings {
            [SerializeField] public string _placementID;
            [SerializeField] public bool _requestContentOnStart;

            /// <summary>
            /// For ID abc with the flag set, this yields ( _placementID = "abc",
            /// _requestContentOnStart = True ).
            /// </summary>
            override public string ToString() {
                string s = "( ";

                s += "_placementID = \"";
                s += _placementID;
                s += "\", ";

                s += "_requestContentOnStart = ";
                s += _requestContentOnStart;

                s += " )";

                return s;
            }
        }

        public delegate void DCurrencyTransferReceiver(int tapjoyCurrencyAmount);

        [Serializable]
        public class PlatformSettings {
            [SerializeField] public PlacementSettings[] _placements;
        }

        [Serializable]
        public class Settings {
            [SerializeField] public PlatformSettings _androidSettings;
            [SerializeField] public PlatformSettings _iosSettings;
            [SerializeField] public string _initOnScene;
        }

        public static event Action _OnInitialized;
        public static event Action<string> _OnPlacementContentReadyStateChanged;

        public static bool _pIsInitialized { get { return false; } }
        public static bool _pIsConnected { get { return false; } }

        public static void SetCurrencyTransferReceiver(DCurrencyTransferReceiver receiver) {

        }

        public static void CreatePlacement(PlacementSettings placementSettings) {
            
        }

        /// <summary>
        /// Always true, so callers never wait on RequestPlacementContent.
        /// </summary>
        public static bool IsPlacementContentReady(string placementID) {
            return true;
        }

        public static void RequestPlacementContent(string placementID) {
            
        }

        public static void ShowPlacement(string placementID, DAdResultCallback onResult) {
        }

        public static void HidePlacement(string placementID) {
        }
    }
}
