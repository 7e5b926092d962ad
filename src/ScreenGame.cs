/*
 * Drives the gameplay HUD: coin and helper counts, a row of pooled resource slots, and arrows
 * pointing at helpers and zombies. Manager events are subscribed in OnNewScreensRegistered and
 * dropped in OnDestroy, and they update the counts and slots. Game-state changes show or hide the
 * content through ToggleContent, which also rebuilds the WOOD, METAL and ROPE slots from the
 * resource store. _slotRefs maps each resource type to its live slot and must stay in step with
 * the slot pool. While the content is active, Update repositions one indicator per target each
 * frame. Two static helpers turn a world position into a camera-relative direction and clamp it to
 * the screen border.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static GlobalDefines;
using TMPro;
using DG.Tweening;

public class ScreenGame : ScreenBase<ScreenGame>
{
    private const string DEBUG_LOG_PREFIX = "[ScreenGame] ";

    [SerializeField] PrefabPool _resourceSlotPool;
    [SerializeField] RectTransform _resourceSlotRoot;

    [SerializeField] TMP_Text _coinAmount;
    [SerializeField] RectTransform _coinsRect;

    [SerializeField] TMP_Text _helpersAmount;
    [SerializeField] RectTransform _helpersRect;

    [SerializeField] RectTransform _indicatorPanel;
    [SerializeField] GameObject _content;
    [SerializeField] GameObject _helperCountObj;
    
    [SerializeField] RectTransform[] _helperIndicators;

    [SerializeField] UnityEngine.UI.Image _currencyIcon;
    [SerializeField] UnityEngine.Sprite _helperSprite;

    private ResourceSlot _tmpSlot;
    private GameObject _tmpObj;
    /// <summary>
    /// Holds at most one slot per resource type. Every entry is a slot taken from
    /// _resourceSlotPool, and RemoveSlot drops the entry before handing the slot back.
    /// </summary>
    private Dictionary<GlobalDefines.EResourceType, ResourceSlot> _slotRefs = new Dictionary<GlobalDefines.EResourceType, ResourceSlot>();
    /// <summary>
    /// Reused on every call by GetIndicatorTargets, which returns this same instance, so a caller
    /// must not keep it past the next call.
    /// </summary>
    private readonly List<CharacterBase> _indicatorTargets = new List<CharacterBase>();

    public Vector3 _pCoinPosition => _coinsRect.position;
    public bool _pContentVisible => _content.activeInHierarchy;

    protected override void Update()
    {
        base.Update();
        // Indicators are only refreshed while the content is active.
        if (_content.activeSelf == false) return;

        UpdateHelperIndicators();
    }

    public override void OnNewScreensRegistered()
    {
        // Each handler added here is removed again in OnDestroy; the ScreenLayerEffects
        // registration has no matching step there.
        GameManager._OnHelpersChanged += OnHelpersChanged;
        ResourceManager._OnResourceChanged += OnResourceChanged;
        CurrencyManager._OnCoinValueChanged += OnCoinValueChanged;
        GameManager._OnGameStateChanged += OnGameStateChanged;
        ScreenLayerEffects.Instance.RegisterScreen(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager._OnHelpersChanged -= OnHelpersChanged;
        ResourceManager._OnResourceChanged -= OnResourceChanged;
        CurrencyManager._OnCoinValueChanged -= OnCoinValueChanged;
        GameManager._OnGameStateChanged -= OnGameStateChanged;
    }

    public void UpdateResourceSlots()
    {
        // Only types with a positive stored amount are yielded, and types that already have a slot
        // are skipped. Calling this again therefore adds only missing slots and never refreshes
        // the amounts of existing ones.
        var rates = GetResourceAmounts();

        foreach (var rate in rates)
        {
            if (HasResourceSlot(rate.ResourceType)) continue;

            CreateNewSlot(rate.ResourceType, rate.Amount);
        }
    }

    public ResourceSlot CreateNewSlot(GlobalDefines.EResourceType resourceType, int initialAmount)
    {
        var go = _resourceSlotPool.TakeFromPool();
        go.transform.SetParent(_resourceSlotRoot);
        go.transform.localScale = Vector3.one;

        var slot = go.GetComponent<ResourceSlot>();
        var icon = GameManager._pInstance.GetResourceIcon(resourceType);
        slot.Setup(icon, initialAmount);
        // Dictionary.Add throws if the type already has a slot, which is why callers check
        // HasResourceSlot first.
        _slotRefs.Add(resourceType, slot);
        return slot;
    }

    public bool HasResourceSlot(GlobalDefines.EResourceType resourceType)
    {
        return _slotRefs.TryGetValue(resourceType, out var slot);
    }

    public Vector3 GetSlotPosition(GlobalDefines.EResourceType resourceType)
    {
        // Without a slot the caller gets the slot root, where the type's slot will appear.
        if (HasResourceSlot(resourceType) == false)
        {
            return _resourceSlotRoot.position;
        }

        var slot = _slotRefs[resourceType];
        return slot._pPosition;
    }

    public void PulseInventorySlot(GlobalDefines.EResourceType resourceType)
    {
        // ToggleContent rebuilds the WOOD, METAL and ROPE slots from the store, so the slot found
        // below is the fresh one.
        ToggleContent(true);
        // After the rebuild, a type lacks a slot only when its stored amount is not positive. In
        // that case nothing bounces and only the coin text is redrawn.
        var has = _slotRefs.TryGetValue(resourceType, out var slot);
        if (has)
        {
            // The slot prefab needs a ReactBounce component; without one, GetComponent returns
            // null here.
            var bounce = slot.GetComponent<ReactBounce>();
            bounce.Bounce();
        }
        else
        {
            OnCoinValueChanged(0);
        }

        // The shared icon ends up showing whichever sprite the last pulse set: the coin sprite
        // here and in PulseCoins, the helper sprite in PulseHelpers.
        _currencyIcon.sprite = GetCurrencySprite();
        _currencyIcon.SetNativeSize();
    }

    public void PulseCoins()
    {
        ToggleContent(true);
        // Redraws the coin count straight from CurrencyManager; the handler ignores the zero
        // delta.
        OnCoinValueChanged(0);

        var bounce = _coinsRect.GetComponent<ReactBounce>();
        bounce.Bounce();

        _currencyIcon.sprite = GetCurrencySprite();
        _currencyIcon.SetNativeSize();
    }

    public void PulseHelpers()
    {
        ToggleContent(true);
        OnHelpersChanged();

        var bounce = _helpersRect.GetComponent<ReactBounce>();
        bounce.Bounce();

        _currencyIcon.sprite = GetHelperSprite();
        _currencyIcon.SetNativeSize();
    }

    public void ToggleContent(bool isActive)
    {
        _content.SetActive(isActive);
        // These removals run on both show and hide; on show the slots are rebuilt from the store,
        // since changes made while hidden were dropped.
        RemoveSlot(EResourceType.WOOD);
        RemoveSlot(EResourceType.METAL);
        RemoveSlot(EResourceType.ROPE);
        if (isActive) UpdateResourceSlots();
    }

    public Sprite GetCurrencySprite()
    {
        return GameManager._pInstance.GetCurrencyIcon(ECurrencyType.COIN);
    }

    public Sprite GetHelperSprite()
    {
        return _helperSprite;
    }

    protected override void OnShowScreen()
    {
        base.OnShowScreen();
        OnCoinValueChanged(0);
        OnHelpersChanged();
        // Content is shown only in the gameplay states listed in IsGameplay and is hidden in every
        // other state.
        ToggleContent(IsGameplay(GameManager._pGameState));
    }

    private void OnGameStateChanged(GameManager.EGameState state)
    {
        ToggleContent(IsGameplay(state));
    }

    /// <summary>
    /// The states in which the player plays on the raft or a safe area.
    /// </summary>
    private static bool IsGameplay(GameManager.EGameState state)
    {
        return state == GameManager.EGameState.MOVE_RAFT || state == GameManager.EGameState.SAFE_HAVEN || state == GameManager.EGameState.RESUME_LEVEL
            || state == GameManager.EGameState.RESUME_SAFE_AREA || state == GameManager.EGameState.HOME_SAFE_AREA;
    }

    private void OnCoinValueChanged(int delta)
    {
        var coins = CurrencyManager._pCoins;
        _coinAmount.text = $"x{coins}";
    }

    private void OnHelpersChanged()
    {
        // A null helper list counts as zero helpers.
        var helpers = GameManager._pHelpersOnRaft != null ? GameManager._pHelpersOnRaft.Count : 0;
        _helpersAmount.text = $"x{helpers}";
    }

    private void RemoveSlot(EResourceType resourceType)
    {
        // TryGetValue leaves slot null when the key is absent, so the single null check covers
        // both a missing key and a null entry.
        _slotRefs.TryGetValue(resourceType, out var slot);

        if (slot == null) return;

        _slotRefs.Remove(resourceType);
        _resourceSlotPool.ReturnToPool(slot);
    }

    private void UpdateHelperIndicators()
    {
        // Indicator i follows target i of GetIndicatorTargets. Extra indicators are hidden, and
        // targets beyond the array length get no indicator. The counter object turns on once any
        // target is reached in the loop, even if that target's indicator is then hidden for being
        // behind the camera.
        var viewport = GetComponent<RectTransform>();
        _helperCountObj.SetActive(false);

        var enemies = GetIndicatorTargets();
        int afflicted = 0;

        for (int i = 0; i < _helperIndicators.Length; i++)
        {
            var e = i < enemies.Count ? enemies[i] : null;

            if (e == null || i >= enemies.Count)
            {
                var arrow = _helperIndicators[i];
                arrow.gameObject.SetActive(false);
                continue;
            }

            // pull the indicator and its image
            RectTransform r = _helperIndicators[i];
            var rImage = r.GetComponent<UnityEngine.UI.Image>();

            afflicted++;
            _helperCountObj.SetActive(true);

            // the target's world-space position
            Vector3 projectedWorld = e.transform.position;

            // convert into viewport coordinates (0..1)
            Vector3 viewportPos3 = Camera.main.WorldToViewportPoint(projectedWorld);
            // A negative z means the target is behind the camera, so its indicator is hidden.
            if (viewportPos3.z < 0f)
            {
                r.gameObject.SetActive(false);
                continue;
            }

            // clamp to 0..1 with small padding
            const float pad = 0.05f;
            float vx = Mathf.Clamp01(viewportPos3.x);
            float vy = Mathf.Clamp01(viewportPos3.y);
            Vector3 clamped = new Vector3(vx, vy, 0f);

            // The clamped 0..1 point is scaled by this screen's rect size, so (1, 0.4) on a
            // 1920x1080 rect lands at (1920, 432). Targets that are off screen therefore stick to
            // the nearest edge.
            Vector3 screenPosPx = new Vector3(
                clamped.x * viewport.rect.width,
                clamped.y * viewport.rect.height,
                0f
            );

            // apply in local space of your indicator panel
            r.localPosition = screenPosPx;

            // The arrow's up axis points from the screen centre towards the target.
            Vector3 myFace = new Vector3(viewportPos3.x - 0.5f, viewportPos3.y - 0.5f, 0.0f);
            // Example: a target at viewport (1.3, 0.4) gives myFace (0.8, -0.1), so the arrow
            // points right and slightly down.
            Quaternion look = Quaternion.LookRotation(Vector3.forward, myFace);
            r.localRotation = look;

            bool onScreen = viewportPos3.z >= 0.0f;
            // The arrow image shows only when the target lies within pad (0.05) of an edge or
            // beyond it. At viewport x 0.97, 0.97 + 0.05 > 1, so the image shows. A centred target
            // keeps the object active but its image hidden.
            bool isOffscreen = onScreen == false || (viewportPos3.x - pad < 0f || viewportPos3.x + pad > 1f || viewportPos3.y - pad < 0f || viewportPos3.y + pad > 1f);
            r.gameObject.SetActive(true);
            rImage.enabled = isOffscreen;
        }
    }

    /// <summary>
    /// The characters the indicators follow: the helpers on the raft, then the zombies.
    /// </summary>
    private List<CharacterBase> GetIndicatorTargets()
    {
        _indicatorTargets.Clear();
        if (GameManager._pHelpersOnRaft != null) _indicatorTargets.AddRange(GameManager._pHelpersOnRaft);
        if (ZombieManager._pInstance != null) _indicatorTargets.AddRange(ZombieManager._pInstance._pZombies);
        return _indicatorTargets;
    }

    /// <summary>
    /// Each resource type of which the store holds some, with the amount held.
    /// </summary>
    private static IEnumerable<(GlobalDefines.EResourceType ResourceType, int Amount)> GetResourceAmounts()
    {
        // Walks each enum value from WOOD up to, but not including, NUM_RESOURCES, so the types
        // must be numbered contiguously. The iterator is lazy and reads ResourceManager again on
        // every enumeration.
        for (var type = GlobalDefines.EResourceType.WOOD; type < GlobalDefines.EResourceType.NUM_RESOURCES; type++)
        {
            var amount = ResourceManager.GetResourceAmount(type);
            if (amount > 0) yield return (type, amount);
        }
    }

    private void OnResourceChanged(GlobalDefines.EResourceType resourceType, int delta)
    {
        if (_content.activeSelf == false) return;

        // The delta is unused; the slot shows the amount held in the store.
        (GlobalDefines.EResourceType ResourceType, int Amount) rate = default;

        // A type with a zero stored amount is not yielded, so rate keeps its default Amount of 0.
        // For example, WOOD dropping from 3 to 0 leaves Amount 0, and the slot is removed below.
        var rates = GetResourceAmounts();
        foreach (var r in rates)
        {
            if (r.ResourceType != resourceType) continue;
            rate = r;
            break;
        }

        if (HasResourceSlot(resourceType) == false)
        {
            // Slots appear only for a positive amount and are removed once it drops to zero or
            // below.
            if (rate.Amount > 0)
            {
                CreateNewSlot(resourceType, rate.Amount);
            }

            return;
        }

        if (rate.Amount <= 0)
        {
            RemoveSlot(resourceType);
            return;
        }

        var slot = _slotRefs[resourceType];
        slot.Refresh(rate.Amount);
    }

    public static Vector2 WorldToScreenPointProjected(Camera camera, Vector3 worldPos)
    {

        // Returns the direction to the target projected onto the camera's screen plane, with x
        // along the camera's left and y along its up. Because toTarget is a unit vector, each
        // component lies in -1..1. A target straight ahead gives (0, 0), and one directly to the
        // camera's left gives (1, 0) at any distance.
        Vector3 toTarget = Vector3.Normalize(worldPos - camera.transform.position);

        // Get camera Vectors
        Vector3 up = camera.transform.up;
        Vector3 left = Vector3.Cross(camera.transform.forward, up).normalized;

        Vector3 targetV = Vector3.ProjectOnPlane(toTarget, camera.transform.forward);

        float x = Vector3.Dot(left, targetV);
        float y = Vector3.Dot(up, targetV);

        return new Vector2(x, y);
    }

    public static Vector3 ScreenPointEdgeClamp(Vector2 screenPos, float edgeBuffer, out float angleDeg, out bool onScreen)
    {
        // The input is centred, -1..1 per axis as WorldToScreenPointProjected gives it: halved,
        // the inside test accepts -0.5..0.5, which then spans the full screen; (0, 0) gives the
        // screen centre.
        screenPos *= 0.5f;
        var x = screenPos.x;
        var y = screenPos.y;

        bool inside = Mathf.Abs(x) <= 0.5f && Mathf.Abs(y) <= 0.5f;

        onScreen = inside;
        if (!inside)
        {
            // Work out an angle that is constant with the rectangle
            angleDeg = Mathf.Atan2(y, x) * Mathf.Rad2Deg;

            Vector2 dif;
            if (x > 0.0f)
            {
                dif = new Vector2(x, y);
            }
            else
            {
                dif = new Vector2(x, y);
            }


            // The point is scaled so its larger component is exactly 0.5, which places it on the
            // screen border. Input (3, 1) halves to (1.5, 0.5), is scaled by 1/3 to (0.5, 0.167),
            // and ends two-thirds up the right edge with angleDeg of about 18.4.
            Vector2 boundPoint = dif * (0.5f / Mathf.Max(Mathf.Abs(dif.x), Mathf.Abs(dif.y)));

            screenPos = boundPoint;
        }
        else
        {
            // Project a zero-distance point to the same spot
            angleDeg = Mathf.Atan(y / x);
            if (x < 0)
            {
                angleDeg += Mathf.PI;
            }

            angleDeg *= Mathf.Rad2Deg;
        }

        // Shifts the centred -0.5..0.5 range to 0..1, then scales it to pixels using the screen
        // size.
        screenPos.x += 0.5f;
        screenPos.y += 0.5f;
        screenPos.x *= Screen.width;
        screenPos.y *= Screen.height;

        return new Vector3(screenPos.x, screenPos.y, 0.0f);
    }
}
