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


    void Start()
    {
        _tickObj.SetActive(false);
        _purchaseObj.SetActive(false);
        _watchAdObj.SetActive(false);

        // Subscribed here; any blueprint purchase hides this item's parent.
        GameEvents.Ins._blueprintPurchased += OnBlueprintPurchased;
    }

    void Update()
    {
        // Re-checked every frame so the buy button follows the resource count.
        bool canBuy = ResourcesManager.Ins._pCurrentPickupsCollected >= RulesMaker.Ins._pCurrentBlueprintLeft.cost;
        _purchaseObj.SetActive(canBuy);
    }
    public void TryPurchaseBluePrint()
    {
        if (ResourcesManager.Ins._pCurrentPickupsCollected >= RulesMaker.Ins._pCurrentBlueprintLeft.cost)
        {
            RulesMaker rulesMaker = RulesMaker.Ins;
            // Under the check above this adds zero or less, e.g. cost 10 with 14 collected adds
            // -4.
            rulesMaker.ProgressInRevolutions += (rulesMaker._pCurrentBlueprintLeft.cost - ResourcesManager.Ins._pCurrentPickupsCollected);
            ResourcesManager.
                Ins.
                TakeResourcesFromPickups(
                    RulesMaker.Ins._pCurrentBlueprintLeft.cost);
        }
    }

    public void TryPurchaseViaRV()
	{
        // Only sets the ad flags.
        _isWatchingAd = true;
        _waitForPurchaseAdToBeReady = true;
	}

    public void ToggleFtueHand(bool isActive)
    {
        _ftueHand.SetActive(isActive);
    }

    void OnBlueprintPurchased()
    {
        this.transform.parent.gameObject.SetActive(false);
        // Cost is read before ResetBlueprintProgress runs.
        ResourcesManager.Ins._currentPickupsCollected -= RulesMaker.Ins._pCurrentBlueprintLeft.cost;
        GameEvents.Ins.ResetBlueprintProgress();
    }
}
