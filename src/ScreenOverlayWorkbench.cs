using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlayWorkbench : ScreenBase<ScreenOverlayWorkbench> {
    protected override void Update() {
    }

    public void OnBtnPurchase() {
    }

    public void ToggleFtueHand(bool isActive) {
    }

    /// <summary>
    /// Static, so it can run without an open instance of this screen. It reaches instance fields
    /// only through an instance.
    /// </summary>
    public static void UpdateBlueprints() {
    }

    protected override void OnShowScreen() {
    }

    private void UpdateScrollView() {
    }

    private void PopulateWorkbenchWithBlueprints(List<Tile.BlueprintAttributes> blueprints) {
    }

    public static bool IsBluePrintPurchased(string bluePrintName) {
        return default(bool);
    }

    protected override void OnExitScreen() {
    }

    public void OnBtnClose() {
    }

    private void OnPlayerTileChanged() {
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

    /// <summary>
    /// The scroll state is private and not serialized, so it starts at zero and false on each
    /// instance.
    /// </summary>
    private float _targetScrollFrac;

    private float _targetScrolVel;

    private bool _targetScrollFracComplete;
}
