using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlayTileAd : ScreenBase<ScreenOverlayTileAd> {
    public Tile _pTile { get; set; }

    protected override void Update() {
    }

    public void OnBtnClose() {
    }

    public void OnBtnWatchAd() {
    }

    protected override void OnShowScreen() {
    }

    protected override void OnExitScreen() {
    }

    private void GiveReward() {
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayTileAd] ";

    /// <summary>
    /// Inspector-assigned, so it stays null if left unset in the scene or prefab.
    /// </summary>
    [SerializeField]
    private Image _adImg;

    [SerializeField]
    private CanvasGroup _panelCanvas;

    [SerializeField]
    private GameObject _adNotReady;

    /// <summary>
    /// Not serialized, so it starts false on every new instance.
    /// </summary>
    private bool _isWatchingAd;
}
