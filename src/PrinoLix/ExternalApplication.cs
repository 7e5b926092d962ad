using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// The app in front: this app's own id unless another app (a store page, a browser) was opened
    /// over it.
    /// </summary>
    public static class ExternalApplication
    {
        public static string _pCurrAppId { get; set; } = Application.identifier;
    }
}
