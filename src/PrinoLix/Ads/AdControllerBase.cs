/*
 * Drives one ad type through three delegate hooks that the owner assigns: a ready check, a prepare
 * call and a show call. It tracks a single current placement and its state. ShowAd shows a ready
 * ad at once; otherwise it prepares the ad and sets a flag so that OnReady shows it later. The SDK
 * callbacks OnReady, OnShown and OnError, plus the close handlers in subclasses, feed back into
 * this state. OnResult hands the stored callback its result once, clears per-show state and
 * re-checks readiness. Every state change goes through SetAdState, which keeps the private and
 * public copies in step.
 */
using System;
using UnityEngine;

namespace PrinoLix.Ads
{
    public abstract class AdControllerBase
    {
        public abstract EAdType _pAdType { get; }

        public string _pCurrentPlacementID { get; set; }

        public EAdState _pCurrentPlacementState { get; set; }

        protected EAdResult _pCompletedResult { get; }

        protected event DAdResultCallback _pOnNextResult;

        /// <summary>
        /// Only the current placement has tracked state. Any other ID is asked of the ready hook,
        /// so PREPARING or SHOWING is only ever reported for the current placement.
        /// </summary>
        public EAdState GetAdState(string placementID)
        {
            if (placementID == _currentPlacementID)
                return _currentPlacementState;
            return CheckAdReady(placementID) ? EAdState.READY : EAdState.NOT_READY;
        }

        public bool PrepareAd(string placementID)
        {
            if (_pPrepareAd == null)
                return false;
            // The state is set before the hook runs, so an SDK that calls OnReady synchronously
            // leaves READY behind rather than having it overwritten by PREPARING.
            SetAdState(placementID, EAdState.PREPARING);
            _pPrepareAd(placementID);
            return true;
        }

        /// <summary>
        /// Shows at once when the ad is ready, else prepares it and shows it when it is. Without a
        /// show hook there is no ad to fill the request.
        /// </summary>
        public bool ShowAd(string placementID, DAdResultCallback onResult)
        {
            if (_pShowAd == null)
            {
                onResult?.Invoke(EAdResult.ERROR_NO_AD);
                return false;
            }
            // This replaces any earlier pending callback, which is then never invoked.
            _pOnNextResult = onResult;
            if (CheckAdReady(placementID))
            {
                SetAdState(placementID, EAdState.READY);
                ShowCurrentPlacement();
            }
            else
            {
                _isShowAdOnReady = true;
                // A placement that is already preparing is not prepared again. For example,
                // calling ShowAd("a") twice while "a" is PREPARING calls the prepare hook only
                // once.
                if (_currentPlacementState != EAdState.PREPARING || _currentPlacementID != placementID)
                    PrepareAd(placementID);
            }
            return true;
        }

        public void OnReady(string placementID)
        {
            SetAdState(placementID, EAdState.READY);
            if (_isShowAdOnReady)
            {
                _isShowAdOnReady = false;
                ShowCurrentPlacement();
            }
        }

        /// <summary>
        /// A full-screen ad tells the caller it began with NULL: no result yet.
        /// </summary>
        public void OnShown(string placementID)
        {
            _wasShown = true;
            SetAdState(placementID, EAdState.SHOWING);
            // Banners get no NULL notice here.
            if (_pAdType.IsFullscreen())
                _pOnNextResult?.Invoke(EAdResult.NULL);
        }

        public void OnClicked(string placementID)
        {
            _wasClicked = true;
        }

        public void OnError(string placementID, string errorMessage)
        {
            Debug.LogWarning(LOG_TAG + placementID + ": " + errorMessage);
            SetAdState(placementID, EAdState.NOT_READY);
            // An error after OnShown reports ERROR_STATE; an error before it reports ERROR_NO_AD.
            OnResult(_wasShown ? EAdResult.ERROR_STATE : EAdResult.ERROR_NO_AD);
        }

        /// <summary>
        /// The pending callback gets the result once; it may start the next ad.
        /// </summary>
        protected void OnResult(EAdResult result)
        {
            // The callback is copied before ResetEvents clears it and invoked last, so a callback
            // that calls ShowAd sets a fresh pending callback that the reset cannot wipe.
            DAdResultCallback onNextResult = _pOnNextResult;
            ResetEvents();
            SetReadyOrNot();
            onNextResult?.Invoke(result);
        }

        protected virtual void OnPreShowAd()
        {
        }

        protected virtual void OnResetEvents()
        {
        }

        protected bool CheckAdReady(string placementID)
        {
            return _pAdReady != null && _pAdReady(placementID);
        }

        protected void SetReadyOrNot()
        {
            SetAdState(_currentPlacementID, CheckAdReady(_currentPlacementID) ? EAdState.READY : EAdState.NOT_READY);
        }

        protected void SetAdState(string placementID, EAdState newState)
        {
            // Writes the private fields and the public properties together; GetAdState reads the
            // private pair.
            _currentPlacementID = _pCurrentPlacementID = placementID;
            _currentPlacementState = _pCurrentPlacementState = newState;
        }

        private void ShowCurrentPlacement()
        {
            OnPreShowAd();
            // The state is set before the show hook runs, so an SDK that calls OnShown
            // synchronously ends in SHOWING.
            SetAdState(_currentPlacementID, EAdState.SHOW_REQUESTED);
            _pShowAd(_currentPlacementID);
        }

        /// <summary>
        /// Clears only per-show data; the placement ID and its state are kept.
        /// </summary>
        public void ResetEvents()
        {
            _pOnNextResult = null;
            _isShowAdOnReady = false;
            _wasShown = false;
            _wasClicked = false;
            OnResetEvents();
        }

        private const string LOG_TAG = "[AdController] ";

        private string _specificPlacementID;

        private string _currentPlacementID;

        private EAdState _currentPlacementState;

        private bool _isShowAdOnReady;

        private bool _wasShown;

        private bool _wasClicked;

        public Func<string, bool> _pAdReady;

        public Action<string> _pPrepareAd;

        public Action<string> _pShowAd;
    }
}
