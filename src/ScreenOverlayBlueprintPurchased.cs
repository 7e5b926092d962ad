/*
 * Announces a bought blueprint on a card whose title and icon are set from outside through the
 * public fields. On show, the blackout fades in while a sequence fades the panel in, pops it, then
 * turns on the rays and plays the unlock sound; OK hides the screen.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using RatKingAssets;

public class ScreenOverlayBlueprintPurchased : ScreenBase<ScreenOverlayBlueprintPurchased> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayBlueprintPurchased] ";

  [SerializeField] private CanvasGroup _panelCanvas;
  [SerializeField] private GameObject _ftueHand;
  [SerializeField] private CanvasGroup _blackout;
  [SerializeField] private GameObject _rays;
  [SerializeField] private ReactBounce _react;
  [SerializeField] public TMP_Text _cardTitle;
  [SerializeField] public Image _cardIcon;

  protected override void Update() {
    base.Update();
  }

  public void OnBtnOK() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    HideScreen();
  }

  public void ToggleFtueHand(bool isActive) {
    _ftueHand.SetActive(isActive);
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();

    _panelCanvas.alpha = 0f;

    Sequence seq = DOTween.Sequence();
    _blackout.alpha = 0f;
    // This fade is not part of the sequence, so it runs alongside the panel fade rather than
    // before it.
    _blackout.DOFade(1f, 0.25f);
    seq.Append(_panelCanvas.DOFade(1f, 0.25f));
    seq.Append(_react.Pop(0.2f, 0.2f, 0.1f));
    seq.AppendCallback(() => {
      _rays.SetActive(true);
      AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_TILE_UNLOCK);
    });
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
  }
}
