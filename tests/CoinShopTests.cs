/*
 * Covers coins and the coin shop in a scene started through InitialisationManager: a dropped coin
 * waits, flies to the player, and is counted, announced and saved; spending clamps at zero; and a
 * revealed shop trades resources for coins a batch at a time. Scene runs before every test step
 * and waits for initialisation, so the managers' starting values are in place.
 */
using UnityEngine;
using Xunit;

public class CoinShopTests : SmallGameTest
{
    private static GameObject CoinPrefab()
    {
        // Each coin carries a _visual transform, an _ftueArrow child and a multiplier of 2, so one
        // collected coin adds 2.
        GameObject prefab = EngineHost.CreatePrefab("Coin");
        Coin coin = prefab.AddComponent<Coin>();
        foreach (string part in new[] { "_visual", "_ftueArrow" })
        {
            var child = new GameObject(part);
            child.transform.SetParent(prefab.transform, false);
            EngineHost.SetField(coin, part, part == "_visual" ? (object)child.transform : child);
        }
        EngineHost.SetField(coin, "_multiplier", 2);
        return prefab;
    }

    private static void Scene(int startCoins, System.Action more = null)
    {
        Load(() =>
        {
            BuildGame(false);
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            Make<CurrencyManager>("CurrencyManager", ("_playerStartCoins", startCoins));
            more?.Invoke();
        });
        // The test fails if initialisation is still unfinished after 10 steps.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
    }

    [Fact]
    public void ADroppedCoinFliesToThePlayerAndIsCountedSpentAndKept()
    {
        Scene(10, () => Make<ObjectPool>("ObjectPool", ("_coinPool", PrefabPool.New(CoinPrefab(), null, 0))));
        Assert.Equal(10, CurrencyManager._pCoins);
        int told = 0;
        System.Action<int> listener = coins => told = coins;
        CurrencyManager._OnCoinValueChanged += listener;
        try
        {
            // Dropped as a killed zombie drops it: near the player, it waits a moment, then is drawn in.
            GameObject coin = ObjectPool.AllocateCoinFromPool(new Vector3(2f, 0f, 0f));
            // The coin at x=2 is near enough to be drawn in; the one at x=9 is not and stays
            // waiting throughout.
            GameObject far = ObjectPool.AllocateCoinFromPool(new Vector3(9f, 0f, 0f));
            EngineHost.StepSeconds(0.3f);
            Assert.Equal(new Vector3(2f, 0f, 0f), coin.transform.position);
            // By 0.8 seconds the near coin is counted: 10 + 2 = 12, passed to the listener and
            // saved under SK_COINS, though it stays visible until its flight ends.
            EngineHost.StepSeconds(0.5f);
            Assert.Equal((12, 12), (CurrencyManager._pCoins, told));
            Assert.Equal(12, PlayerPrefs.GetInt(GlobalDefines.SK_COINS));
            Assert.True(coin.activeSelf);
            EngineHost.StepSeconds(1.1f);
            Assert.False(coin.activeSelf);
            Assert.True(far.activeSelf);
            Assert.Equal(12, CurrencyManager._pCoins);

            // Spending never goes below zero.
            CurrencyManager.DeductCoins(5);
            // Taking 5 from 12 leaves 7; taking 50 from 7 gives 0, not -43.
            Assert.Equal((7, 7), (CurrencyManager._pCoins, told));
            CurrencyManager.DeductCoins(50);
            Assert.Equal(0, CurrencyManager._pCoins);
        }
        finally { CurrencyManager._OnCoinValueChanged -= listener; }

        Assert.Empty(Debug.Errors);

        // The next run starts from the kept balance, even an empty one, not from the start amount.
        PlayerPrefs.Save();
        // After saving and resetting, the start amount of 10 is ignored because a kept balance of
        // 0 exists.
        EngineHost.Reset();
        Scene(10);
        Assert.Equal(0, CurrencyManager._pCoins);
    }

    /// <summary>
    /// Builds a disabled shop for one resource with a speech-bubble sign, a collection point and a
    /// trigger; the shop zone enables it on reveal.
    /// </summary>
    private static SimpleShop Shop(Transform root, GlobalDefines.EResourceType type)
    {
        var sign = new GameObject(type + " sign");
        var bubble = sign.AddComponent<SpeechBubble>();
        foreach (var (f, v) in new (string, object)[] { ("_canvasGroup", sign.AddComponent<CanvasGroup>()), ("_srcImg", new GameObject("I").AddComponent<UnityEngine.UI.Image>()),
            ("_srcText", new GameObject("S").AddComponent<TMPro.TextMeshProUGUI>()), ("_destText", new GameObject("D").AddComponent<TMPro.TextMeshProUGUI>()) })
            EngineHost.SetField(bubble, f, v);
        var point = new GameObject("Collection point").transform;
        SimpleShop shop = Make<SimpleShop>(type + " shop", ("_resourceExchangeType", type), ("_shopSignBubble", bubble), ("_collectionPointTransform", point));
        shop.transform.SetParent(root, false);
        point.SetParent(shop.transform, false);
        sign.transform.SetParent(shop.transform, false);
        shop.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        shop.enabled = false;
        return shop;
    }

    [Fact]
    public void InTheShopZoneResourcesAreTradedForCoinsABatchAtATime()
    {
        SimpleShop wood = null, metal = null;
        Scene(0, () =>
        {
            var root = new GameObject("ShopCoinExchange_DAY").transform;
            root.position = new Vector3(10f, 0f, 0f);
            wood = Shop(root, GlobalDefines.EResourceType.WOOD);
            metal = Shop(root, GlobalDefines.EResourceType.METAL);
            // A unit box scaled by 6 spans x=7 to 13 around the root at x=10, so a player at 7.5
            // is inside the zone.
            var reveal = Make<ShopReveal>("Shop zone", ("_resourceExchangeType", GlobalDefines.EResourceType.WOOD));
            reveal.transform.position = root.position;
            reveal.transform.localScale = Vector3.one * 6f;
            reveal.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        });
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 12);
        ResourceManager.AddResource(GlobalDefines.EResourceType.METAL, 4);
        EngineHost.Step(3);
        // The player at the origin is outside the zone, so nothing is revealed yet.
        Assert.False(ShopReveal._pIsRevealed);

        // Nearing the shop reveals it, for good, and opens its wood exchange.
        Player.transform.position = new Vector3(7.5f, 0f, 0f);
        EngineHost.Step(3);
        Assert.True(ShopReveal._pIsRevealed);
        Assert.True(wood.enabled);
        // The zone's exchange type is WOOD, and only the wood shop opens; no wood is traded yet.
        Assert.False(metal.enabled);
        Assert.Equal(12, Held(GlobalDefines.EResourceType.WOOD));

        // At the counter: 5 wood for 5 coins, again while 5 are left, a batch at a time.
        Player.transform.position = new Vector3(10f, 0f, 0f);
        // At the counter a batch of 5 goes within 0.2 seconds (12 to 7) and a second within 3 more
        // (7 to 2), giving 10 coins; 2 is under a batch, so trading stops.
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(7, Held(GlobalDefines.EResourceType.WOOD));
        EngineHost.StepSeconds(3f);
        Assert.Equal((2, 10), (Held(GlobalDefines.EResourceType.WOOD), CurrencyManager._pCoins));
        Assert.Equal(4, Held(GlobalDefines.EResourceType.METAL));
        GameObject sign = wood.transform.Find("WOOD sign").gameObject;
        Assert.False(sign.activeSelf);

        // Back with too little, the sign shows instead, until a while after leaving.
        Player.transform.position = new Vector3(7.5f, 0f, 0f);
        // Stepping out and back with only 2 wood shows the sign and trades nothing.
        EngineHost.StepSeconds(2.5f);
        Player.transform.position = new Vector3(10f, 0f, 0f);
        EngineHost.StepSeconds(1f);
        Assert.True(sign.activeSelf);
        Assert.Equal((2, 10), (Held(GlobalDefines.EResourceType.WOOD), CurrencyManager._pCoins));
        // Leaving the zone disables the shop, but the sign lingers past 1.5 seconds and is gone by
        // 2.5.
        Player.transform.position = Vector3.zero;
        EngineHost.StepSeconds(1.5f);
        Assert.True(sign.activeSelf);
        Assert.False(wood.enabled);
        EngineHost.StepSeconds(1f);
        Assert.False(sign.activeSelf);
        Assert.Empty(Debug.Errors);
    }
}
