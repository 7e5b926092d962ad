using System;

namespace PrinoLix.Ads
{
    public abstract class AdControllerBase
    {
        /// <summary>
        /// Each subclass fixes one ad type by overriding this.
        /// </summary>
        public abstract EAdType _pAdType { get; }

        public string _pCurrentPlacementID { get; set; }

        public EAdState _pCurrentPlacementState { get; set; }

        /// <summary>
        /// Get-only auto-property, so only an initializer or a constructor of this class can assign
        /// it.
        /// </summary>
        protected EAdResult _pCompletedResult { get; }

        /// <summary>
        /// As an event, it can be raised only inside this base class; subclasses may subscribe or
        /// unsubscribe but cannot invoke it.
        /// </summary>
        protected event DAdResultCallback _pOnNextResult;

        public EAdState GetAdState(string placementID)
        {
            return default(EAdState);
        }

        public bool PrepareAd(string placementID)
        {
            return default(bool);
        }

        public bool ShowAd(string placementID, DAdResultCallback onResult)
        {
            return default(bool);
        }

        public void OnReady(string placementID)
        {
        }

        public void OnShown(string placementID)
        {
        }

        public void OnClicked(string placementID)
        {
        }

        public void OnError(string placementID, string errorMessage)
        {
        }

        protected void OnResult(EAdResult result)
        {
        }

        /// <summary>
        /// The base bodies of these hooks are empty, so overrides need not call base.
        /// </summary>
        protected virtual void OnPreShowAd()
        {
        }

        protected virtual void OnResetEvents()
        {
        }

        protected bool CheckAdReady(string placementID)
        {
            return default(bool);
        }

        protected void SetReadyOrNot()
        {
        }

        protected void SetAdState(string placementID, EAdState newState)
        {
        }

        private void ShowCurrentPlacement()
        {
        }

        public void ResetEvents()
        {
        }

        private const string LOG_TAG = "[AdController] ";

        private string _specificPlacementID;

        private string _currentPlacementID;

        private EAdState _currentPlacementState;

        private bool _isShowAdOnReady;

        private bool _wasShown;

        private bool _wasClicked;

        /// <summary>
        /// These are public fields, not events, so assigning with = replaces any earlier hook.
        /// </summary>
        public Func<string, bool> _pAdReady;

        public Action<string> _pPrepareAd;

        public Action<string> _pShowAd;
    }
}
