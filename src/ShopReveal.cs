/*
 * Marks the shop as found the first time the player enters this trigger, storing that in
 * PlayerPrefs. It turns on the SimpleShop under the ShopCoinExchange_DAY object whose resource
 * type matches this object's when the player enters, and turns it off when the player leaves.
 */
using UnityEngine;

public class ShopReveal : MonoBehaviour
{
    [SerializeField]
    private GlobalDefines.EResourceType _resourceExchangeType;

    private const string DEBUG_LOG_PREFIX = "[ShopReveal] ";
    private const string SK_SHOP_REVEAL = "sk_shrv";

    /// <summary> Whether the player has found the shop, kept in PlayerPrefs. </summary>
    public static bool _pIsRevealed => PlayerPrefs.GetInt(SK_SHOP_REVEAL, 0) == 1;


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == GlobalDefines.TAG_PLAYER)
        {
            // The flag stays set across sessions, so later entries skip this block.
            if (_pIsRevealed == false)
            {
                PlayerPrefs.SetInt(SK_SHOP_REVEAL, 1);
                PlayerPrefs.Save();

                // The exchange is the shop, under ShopCoinExchange_DAY, that buys this resource.
                var shopExchange = GameObject.Find("ShopCoinExchange_DAY");
                GetShopCoinExchange(shopExchange)
                .enabled = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == GlobalDefines.TAG_PLAYER)
        {
            var shopExchange = GameObject.Find("ShopCoinExchange_DAY");
            GetShopCoinExchange(shopExchange)
            .enabled = false;
        }
    }

    SimpleShop GetShopCoinExchange(GameObject shopExchange)
    {
        // Searches inactive children too and returns the first shop whose resource type matches,
        // or null when none does.
        return System.Array.Find(shopExchange.GetComponentsInChildren<SimpleShop>(true), shop => shop._pResourceExchangeType == _resourceExchangeType);
    }
}
