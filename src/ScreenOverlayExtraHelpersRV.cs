/*
 * Offers extra helpers for a reward video once the game manager's countdown fraction runs out
 * while the raft moves. Update polls that fraction every frame, fills the bar with it, shows the
 * screen and center popup at zero and hides them otherwise. Showing pauses time; exiting restores
 * it and resets a countdown that has run out. The object is kept active while hidden so the
 * polling never stops, and a rewarded ad adds the helper count parsed from the label.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RatKingAssets;

public class ScreenOverlayExtraHelpersRV : ScreenBase<ScreenOverlayExtraHelpersRV> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayExtraHelpersRV] ";

  [SerializeField] private TMP_Text _resourceAmountText;
  [SerializeField] private Image _countdownBarImg;
  [SerializeField] private Image _iconImg;
  [SerializeField] private CanvasGroup _sideCanvas;
  [SerializeField] private CanvasGroup _centerCanvas;
  [SerializeField] private GameObject _bar;
  [SerializeField] private ReactBounce _sidePanelReact;
  [SerializeField] private ReactBounce _centerPanelReact;
  [SerializeField] private float _showAdPopupTime;
  [SerializeField] private Color _pulseTint;
  [SerializeField] private string _adPlacementID = "REWARD_VIDEO";
  [SerializeField] private bool _bypassCountdown;
  private bool _isWatchingAd;
  private bool _showCenterPopup;
  private bool _showSidePopup;
  private float _hideSidePopupCountdown;
  /// <summary>
  /// The previous frame's fraction; zero means no earlier reading, so the first frame does not
  /// reparent the bar.
  /// </summary>
  private float _prevFracCountdown;
  private bool _skipUpdate;

  public string _pAdPlacementID { get { return _adPlacementID; } }

  protected override void Awake() {
    base.Awake();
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
    gameObject.SetActive(true);
  }

  protected override void Update() {
    base.Update();

    if (_skipUpdate) return;

    // Checked every frame, so the offer hides whenever the raft is not under way.
    if (GameManager._pGameState != GameManager.EGameState.MOVE_RAFT) {
      if (_screen._pIsShowing) HideScreen();
      return;
    }

    float fracCountdown = GameManager._pExtraHelpersCountdownFrac;
    _countdownBarImg.fillAmount = fracCountdown;

    // When the fraction changes, detaching and reattaching the bar makes it the last child, so it
    // draws above its siblings; _bypassCountdown turns this off.
    if (_prevFracCountdown != 0f && _prevFracCountdown != fracCountdown && !_bypassCountdown) {
      _bar.transform.SetParent(null);
      _bar.transform.SetParent(transform);
    }

    _prevFracCountdown = fracCountdown;

    if (fracCountdown <= 0.0001f) {
      if (!_screen._pIsShowing) {
        ShowScreen();
        _showCenterPopup = true;
      }

    } else {
      if (_screen._pIsShowing) {
        HideScreen();
      }
    }

    // Alpha zero marks a popup not yet shown, so each Plop runs once per appearance rather than
    // every frame.
    if (_showCenterPopup && _centerCanvas.alpha == 0f) {
      _centerCanvas.alpha = 1f;
      _centerPanelReact.Plop(1.25f, 0.2f, 0.1f, 0.05f);
    }

    if (_showSidePopup && _sideCanvas.alpha == 0f) {
      _sideCanvas.alpha = 1f;
      _sidePanelReact.Plop(1.25f, 0.2f, 0.1f, 0.05f);
    }

    // Uses scaled deltaTime, so while this screen holds the time scale at zero the side popup's
    // timer stands still.
    if (_showSidePopup) {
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

      GameManager._pSaveData.Save();
      HideCenterPopup();
      HideScreen();
    });
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();
    _centerCanvas.alpha = 0f;
    // Pauses deltaTime and scaled-time tweens while the offer is up; OnExitScreen sets the scale
    // back to 1.
    Time.timeScale = 0f;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
    Time.timeScale = 1f;
    // Declined, or the ad gave nothing: the countdown starts again.
    if (GameManager._pExtraHelpersCountdownFrac <= 0.0001f) GameManager.ResetExtraHelpersRVCountdown();
  }

  private void GiveReward() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_HELPER_EXCITED);
    // The amount comes from the label, so it must stay a plain number int.Parse accepts, or
    // this throws.
    GameManager.AddExtraHelpers(int.Parse(_resourceAmountText.text));
  }

  private void HideCenterPopup() {
    _showCenterPopup = false;
    _centerCanvas.alpha = 0f;
  }

  private void Pulse() {
    _iconImg.DOColor(_pulseTint, 0.1f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.OutSine);
  }

  /// <summary>
  /// The half-second wait is in real time, so it passes even at time scale zero; the bar is turned
  /// off only when the fade completes.
  /// </summary>
  public IEnumerator HideSidePopup() {
    yield return new WaitForSecondsRealtime(0.5f);
    float fadeTime = 0.1f;
    _sideCanvas.DOFade(0f, fadeTime).OnComplete(() => _bar.SetActive(false));
  }
}
