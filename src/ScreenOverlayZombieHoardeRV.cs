/*
 * Drives the rewarded-video offer to put off a zombie hoarde while the raft moves. The object
 * stays active even when hidden, so its Update reads the game's hoarde countdown every frame: it
 * fills the bar, shows the screen with a centre popup when the countdown reaches zero and hides it
 * otherwise. Showing pauses time. On exit, time resumes, and if the countdown is still at zero the
 * hoarde starts and the countdown resets. Watching the ad to the end resets the countdown on its
 * alternate setting instead, and a side popup shown through SetSidePopupVisible hides itself after
 * a set time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenOverlayZombieHoardeRV : ScreenBase<ScreenOverlayZombieHoardeRV> {
    public string _pAdPlacementID {
        get {
            return _adPlacementID;
        }
    }

    public bool _pBypassCountdown {
        get {
            return _bypassCountdown;
        }
    }

    protected override void Awake() {
        base.Awake();
        // Both popups start invisible; Update makes each visible when its flag is set and its
        // alpha is still 0.
        _centerCanvas.alpha = 0f;
        _sideCanvas.alpha = 0f;
    }

    /// <summary>
    /// The screen stays active while hidden, so that its Update keeps watching the countdown.
    /// </summary>
    public override void OnNewScreensRegistered() {
        base.OnNewScreensRegistered();
        _panel.alpha = 0f;
        gameObject.SetActive(true);
    }

    protected override void OnScreenExitComplete() {
        base.OnScreenExitComplete();
        // Reactivated after the base exit for the same reason as in OnNewScreensRegistered.
        gameObject.SetActive(true);
    }

    protected override void Update() {
        base.Update();

        if (_skipUpdate) return;

        // The offer is made only while the raft is under way.
        if (GameManager._pGameState != GameManager.EGameState.MOVE_RAFT) {
            // Outside the move state the rest of Update is skipped, so the side popup timer stops
            // as well.
            if (_screen._pIsShowing) HideScreen();
            return;
        }

        float fracCountdown = GameManager._pZombieHoardeCountdownFrac;
        // The bar fill mirrors the fraction directly, so 0.25 fills a quarter of the bar.
        _countdownBarImg.fillAmount = fracCountdown;

        // When the fraction changes from a nonzero previous value and the countdown is not
        // bypassed, the bar is detached and reattached to this transform, which makes it the last
        // child so it draws over the screen's other children.
        if (_prevFracCountdown != 0f && _prevFracCountdown != fracCountdown && !_bypassCountdown) {
            _bar.transform.SetParent(null);
            _bar.transform.SetParent(transform);
        }

        // Stored after the check, so the comparison above sees last frame's value; the initial 0
        // skips the first frame.
        _prevFracCountdown = fracCountdown;

        // The hoarde is due: the screen shows with the centre popup.
        if (fracCountdown <= 0.0001f) {
            // The guard keeps ShowScreen from running every frame while the countdown stays at
            // zero, and the centre popup flag is set only on that first show.
            if (!_screen._pIsShowing) {
                ShowScreen();
                _showCenterPopup = true;
            }

        } else {
            // Above the threshold the screen is hidden whenever it is showing, whatever opened it.
            if (_screen._pIsShowing) {
                HideScreen();
            }
        }

        // Checking for alpha 0 makes the pop animation play once per appearance rather than every
        // frame.
        if (_showCenterPopup && _centerCanvas.alpha == 0f) {
            _centerCanvas.alpha = 1f;
            _centerPanelReact.Plop(1.25f, 0.2f, 0.1f, 0.05f);
        }

        if (_showSidePopup && _sideCanvas.alpha == 0f) {
            _sideCanvas.alpha = 1f;
            _sidePanelReact.Plop(1.25f, 0.2f, 0.1f, 0.05f);
        }

        if (_showSidePopup) {
            // Example: with _showAdPopupTime at 3, the side popup stays up for 3 seconds of scaled
            // time, then its flag, timer and alpha reset. While the screen shows, timeScale is 0,
            // so the timer does not advance.
            _hideSidePopupCountdown += Time.deltaTime;
            if (_hideSidePopupCountdown >= _showAdPopupTime) {
                _showSidePopup = false;
                _hideSidePopupCountdown = 0f;
                _sideCanvas.alpha = 0f;
            }
        }
    }

    public void OnBtnClose() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        HideCenterPopup();
        HideScreen();
    }

    public void OnBtnShowPopup() {
        // The close path runs first, so the centre popup flag is cleared before ShowScreen shows
        // the screen again.
        OnBtnClose();
        ShowScreen();
    }

    public void OnBtnWatchAd() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        _isWatchingAd = true;
        ProjectAdFacade.ShowRewardVideoAd(_adPlacementID, (bool rewarded) => {
            _isWatchingAd = false;

            if (rewarded) {
                GiveReward();
            }

            // Save data is written after every ad attempt, rewarded or not, before the popup and
            // screen are hidden.
            GameManager._pSaveData.Save();
            HideCenterPopup();
            HideScreen();
        });
    }

    protected override void OnShowScreen() {
        base.OnShowScreen();
        _centerCanvas.alpha = 0f;
        // Pauses gameplay while shown.
        Time.timeScale = 0f;
    }

    protected override void OnExitScreen() {
        base.OnExitScreen();
        Time.timeScale = 1f;
        // Not put off: the hoarde comes, and the countdown to the next starts.
        if (GameManager._pZombieHoardeCountdownFrac <= 0.0001f) {
            GameManager.StartZombieHoarde(HOARDE_DURATION);
            // Reset without the alternate flag that GiveReward passes.
            GameManager.ResetZombieHoardeRVCountdown();
        }
    }

    /// <summary>
    /// The hoarde is put off: the countdown to it starts again, on the alternate countdown.
    /// </summary>
    private void GiveReward() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_HELPER_EXCITED);
        GameManager.ResetZombieHoardeRVCountdown(true);
    }

    private void HideCenterPopup() {
        _showCenterPopup = false;
        _centerCanvas.alpha = 0f;
    }

    private void Pulse() {
        _iconImg.DOColor(_pulseTint, 0.1f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.OutSine);
    }

    public IEnumerator HideSidePopup() {
        // WaitForSecondsRealtime ignores timeScale, so the half-second delay passes even while the
        // screen has the game paused; the caller must run this as a coroutine.
        yield return new WaitForSecondsRealtime(0.5f);
        // The bar is deactivated only once the 0.1 second fade completes.
        _sideCanvas.DOFade(0f, 0.1f).OnComplete(() => _bar.SetActive(false));
    }

    public void SetSidePopupVisible(bool visible = true) {
        // This only sets the flag and the bar; on its next frame with the side alpha at 0, Update
        // pops the side popup in and starts its timer.
        _showSidePopup = visible;
        _bar.SetActive(visible);
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayZombieHoardeRV] ";

    /// <summary>
    /// The length passed to StartZombieHoarde when the hoarde is not put off.
    /// </summary>
    private const int HOARDE_DURATION = 30;

    [SerializeField]
    private TMP_Text _resourceAmountText;

    [SerializeField]
    private Image _countdownBarImg;

    [SerializeField]
    private Image _iconImg;

    [SerializeField]
    private CanvasGroup _sideCanvas;

    [SerializeField]
    private CanvasGroup _centerCanvas;

    [SerializeField]
    private GameObject _bar;

    [SerializeField]
    private ReactBounce _sidePanelReact;

    [SerializeField]
    private ReactBounce _centerPanelReact;

    [SerializeField]
    private float _showAdPopupTime;

    [SerializeField]
    private Color _pulseTint;

    [SerializeField]
    private string _adPlacementID = "REWARD_VIDEO";

    /// <summary>
    /// When set, this only stops Update from moving the bar to the top of the draw order; it is
    /// exposed through _pBypassCountdown.
    /// </summary>
    [SerializeField]
    private bool _bypassCountdown;

    private bool _isWatchingAd;

    private bool _showCenterPopup;

    private bool _showSidePopup;

    private float _hideSidePopupCountdown;

    private float _prevFracCountdown;

    private bool _skipUpdate;
}
