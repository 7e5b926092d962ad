/*
 * Offers the reward of the Chest set in _pChest, claimed by watching a reward video or declined by
 * closing. The ad callback hands the reward to the chest and then closes the screen itself without
 * a click sound. _isWatchingAd, set by the watch button and cleared only when the ad fails,
 * decides whether closing saves and starts the chest's cooldown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using RatKingAssets;

public class ScreenOverlayChest : ScreenBase<ScreenOverlayChest> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayChest] ";

  [SerializeField] private TMP_Text _rewardAmountText;
  [SerializeField] private Image _resourceImg;
  [SerializeField] private CanvasGroup _panelCanvas;
  [SerializeField] private GameObject _adNotReady;
  private bool _isWatchingAd;
  /// <summary>
  /// Must be set before the screen is shown, since OnShowScreen and the ad placement read it
  /// directly.
  /// </summary>
  public Chest _pChest { get; set; }
  private string _pAdPlacementID { get { return _pChest._pAdPlacementID; } }

  protected override void Update() {
    base.Update();
  }

  public void OnBtnClose(bool playSound = true) {
    if (playSound) AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    HideScreen();

    // While an ad is pending, the ad callback decides whether to save. Closed without an ad,
    // the chest waits a while before it offers itself again.
    if (!_isWatchingAd) {
      GameManager._pSaveData.Save();
      _pChest.BeginCooldown();
    }
  }

  public void OnBtnWatchAd() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    _isWatchingAd = true;

    // On a reward the flag stays true, so the save below and the save and cooldown in OnBtnClose
    // are all skipped; on failure the flag is cleared and both saves run, followed by the
    // cooldown.
    ProjectAdFacade.ShowRewardVideoAd(_pAdPlacementID, (bool rewarded) => {
      if (rewarded) {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_CHEST_OPEN);
        GiveReward();

      } else {
        _isWatchingAd = false;
        Log(DEBUG_LOG_PREFIX + "ShowAd error");
      }

      if (!_isWatchingAd) {
        GameManager._pSaveData.Save();
      }

      OnBtnClose(false);
    });
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();
    _isWatchingAd = false;

    // Shows the amount the chest gives, e.g. 10 gives "10 Chest Reward!".
    bool isResource = _pChest._pRewardType == GlobalDefines.ERewardType.RESOURCE;
    _rewardAmountText.text = (isResource ? _pChest._pResourceAmount : _pChest._pCurrencyAmount) + " Chest Reward!";

    _resourceImg.sprite = isResource ? GameManager._pInstance.GetResourceIcon(_pChest._pRewardResource) : GameManager._pInstance.GetCurrencyIcon(_pChest._pRewardCurrency);
    _panelCanvas.alpha = 0f;
    _panelCanvas.DOFade(1f, 0.25f);
    // Checked once per show, so the warning does not change if an ad becomes available while the
    // screen is open.
    _adNotReady.SetActive(!ProjectAdFacade.IsRewardVideoAdAvailable(_pAdPlacementID));
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
  }

  private void GiveReward() {
    _pChest.OnGiveRewardBegin();
  }
}
