using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace PrinoLix.Ads {
    public class FakeAds : MonoBehaviour {
        private const string LOG_TAG = "[FakeAds] ";
        private const string WINDOWS_APP_PATH = @"Assets\ELMETRA\Opt\AdFacade\Plugins\FakeAds\FakeAdsAppWin.exe";
        private const string MAC_APP_PATH = "Assets/ELMETRA/Opt/AdFacade/Plugins/FakeAds/FakeAdsAppMac.app/Contents/MacOS/FakeAdsAppMac";
        
        /// <summary>
        /// The first FakeAds, kept across level loads with the ads it shows; the copy that a reload
        /// of the first scene makes goes at once. It is never cleared on destroy.
        /// </summary>
        public static FakeAds _pInstance { get; private set; }

        /// <summary>
        /// Real seconds each fake prepare waits, and also how long each full-screen panel stays in
        /// its loading phase before OK does anything.
        /// </summary>
        [SerializeField] private float _adPrepareTime = 3.0f;
        [SerializeField] private Texture _bannerTexture;

        /// <summary>
        /// The full-screen ads go PREPARING, READY, SHOWING, then NOT_READY; the banner goes back
        /// to READY when hidden.
        /// </summary>
        private EAdState _interstitialState;
        private EAdState _bannerState;
        private EAdState _rewardVideoState;
        private System.Action _onBannerClick;
        private bool _isShowingFullScreenAdGUI;
        private EventSystem _blockedEventSystem;
        private string _fullScreenAdGUIText;
        private float _fullScreenAdGUITimer;
        /// <summary>
        /// Fired once when the loading phase ends, then cleared so later frames don't fire it
        /// again.
        /// </summary>
        private System.Action _onFullScreenAdGUIOpened;
        private System.Action _onFullScreenAdGUIClosed;
        /// <summary>
        /// Built lazily on first draw, because GUI.skin can only be used from inside OnGUI.
        /// </summary>
        private GUIStyle _fullScreenAdGUIButtonStyle;

        public bool _pInterstitialReady { get { return _interstitialState == EAdState.READY; } }
        public bool _pBannerReady { get { return _bannerState == EAdState.READY; } }
        public bool _pRewardVideoReady { get { return _rewardVideoState == EAdState.READY; } }

        public bool _pInterstitialShowing { get { return _interstitialState == EAdState.SHOWING; } }
        public bool _pBannerShowing { get { return _bannerState == EAdState.SHOWING; } }
        public bool _pRewardVideoShowing { get { return _rewardVideoState == EAdState.SHOWING; } }

        private void Awake() {
            // DestroyImmediate removes the copy in this same frame, before it can run Update or
            // OnGUI.
            if (_pInstance != null) {
                DestroyImmediate(gameObject);
                return;
            }
            _pInstance = this;
            DontDestroyOnLoad(gameObject);
            _isShowingFullScreenAdGUI = false;
        }

        private void OnDestroy() {
            // Turns the scene's EventSystem back on if an open panel left it disabled.
            BlockGameInput(false);
        }

        private void Update() {
            if (_bannerState == EAdState.SHOWING) {
                if (Input.GetMouseButtonDown(0)) {
                    Vector3 mousePos = Input.mousePosition;
                    // Input.mousePosition counts y up from the bottom, while GUI rects count down
                    // from the top, so y is flipped to match the banner drawn at the top edge. On
                    // a 1080-pixel screen, a press at y 1050 becomes 30, which is inside a
                    // 100-pixel-high banner.
                    mousePos.y = Screen.height - mousePos.y;
                    
                    // Only the height is compared, so a press anywhere across the top strip
                    // counts, even past the texture's right edge.
                    if (mousePos.y < _bannerTexture.height) {
                        if (_onBannerClick != null) {
                            _onBannerClick();
                        }
                    }
                }
            }

            if (_isShowingFullScreenAdGUI) {
                UpdateFullScreenAdGUI();
            }
        }

        private void OnGUI() {
            if (_bannerState == EAdState.SHOWING) {
                GUI.DrawTexture(new Rect(0, 0, _bannerTexture.width, _bannerTexture.height), _bannerTexture);
            }

            if (_isShowingFullScreenAdGUI) {
                DrawFullScreenAdGUI();
            }
        }

        public void PrepareInterstitial(System.Action onReady) {
            // Returns at once; readiness is reported only through onReady after the delay.
            StartCoroutine(PrepareInterstitialInt(onReady));
        }

        public void PrepareBanner(System.Action onReady) {
            StartCoroutine(PrepareBannerInt(onReady));
        }

        public void PrepareRewardVideo(System.Action onReady) {
            StartCoroutine(PrepareRewardVideoInt(onReady));
        }

        public void ShowInterstitial(System.Action onShown, System.Action onClick, System.Action onContinue) {
            Assert.IsTrue(!AdFacade._pInstance._pIsShowingFullScreenAd); //Else this would pause the Unity engine, and never close the ads!
            Assert.IsTrue(_interstitialState == EAdState.READY);
            
            // Stays SHOWING until the panel closes. After that it drops to NOT_READY, so the ad must be
            // prepared again before the next show.
            _interstitialState = EAdState.SHOWING;

            // onShown fires when the panel's loading phase ends, not now; onContinue fires when OK
            // is pressed after that.
            BeginFullScreenAdGUI("Show Interstitial Ad",
            () => {
                if (onShown != null) {
                    onShown();
                }
            },
            () => {
                if (onContinue != null) {
                    onContinue();
                }

                Assert.IsTrue(_interstitialState == EAdState.SHOWING);
                _interstitialState = EAdState.NOT_READY;
            });
        }

        public void ShowBanner(System.Action onShown, System.Action onClick) {
            // Unlike the full-screen ads, the banner shows and fires onShown within this call.
            _bannerState = EAdState.SHOWING;

            if (onShown != null) {
                onShown();
            }

            // Update invokes this on each press in the banner strip for as long as the banner
            // stays SHOWING.
            _onBannerClick = onClick;
        }

        public void HideBanner() {
            // Goes back to READY rather than NOT_READY, so the banner can be shown again without
            // another prepare.
            _bannerState = EAdState.READY;
        }

        public void ShowRewardVideo(System.Action onShown, System.Action onClick, System.Action onContinue, System.Action onComplete) {
            Assert.IsTrue(!AdFacade._pInstance._pIsShowingFullScreenAd); //Else this would pause the Unity engine, and never close the ads!
            Assert.IsTrue(_rewardVideoState == EAdState.READY);
            
            _rewardVideoState = EAdState.SHOWING;

            // Two panels run in turn: the ad itself, then a "Rewarded!" panel opened from the
            // first panel's close callback. The state stays SHOWING until the second panel closes,
            // just after onComplete.
            BeginFullScreenAdGUI("Show Reward Video Ad",
            () => {
                if (onShown != null) {
                    onShown();
                }
            },
            () => {
                if (onContinue != null) {
                    onContinue();
                }

                // This works because EndFullScreenAdGUI clears the showing flag before calling
                // this callback, and BeginFullScreenAdGUI sets it again, so the new panel stays up
                // with a fresh timer.
                BeginFullScreenAdGUI("Rewarded!",
                () => {},
                () => {
                    if (onComplete != null) {
                        onComplete();
                    }

                    Assert.IsTrue(_rewardVideoState == EAdState.SHOWING);
                    _rewardVideoState = EAdState.NOT_READY;
                });
            });
        }

        private IEnumerator PrepareInterstitialInt(System.Action onReady) {
            // Each call starts its own coroutine. Calls that overlap each set READY and
            // fire their own onReady.
            _interstitialState = EAdState.PREPARING;

            yield return new WaitForSecondsRealtime(_adPrepareTime); //We use realtime here, because ads are usually prepared while the game is paused anyway!

            _interstitialState = EAdState.READY;

            if (onReady != null) {
                onReady();
            }
        }

        private IEnumerator PrepareBannerInt(System.Action onReady) {
            _bannerState = EAdState.PREPARING;

            yield return new WaitForSecondsRealtime(_adPrepareTime); //We use realtime here, because ads are usually prepared while the game is paused anyway!

            _bannerState = EAdState.READY;

            if (onReady != null) {
                onReady();
            }
        }

        private IEnumerator PrepareRewardVideoInt(System.Action onReady) {
            // The one video shows to its end before the next is prepared.
            yield return new WaitWhile(() => _rewardVideoState == EAdState.SHOWING);
            _rewardVideoState = EAdState.PREPARING;

            yield return new WaitForSecondsRealtime(_adPrepareTime); //We use realtime here, because ads are usually prepared while the game is paused anyway!

            _rewardVideoState = EAdState.READY;

            if (onReady != null) {
                onReady();
            }
        }

        private void BlockGameInput(bool wantBlocked) {
            // A disabled EventSystem is no longer current, so the last one seen is kept to turn back on.
            EventSystem eventSystem = EventSystem.current ?? _blockedEventSystem;
            _blockedEventSystem = eventSystem;
            bool wantEnabled = !wantBlocked;

            // Acts only on a change, so calling this every frame from UpdateFullScreenAdGUI logs
            // once per switch rather than once per frame.
            if (eventSystem != null && eventSystem.enabled != wantEnabled) {
                Debug.LogFormat("{0} Game should {1}now only receive FakeAds input...", LOG_TAG, wantBlocked ? "" : "NOT ");
                bool exists = eventSystem.enabled = wantEnabled;

                if (!exists) {
                    Debug.LogWarningFormat("{0} Dude, you need an EventSystem on the current scene for the game to block its input...", LOG_TAG);
                }
            }
        }

        private void CheckCreateFullScreenAdGUIButtonStyle() {
            if (_fullScreenAdGUIButtonStyle == null) {
                // The style is copied so that changing the font size leaves the shared skin's
                // buttons untouched.
                _fullScreenAdGUIButtonStyle = new GUIStyle(GUI.skin.GetStyle("button"));
                _fullScreenAdGUIButtonStyle.fontSize = 20;
            }
        }

        private void BeginFullScreenAdGUI(string text, Action onOpened, Action onClosed) {
            Debug.LogFormat("{0} Game should start showing `{1}`...", LOG_TAG, text);

            _fullScreenAdGUIText = text;
            // Resetting the timer sends every new panel, including the second reward panel,
            // through a full loading phase.
            _fullScreenAdGUITimer = 0.0f;
            _onFullScreenAdGUIOpened = onOpened;
            _onFullScreenAdGUIClosed = onClosed;
            _isShowingFullScreenAdGUI = true;
        }

        private void UpdateFullScreenAdGUI() {
            // Unscaled time keeps the panel counting even while timeScale is 0.
            _fullScreenAdGUITimer += Time.unscaledDeltaTime;
            // With _adPrepareTime at 3, this turns true on the first frame the total reaches 3 s,
            // around frame 180 at 60 fps. From then on the EventSystem is disabled every frame
            // until the panel closes.
            bool wantEnabled = (_fullScreenAdGUITimer >= _adPrepareTime);

            BlockGameInput(wantEnabled);

            if (wantEnabled) {
                if (_onFullScreenAdGUIOpened != null) {
                    _onFullScreenAdGUIOpened();
                }

                _onFullScreenAdGUIOpened = null;
            }
        }

        private void DrawFullScreenAdGUI() {
            CheckCreateFullScreenAdGUIButtonStyle();

            string handleText;

            if (_fullScreenAdGUITimer < _adPrepareTime) {
                handleText = string.Format("{0} (Loading...)", _fullScreenAdGUIText);
            } else {
                handleText = string.Format("{0} (OK)", _fullScreenAdGUIText);
            }
            
            // A centered 300×200 box; Screen sizes are ints, so on a 1920×1080 screen it sits at
            // (810, 440).
            GUILayout.BeginArea(new Rect((Screen.width - 300) / 2,(Screen.height - 200) / 2, 300, 200));
            GUILayout.BeginVertical(new GUIStyle(GUI.skin.GetStyle("box")));
            GUILayout.BeginVertical( GUILayout.ExpandHeight(true));
            GUILayout.FlexibleSpace();

            GUILayout.Label(handleText, _fullScreenAdGUIButtonStyle);
            
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Button is called first, so it still draws during loading, but a press then does
            // nothing.
            if (GUILayout.Button("OK", _fullScreenAdGUIButtonStyle) && _fullScreenAdGUITimer >= _adPrepareTime) {
                EndFullScreenAdGUI();
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        private void EndFullScreenAdGUI() {
            // Input is released before the close callback, so a callback that opens another panel
            // starts with input free until that panel's loading ends.
            BlockGameInput(false);
            
            _isShowingFullScreenAdGUI = false;
            
            if (_onFullScreenAdGUIClosed != null) {
                _onFullScreenAdGUIClosed();
            }
        }
    }
}
