using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using RatKingAssets;

public class ScreenOverlayArmory : ScreenBase<ScreenOverlayArmory> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayArmory] ";

  [SerializeField] private Sprite[] batIcons;
  [SerializeField] private int[] _costForLevel;
  [SerializeField] private Image _batImg;
  [SerializeField] private TMP_Text _costText;
  [SerializeField] private TMP_Text _damageText;
  [SerializeField] private TMP_Text _levelText;
  [SerializeField] private GameObject _upgradeButtonObj;
  [SerializeField] private GameObject _upgradeFX;
  private int _batUpgradeLvl;
  private GameObject _fx;

  protected override void Awake() {
    base.Awake();
    Load();
  }

  protected override void Update() {
    base.Update();

    #if UNITY_EDITOR
    if (Input.GetKeyDown(KeyCode.U)) {
      _batUpgradeLvl += 1;
      RefreshUI();
    }
    #endif
  }

  public void OnBtnClose() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    HideScreen();
  }

  public void OnBtnUpgrade() {
    bool upgraded = UpgradeWeapon();

    if (upgraded) {
      GameManager._pSaveData.Save();
    }
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();
    Load();

    bool isMaxLvl = _batUpgradeLvl >= 48;
    int lvl = isMaxLvl ? 47 : _batUpgradeLvl + 1;

    // The icons follow the player's bat: plain, spiked, then wired.
    _batImg.sprite = batIcons[Mathf.Min(_batUpgradeLvl, batIcons.Length - 1)];

    int cost = _costForLevel[lvl];
    _costText.text = isMaxLvl ? "NO COST!" : cost.ToString("N0");

    // The player's bat hits for its base damage times (1 + level).
    int damage = 1 + _batUpgradeLvl;

    if (isMaxLvl) {
      _damageText.text = "x" + damage;
    } else {
      _damageText.text = "x" + damage + " <color=green>+1</color>";
    }

    _levelText.text = "LVL " + _batUpgradeLvl;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
  }

  private void RefreshUI(bool updateText = true) {
    // just refresh text
    if (updateText) {
      OnShowScreen();
      return;
    }

    // upgrade bat and refresh
    _batImg.sprite = batIcons[Mathf.Min(_batUpgradeLvl, batIcons.Length - 1)];

    int batUpgradeCost = _costForLevel[_batUpgradeLvl];

    int damage = 1 + _batUpgradeLvl;

    if (_batUpgradeLvl < 48) {
      _damageText.text = "x" + damage + " <color=green>+1</color>";
    } else {
      _damageText.text = "x" + damage;
    }

    _levelText.text = "LVL " + _batUpgradeLvl;
  }

  private void Save() {
    GameManager._pSaveData._data._armoryBatLevel = _batUpgradeLvl;
    GameManager._pSaveData.Save();
  }

  private void Load() {
    _batUpgradeLvl = GameManager._pSaveData != null ? GameManager._pSaveData._data._armoryBatLevel : 0;
  }

  private bool UpgradeWeapon() {
    if (GameManager._pSaveData == null) {
      return false;
    }

    if (_batUpgradeLvl < 48) {
      bool upgraded = PayForUpgrade();
      if (upgraded) {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_COIN_SPEND);
        StartCoroutine(UpgradeBatAnim());
      }
      return upgraded;

    } else {
      // maxed
      AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_COIN_SPEND);
      StartCoroutine(UpgradeBatAnim());
      return true;
    }
  }

  /// <summary>
  /// Takes the next level's cost in coins, when the player holds that many.
  /// </summary>
  private bool PayForUpgrade() {
    int cost = _costForLevel[_batUpgradeLvl + 1];
    if (CurrencyManager._pCoins < cost) {
      return false;
    }

    CurrencyManager.DeductCoins(cost);
    return true;
  }

  private IEnumerator UpgradeBatAnim() {
    yield return new WaitForSeconds(0.5f);
    _batUpgradeLvl += 1;
    Save();
    RefreshUI();

    if (_upgradeFX != null) {
      if (_fx != null) _fx.SetActive(false);

      _fx = _upgradeFX.gameObject;
      _fx.transform.localScale = Vector3.zero;
      _fx.transform.DOScale(1f, 0.25f);
      GameObject obj = _upgradeButtonObj.gameObject;
      obj.transform.localScale = Vector3.one;
      obj.transform.DOScale(1.1f, 0.1f).SetLoops(8, LoopType.Yoyo).
        OnStepComplete(() => AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_COIN_GAIN)).
        OnComplete(() => _fx.SetActive(false));
    }
  }
}
