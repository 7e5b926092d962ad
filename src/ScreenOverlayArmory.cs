using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using RatKingAssets;
using RatKingAssets.Sound;
using RatKingAssets.SDK;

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
    ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.UI_CLICK);
    HideScreen();
  }

  public void OnBtnUpgrade() {
    bool upgraded = UpgradeWeapon();

    if (upgraded) {
      SaveLoadManager._pInstance.SaveGame();
      BatData weaponData = WeaponManager._pInstance._pBatData;
      FirebaseAnalyticsV2._pInstance.BatUpgrade(weaponData._name, weaponData._pLevel);

      if (SomajiKun._pInstance != null) SomajiKun._pInstance._pSomajiTalk.TriggerMilestoneRat(5);

    } else {
      // not enough resource, trigger shop
      ShopManager._pInstance._pQueueShopItem = ShopManager.EShop.NIP;
      ShopManager._pInstance.TriggerShop();
    }
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();

    bool isMaxLvl = _batUpgradeLvl >= 48;
    int lvl = isMaxLvl ? 47 : _batUpgradeLvl + 1;

    BatData batData = WeaponManager._pInstance._pBatData;
    _batImg.sprite = batIcons[batData._elementType.GetHashCode()];

    int cost = _costForLevel[lvl];
    _costText.text = isMaxLvl ? "NO COST!" : ApiHelper.FormatNumber(cost, 0);

    int damage = batData._currBatDamage;
    float oldElementalAttack = batData._currElementalAttack;

    if (isMaxLvl) {
      _damageText.text = ApiHelper.FormatNumber(damage, 0) + "\n" + (int)(oldElementalAttack * 100f) + "%";
    } else {
      float newElementalAttack = UtilityMath.Round(oldElementalAttack * 1.01f, 2);
      _damageText.text = ApiHelper.FormatNumber(damage, 0) + " <color=green>" + ApiHelper.FormatNumber((float)damage * 0.01f, 1) + "</color>"
        + "\n" + (int)(oldElementalAttack * 100f) + "% <color=green>" + (int)((newElementalAttack - oldElementalAttack) * 100f) + "%</color>";
    }

    _levelText.text = "LVL " + _batUpgradeLvl;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();

    User user = UserManager._pInstance._pUser;
    BatData weaponData = WeaponManager._pInstance._pBatData;
    float damage = weaponData._currBatDamage + ((float)weaponData._currBatDamage * 0.03f);
    LootLockerManager._pInstance.SubmitPower(user._id, true, true, false, damage);
  }

  private void RefreshUI(bool updateText = true) {
    // just refresh text
    if (updateText) {
      OnShowScreen();
      return;
    }

    // upgrade bat and refresh
    BatData batData = WeaponManager._pInstance._pBatData;
    _batImg.sprite = batIcons[batData._elementType.GetHashCode()];

    int batUpgradeCost = _costForLevel[batData._pUpgradeLevel];

    int damage = batData._currBatDamage;
    float oldElementalAttack = batData._currElementalAttack;

    if (_batUpgradeLvl < 48) {
      _damageText.text = ApiHelper.FormatNumber(damage, 0) + " <color=green>" + ApiHelper.FormatNumber((float)damage * 0.01f, 1) +"</color>"
        + "\n" + (int)(oldElementalAttack * 100f) + "% <color=green>" + (int)(oldElementalAttack * 0.01f * 100f) + "%</color>";
    } else {
      _damageText.text = ApiHelper.FormatNumber(damage, 0) + "\n" + (int)(oldElementalAttack * 100f) + "%";
    }

    _levelText.text = "LVL " + _batUpgradeLvl;
  }

  private void Save() {
    string prefsName = "RatKing_ArmoryUpgrade_Lvl";
    PlayerPrefsWrapper.SetInt(prefsName, _batUpgradeLvl);
  }

  private void Load() {
    string prefsName = "RatKing_ArmoryUpgrade_Lvl";
    _batUpgradeLvl = PlayerPrefsWrapper.GetInt(prefsName, 0);
  }

  private bool UpgradeWeapon() {
    if (ShopManager._pInstance == null) {
      return false;
    }

    if (_batUpgradeLvl < 48) {
      bool upgraded = ShopManager._pInstance.UpgradeWeapon();
      if (upgraded) {
        ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.COIN_LARGE_JINGLE);
        StartCoroutine(UpgradeBatAnim());
      }
      return upgraded;

    } else {
      // maxed
      ShopManager._pInstance.UpgradeWeapon();
      ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.COIN_LARGE_JINGLE);
      StartCoroutine(UpgradeBatAnim());
      return true;
    }
  }

  private IEnumerator UpgradeBatAnim() {
    yield return new WaitForSeconds(0.5f);
    _batUpgradeLvl += 1;
    RefreshUI();

    if (_upgradeFX != null) {
      if (_fx != null) _fx.SetActive(false);

      _fx = _upgradeFX.gameObject;
      _fx.transform.localScale = Vector3.zero;
      _fx.transform.DOScale(1f, 0.25f);
      GameObject obj = _upgradeButtonObj.gameObject;
      obj.transform.localScale = Vector3.one;
      obj.transform.DOScale(1.1f, 0.1f).SetLoops(8, LoopType.Yoyo).
        OnStepComplete(() => ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.COIN_JINGLE)).
        OnComplete(() => _fx.SetActive(false));
    }
  }
}
