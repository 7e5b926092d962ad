using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RatKingAssets.Sound;
using RatKingAssets.SDK;
using RatKingAssets;

public class ScreenOverlayChest : ScreenBase<ScreenOverlayChest> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayChest] ";

  [SerializeField] private TMP_Text _rewardAmountText;
  [SerializeField] private Image _resourceImg;
  [SerializeField] private CanvasGroup _panelCanvas;
  [SerializeField] private GameObject _adNotReady;
  private bool _isWatchingAd;
  public Chest _pChest { get; set; }
  private string _pAdPlacementID { get { return null; } }

  protected override void Update() {
    base.Update();
  }

  public void OnBtnClose(bool playSound = true) {
    if (playSound) ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.UI_CLICK);
    HideScreen();

    // While an ad is pending, the ad callback decides whether to save.
    if (!_isWatchingAd) {
      SaveLoadManager._pInstance.SaveGame();
    }
  }

  public void OnBtnWatchAd() {
    ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.UI_CLICK);
    _isWatchingAd = true;

    MaxManager._pInstance.ShowRewardedAd(_pAdPlacementID, (bool rewarded) => {
      if (rewarded) {
        FirebaseAnalyticsV2._pInstance.WatchAd(ADRevenue.AdFormat.CHEST);
        ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.COIN_LARGE_JINGLE);
        GiveReward();

      } else {
        _isWatchingAd = false;
        Log(DEBUG_LOG_PREFIX + "ShowAd error");
      }

      // Only the failed path clears _isWatchingAd, so only that path saves here.
      if (!_isWatchingAd) {
        SaveLoadManager._pInstance.SaveGame();
      }

      // false avoids a second click sound after the ad.
      OnBtnClose(false);
    });
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();

    // Locked chests show "1"; others show the current multiplier, e.g. 3 gives "3X Chest Reward!".
    _rewardAmountText.text = (_pChest._pForLocked ? "1" : Settings._chestRewardX2 + "X") + " Chest Reward!";

    _resourceImg.sprite = ResourceManager._pInstance.GetIcon(_pChest._pResourceType);
    _panelCanvas.alpha = 0f;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
  }

  private void GiveReward() {
    UIDepositResources._pInstance.Setup(_pChest._pResourceType, _pChest._pResourceAmount).Play();
    // Each rewarded unlocked chest raises the multiplier by one for the next offer.
    if (!_pChest._pForLocked) Settings._chestRewardX2 += 1;
  }
}
