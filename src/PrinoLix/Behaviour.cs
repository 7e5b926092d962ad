using UnityEngine;

// In the maker's namespace, so that Behaviour elsewhere in the global namespace still names
// UnityEngine.Behaviour.
namespace PrinoLix
{
    /// <summary>
    /// Prefix methods inside our derived Behaviour class with a debug log saying which class or method the debug line is from.
    /// This can be used to quickly drill logs by setting wildcard search text.
    /// </summary>
    public class Behaviour : MonoBehaviour
    {
        #region Debugging

        /// <summary>
        /// The prefix matches the class name, so logs can be filtered by searching for it.
        /// </summary>
        private const string DEBUG_LOG_PREFIX = "[Behaviour] ";

        #endregion
    }
}
