using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// Log channels, one per subject; each writes to the engine's log.
    /// </summary>
    public static class Loggers
    {
        public class Logger
        {
            /// <summary> A colour wraps the text in a rich-text colour tag, as the editor console shows it. </summary>
            public void Log(string message, Color colour = default)
            {
                Color32 c = colour;
                Debug.Log(colour == default ? message : "<color=#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + ">" + message + "</color>");
            }
        }

        public static Logger _pUnityLogger { get; } = new Logger();

        public static Logger _pSaveDataLogger { get; } = new Logger();

        public static Logger _pTimeOutLogger { get; } = new Logger();
    }
}
