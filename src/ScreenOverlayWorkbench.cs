/*
 * Lists the workbench blueprints unlocked for the three spawn types as scrollable items cloned
 * from a template. Items are rebuilt on show and whenever the static UpdateBlueprints is called
 * while the screen is showing, and are destroyed on exit. While shown, the screen listens to the
 * player's tile-changed event and closes when it fires; the subscription is dropped on exit and on
 * destroy. Each frame, Update eases the scroll view toward a target position until it gets there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlayWorkbench : ScreenBase<ScreenOverlayWorkbench> {
    protected override void Update() {
        base.Update();
        UpdateScrollView();
    }

    public void OnBtnPurchase() {
    }

    public void ToggleFtueHand(bool isActive) {
        _ftueHand.SetActive(isActive);
    }

    public static void UpdateBlueprints() {
        // Callable from anywhere without a reference; it does nothing when there is no instance or
        // the screen is hidden, since the items are built on show anyway.
        if (Instance != null && Instance._pIsShowing) {
            Instance.PopulateWorkbenchWithBlueprints(GetWorkbenchBlueprints());
        }
    }

    protected override void OnShowScreen() {
        base.OnShowScreen();
        PopulateWorkbenchWithBlueprints(GetWorkbenchBlueprints());
        // The list starts at its top.
        _targetScrollFrac = 1f;
        _targetScrollFracComplete = false;
        // Paired with the removals in OnExitScreen and OnDestroy.
        Player._OnTileChanged += OnPlayerTileChanged;
    }

    private void UpdateScrollView() {
        if (_targetScrollFracComplete) {
            return;
        }

        // SmoothDamp with a 0.1 second smooth time; _targetScrolVel keeps the velocity between
        // frames. Example: from 0 toward a target of 1, the position rises a little each frame.
        float frac = Mathf.SmoothDamp(_scrollRect.verticalNormalizedPosition, _targetScrollFrac, ref _targetScrolVel, 0.1f);
        // Once within 0.001 of the target, the position is set exactly and easing stops until the
        // next show clears the flag.
        _targetScrollFracComplete = Mathf.Abs(frac - _targetScrollFrac) < 0.001f;
        _scrollRect.verticalNormalizedPosition = _targetScrollFracComplete ? _targetScrollFrac : frac;
    }

    /// <summary>
    /// One item, copied from the item template, per blueprint, in place of those shown before.
    /// </summary>
    private void PopulateWorkbenchWithBlueprints(List<Tile.BlueprintAttributes> blueprints) {
        // Old items are removed first so repeated calls do not stack duplicates.
        ClearBlueprintItems();
        foreach (Tile.BlueprintAttributes blueprint in blueprints) {
            GameObject itemObj = Instantiate(_blueprintItemBaseObj, _scrollListTransform);
            itemObj.SetActive(true);
            itemObj.GetComponent<WorkbenchItem>().Setup(blueprint);
            _blueprintItems.Add(itemObj);
        }
    }

    public static bool IsBluePrintPurchased(string bluePrintName) {
        // A blueprint counts as purchased only when its saved key, the purchased prefix plus its
        // name, holds 1; a missing key reads as 0.
        return PlayerPrefs.GetInt(GlobalDefines.SK_WORKBENCH_PURCHASED_PREFIX + bluePrintName, 0) == 1;
    }

    protected override void OnExitScreen() {
        base.OnExitScreen();
        Player._OnTileChanged -= OnPlayerTileChanged;
        ClearBlueprintItems();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Unloaded while showing: the player's static event lets go of it too.
        Player._OnTileChanged -= OnPlayerTileChanged;
    }

    public void OnBtnClose() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        HideScreen();
    }

    /// <summary>
    /// The workbench closes when the player steps off its tile.
    /// </summary>
    private void OnPlayerTileChanged() {
        if (_pIsShowing) {
            HideScreen();
        }
    }

    /// <summary>
    /// The blueprints the workbench offers, of every kind of building.
    /// </summary>
    private static List<Tile.BlueprintAttributes> GetWorkbenchBlueprints() {
        // Items appear in the list in this order: movement, then defence, then collection
        // blueprints.
        List<Tile.BlueprintAttributes> blueprints = new List<Tile.BlueprintAttributes>();
        blueprints.AddRange(GameManager.GetUnlockedWorkbenchBlueprintsForType(TileSpawner.SpawnType.Movement));
        blueprints.AddRange(GameManager.GetUnlockedWorkbenchBlueprintsForType(TileSpawner.SpawnType.Defence));
        blueprints.AddRange(GameManager.GetUnlockedWorkbenchBlueprintsForType(TileSpawner.SpawnType.Collection));
        return blueprints;
    }

    private void ClearBlueprintItems() {
        // Destroy takes effect at frame end, but the list is cleared at once, so the next populate
        // starts from an empty list.
        foreach (GameObject itemObj in _blueprintItems) {
            Destroy(itemObj);
        }
        _blueprintItems.Clear();
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayWorkbench] ";

    [SerializeField]
    private CanvasGroup _panelCanvas;

    [SerializeField]
    private GameObject _ftueHand;

    [SerializeField]
    private GameObject _blueprintItemBaseObj;

    [SerializeField]
    private Transform _scrollListTransform;

    [SerializeField]
    private ScrollRect _scrollRect;

    private float _targetScrollFrac;

    private float _targetScrolVel;

    private bool _targetScrollFracComplete;

    private readonly List<GameObject> _blueprintItems = new List<GameObject>();
}
