/*
 * Wraps a sign-in backend in a small state machine: subclasses supply the platform calls and
 * report _pIsSignedIn, while this class tracks NULL, SIGNED_IN, SIGNED_OUT and the two in-progress
 * states. Initialize, SignIn and SignOut each move to a SIGNING_ state, call the matching subclass
 * hook, then settle to SIGNED_IN or SIGNED_OUT from _pIsSignedIn, raising _OnSignInStateChanged on
 * each move. The settled result is saved through PlayerPrefsUtils under a key built from
 * _pServiceName.
 */
using System;
using UnityEngine;

namespace PrinoLix {
    public abstract class SignInService {
        [Flags]
        public enum EFeatures { SIGN_OUT = 1, USER_NAME = 2, USER_IMAGE = 4 }
        private enum ESignInState { NULL, SIGNED_IN, SIGNED_OUT, SIGNING_IN, SIGNING_OUT }
        private ESignInState _signInState;
        /// <summary>
        /// True only for SIGNING_IN and SIGNING_OUT, which depends on both being declared after
        /// SIGNED_OUT.
        /// </summary>
        public bool _pIsBusy { get { return _pSignInState > ESignInState.SIGNED_OUT; } }
        /// <summary>
        /// NULL (the starting value) or SIGNED_OUT; a sign-in already in progress or done is
        /// refused.
        /// </summary>
        public bool _pCanSignIn { get { return _pSignInState == ESignInState.NULL || _pSignInState == ESignInState.SIGNED_OUT; } }
        public bool _pCanSignOut { get { return _pSignInState == ESignInState.SIGNED_IN; } }
        private ESignInState _pSignInState {
            get {
                return _signInState;
            }
        }
        private string _pSignedInStateSaveKey { get { return _pServiceName + "_SIGNED_IN_STATE"; } }
        /// <summary>
        /// Reads the flag SaveSignedInState writes, with false passed as the default.
        /// </summary>
        private bool _pWasSignedIn {
            get {
                return PlayerPrefsUtils.GetBool(_pSignedInStateSaveKey, false);
            }
        }
        /// <summary>
        /// The empty handler lets the event be raised with no subscribers.
        /// </summary>
        public event System.Action _OnSignInStateChanged = delegate { };
        protected string LOG_TAG { get { return "[SignInService] [" + _pServiceName + "] "; } }
        public abstract string _pServiceName { get; }
        public abstract string _pServiceShortName { get; }
        public abstract EFeatures _pFeatures { get; }
        public abstract bool _pIsSignedIn { get; }
        public abstract string _pUserId { get; }
        public abstract string _pUserName { get; }
        /// <summary>
        /// The first two need every bit asked for, the last any one. With features USER_NAME |
        /// USER_IMAGE (6) and a query of SIGN_OUT | USER_NAME (3), 6 &amp; 3 = 2, so the all-check
        /// fails and the any-check passes.
        /// </summary>
        public bool SupportsFeature(EFeatures feature) { return (_pFeatures & feature) == feature; }
        public bool SupportsAllFeatures(EFeatures features) { return (_pFeatures & features) == features; }
        public bool SupportsAnyFeatures(EFeatures features) { return (_pFeatures & features) > 0; }
        /// <summary>
        /// onResult may be null; it is called after _Initialize reports back, or at once when
        /// sign-in cannot start.
        /// </summary>
        public void Initialize(Action onResult = null)
        {
            if (_pCanSignIn)
            {
                _signInState = ESignInState.SIGNING_IN;
                _OnSignInStateChanged();
                _Initialize(() =>
                {
                    // Applied only if nothing moved the state off SIGNING_IN meanwhile.
                    if (_pSignInState == ESignInState.SIGNING_IN)
                    {
                        _signInState = _pIsSignedIn ? ESignInState.SIGNED_IN : ESignInState.SIGNED_OUT;
                        SetSignedInOrOut();
                    }
                    onResult?.Invoke();
                });
            }
            else { onResult?.Invoke(); }
        }
        protected abstract void _Initialize(Action onResult);
        public void SignIn(bool isAutoSignIn, Action onResult) {
            if (_pCanSignIn) {
                // A user the backend already reports as signed in settles the state without
                // calling _SignIn.
                if (_pIsSignedIn) { SetSignedInOrOut(); onResult(); }
                else {
                    _signInState = ESignInState.SIGNING_IN;
                    _OnSignInStateChanged();
                    _SignIn(isAutoSignIn, () => {
                        if (_pSignInState == ESignInState.SIGNING_IN) { _signInState = _pIsSignedIn ? ESignInState.SIGNED_IN : ESignInState.SIGNED_OUT; _OnSignInStateChanged(); SaveSignedInState(); }
                        onResult();
                    });
                }
            }
            else onResult();
        }
        protected abstract void _SignIn(bool isAutoSignIn, Action onResult);
        /// <summary>
        /// Only acts from SIGNED_IN and takes no callback: once _SignOut returns, the state is
        /// settled from _pIsSignedIn.
        /// </summary>
        public void SignOut() {
            if (_pCanSignOut) {
                _signInState = ESignInState.SIGNING_OUT;
                _OnSignInStateChanged();
                _SignOut();
                SetSignedInOrOut();
            }
        }
        protected abstract void _SignOut();
        public override string ToString() {
            return _pServiceName + " - IsSignedIn: " + _pIsSignedIn + ", CanSignIn: " + _pCanSignIn + ", CanSignOut: " + _pCanSignOut + ", Features: " + _pFeatures + ", UserId: " + _pUserId + ", UserName: " + _pUserName;
        }
        /// <summary>
        /// Saves before notifying, so a handler reading _pWasSignedIn sees the new value.
        /// </summary>
        private void SetSignedInOrOut() { _signInState = _pIsSignedIn ? ESignInState.SIGNED_IN : ESignInState.SIGNED_OUT; SaveSignedInState(); _OnSignInStateChanged(); }
        private void SaveSignedInState() { PlayerPrefsUtils.SetBool(_pSignedInStateSaveKey, (_pIsSignedIn)); }
        public abstract void GetUserImage(Action<Texture2D> onResult);
    }
}
