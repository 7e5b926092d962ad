using UnityEngine;
using MapAbstractionLayer;

public class ShopReveal : MonoBehaviour
{
    [SerializeField]
    private GlobalDefines.EResourceType _resourceExchangeType;

    private const string DEBUG_LOG_PREFIX = "[ShopReveal] ";


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PlayerUnit")
        {
            // The unlock is saved only once, and later entries skip it.
            if (Singleton<SaveManager>.Instance.SaveData.ShopReveal == false)
            {
                Singleton<SaveManager>.Instance.SaveData.ShopReveal = true;
                Singleton<SaveManager>.Instance.Save();

                // The component is found by type name, the enum value's name plus
                // "ShopCoinExchange", so renaming either one breaks the lookup.
                var shopExchange = GameObjectUtil.SafeFind("ShopCoinExchange_DAY");
                ((Behaviour) shopExchange.GetComponent(_resourceExchangeType + "ShopCoinExchange"))
                .enabled = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "PlayerUnit")
        {
            // This runs on every exit, even before the unlock.
            var shopExchange = GameObjectUtil.SafeFind("ShopCoinExchange_DAY");
            ((Behaviour) shopExchange.GetComponent(_resourceExchangeType + "ShopCoinExchange"))
            .enabled = false;
        }
    }
}
