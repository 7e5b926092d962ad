/*
 * Records in a static flag, at Awake, whether this is the RunFromMain instance FindObjectOfType
 * returns.
 */
using UnityEngine;

namespace PrinoLix
{
    public class RunFromMain : MonoBehaviour
    {
        // The header for all log messages from this class
        private const string LOG_TAG = "[RunFromMain] ";

        private static bool _didRunFromMain;
        public static bool _pDidRunFromMain
        {
            get { return _didRunFromMain; }
        }

        private void Awake()
        {
            // Every Awake overwrites the flag, so the last instance to wake decides its value.
            _didRunFromMain = this == GameObject.FindObjectOfType( typeof( RunFromMain ) );
            Loggers._pUnityLogger.Log( LOG_TAG + "Awake. did we run from main scene? " + _didRunFromMain );
        }
    }
}
