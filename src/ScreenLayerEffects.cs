/*
 * Spawns pooled icons on an effects canvas and flies them from a world position to a UI position.
 * StartMover picks a pool by EMoverType, places the icon at the canvas point over the world
 * position, and starts UIFromToMover.Begin, whose sequence runs the caller's callback on arrival.
 * ReturnToPool must be given the same type so the mover goes back to the pool it came from.
 * OnExitScreen releases everything still spawned from all four pools.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ScreenLayerEffects : ScreenBase<ScreenLayerEffects>
{
    private const string DEBUG_LOG_PREFIX = "[ScreenLayerEffects] ";

    [SerializeField] PrefabPool _woodPool;
    [SerializeField] PrefabPool _metalPool;
    [SerializeField] PrefabPool _ropePool;
    [SerializeField] PrefabPool _coinPool;

    /// <summary>
    /// StartMover accepts only WORLD_TO_UI and returns null for the other two actions.
    /// </summary>
    public enum EMoverAction { WORLD_TO_UI, UI_TO_WORLD, UI_TO_UI }
    /// <summary>
    /// The icon lookup casts these to EResourceType by value, so each must keep the same underlying
    /// value as its resource; COIN takes the coin's icon.
    /// </summary>
    public enum EMoverType { WOOD, METAL, ROPE, COIN }

    public async Task<UIFromToMover> StartMover(Vector3 fromPos, Vector3 toPos, float initialUpVelocity, float initialUpDuration, float speed, float delay, EMoverType moveType, EMoverAction action, System.Action onComplete = null)
    {
        // Only worldspace to uispace is supported
        if(action != EMoverAction.WORLD_TO_UI)
        {
            Debug.LogWarning(DEBUG_LOG_PREFIX + $"Ignoring action: {action}");
            return null;
        }

        GameObject go = null;
        switch (moveType)
        {
            case EMoverType.WOOD: go = _woodPool.TakeFromPool(); break;
            case EMoverType.METAL: go = _metalPool.TakeFromPool(); break;
            case EMoverType.ROPE: go = _ropePool.TakeFromPool(); break;
            case EMoverType.COIN: go = _coinPool.TakeFromPool(); break;
        }

        var cam = Camera.main;
        if (cam == null)
        {
            Debug.LogError(DEBUG_LOG_PREFIX + "No main camera exists?");
            // Without a main camera the mover is still returned, already taken from its pool but
            // neither placed nor started.
            return go.GetComponent<UIFromToMover>();
        }

        var posWorldToScreen = cam.WorldToScreenPoint(fromPos);
        var canvas = GetComponent<Canvas>();
      
        // An overlay canvas needs a null camera for the conversion; every other render mode uses
        // the main camera.
        var compensateForRenderMode = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : cam;
        // Maps the screen point onto the canvas plane, giving a world position the RectTransform
        // can take directly.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.GetComponent<RectTransform>(), posWorldToScreen, compensateForRenderMode, out var screenPos);

        var itemMover = go.GetComponent<UIFromToMover>();
        var icon = moveType == EMoverType.COIN ? GameManager._pInstance.GetCurrencyIcon(GlobalDefines.ECurrencyType.COIN) : GameManager._pInstance.GetResourceIcon((GlobalDefines.EResourceType)moveType);
        itemMover.SetImage(icon);

        var rect = itemMover.GetComponent<RectTransform>();
        rect.SetParent(transform);
        rect.localScale = Vector3.one;
        rect.position = screenPos;

        // toPos is passed on unconverted, so it must already be a position in this canvas's world
        // space, such as ScreenGame.GetSlotPosition or _pCoinPosition returns.
        itemMover.Begin(moveType, screenPos, toPos, speed, delay, initialUpVelocity, initialUpDuration, async () =>
        {
            onComplete?.Invoke();

            await Task.Yield();
        });

        return itemMover;
    }

    public void ReturnToPool(GameObject go, EMoverType type)
    {
        var mover = go.GetComponent<UIFromToMover>();
        if (mover == null)
        {
            Debug.LogError(DEBUG_LOG_PREFIX + $"GameObject doesn't contain required coponent of UIFromToMover?");
            return;
        }

        switch (type)
        {
            case EMoverType.WOOD: _woodPool.ReturnToPool(mover); break;
            case EMoverType.METAL: _metalPool.ReturnToPool(mover); break;
            case EMoverType.ROPE: _ropePool.ReturnToPool(mover); break;
            case EMoverType.COIN: _coinPool.ReturnToPool(mover); break;
        }
    }

    protected override void OnRegisterScreen()
    {
        // Pairs with ScreenGame registering this screen in its OnNewScreensRegistered, so each
        // screen registers the other.
        ScreenGame.Instance.RegisterScreen(this);
    }

    protected override void OnExitScreen()
    {
        _woodPool.ForceReleaseAllSpawned();
        _metalPool.ForceReleaseAllSpawned();
        _ropePool.ForceReleaseAllSpawned();
        _coinPool.ForceReleaseAllSpawned();
    }
}
