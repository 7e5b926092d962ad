/*
 * Drives one blueprint row of the workbench. Setup fills in the title, cost and icon, and Update
 * shows the buy button, the purchased tick or the ad button each frame from purchase state, coins
 * and ad availability. A purchase with coins or through a rewarded ad ends in
 * OnBlueprintPurchased. That method stores the purchase, plays a sound, shows the purchase card if
 * there is one and refreshes the workbench.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WorkbenchItem : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[WorkbenchItem] ";

    public TMP_Text _titleText;
    public TMP_Text _costText;
    public Image _iconImg;
    public GameObject _purchaseObj;
    public GameObject _tickObj;
    public GameObject _watchAdObj;
    public GameObject _ftueHand;
    bool _isWatchingAd;
    bool _isAdPurchasable;
    bool _waitForPurchaseAdToBeReady;
    public string _adPlacementID;
    Tile.BlueprintAttributes _attributes;

    /// <summary>
    /// Evaluated on every access, so it reflects a purchase as soon as the workbench reports it.
    /// </summary>
    bool _pIsPurchased => ScreenOverlayWorkbench.IsBluePrintPurchased(_attributes._workbenchName);

    /// <summary> Shows the blueprint on this row. </summary>
    public void Setup(Tile.BlueprintAttributes attributes)
    {
        _attributes = attributes;
        _titleText.text = attributes._workbenchName;
        _costText.text = $"{attributes._workbenchCost}";
        _iconImg.sprite = attributes._workbenchIcon;
    }


    void Start()
    {
        // Everything starts hidden; the first Update sets the real state within the same frame.
        _tickObj.SetActive(false);
        _purchaseObj.SetActive(false);
        _watchAdObj.SetActive(false);
    }

    void Update()
    {
        // Re-checked every frame so the buy button follows the coin count.
        bool canBuy = !_pIsPurchased && CurrencyManager._pCoins >= _attributes._workbenchCost;
        _purchaseObj.SetActive(canBuy);
        _tickObj.SetActive(_pIsPurchased);
        // The ad is offered only when the blueprint is unbought, unaffordable with coins, no ad is
        // playing and an ad is available. The next line keeps the button visible while an ad
        // plays.
        _isAdPurchasable = !_pIsPurchased && !canBuy && !_isWatchingAd && ProjectAdFacade.IsRewardVideoAdAvailable(_adPlacementID);
        _watchAdObj.SetActive(_isAdPurchasable || _isWatchingAd);
    }
    public void TryPurchaseBluePrint()
    {
        // The checks are repeated because the coin count may have changed since Update last set
        // the button.
        if (!_pIsPurchased && CurrencyManager._pCoins >= _attributes._workbenchCost)
        {
            CurrencyManager.DeductCoins(_attributes._workbenchCost);
            OnBlueprintPurchased();
        }
    }

    public void TryPurchaseViaRV()
	{
        // The blueprint is bought only if the ad is watched to its reward.
        _isWatchingAd = true;
        _waitForPurchaseAdToBeReady = true;
        ProjectAdFacade.ShowRewardVideoAd(_adPlacementID, rewarded =>
        {
            // Both flags are cleared whether or not the reward was granted, so a skipped ad lets
            // the button return.
            _isWatchingAd = false;
            _waitForPurchaseAdToBeReady = false;
            if (rewarded)
                OnBlueprintPurchased();
        });
	}

    public void ToggleFtueHand(bool isActive)
    {
        _ftueHand.SetActive(isActive);
    }

    void OnBlueprintPurchased()
    {
        // Stored as 1 under the prefix plus the blueprint name, so two blueprints with the same
        // name share one key.
        PlayerPrefs.SetInt(GlobalDefines.SK_WORKBENCH_PURCHASED_PREFIX + _attributes._workbenchName, 1);
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_COIN_SPEND);
        ScreenOverlayBlueprintPurchased card = ScreenOverlayBlueprintPurchased.Instance;
        // The card is optional; without an instance the purchase is still stored and the workbench
        // refreshed.
        if (card != null)
        {
            card._cardTitle.text = _attributes._workbenchName;
            card._cardIcon.sprite = _attributes._workbenchIcon;
            card.ShowScreen();
        }
        ScreenOverlayWorkbench.UpdateBlueprints();
    }
}
