using UnityEngine;

public class ScreenOverlayTileSpawner : ScreenBase<ScreenOverlayTileSpawner> {
    public Tile _pTile { get; set; }

    public TileSpawner _pTileSpawner { get; set; }

    protected override void Update() {
    }

    public void OnEndSpawn() {
    }

    public void OnBtnSpawn() {
    }

    public void SpawnMovementTile() {
    }

    public void SpawnDefenceTile() {
    }

    public void SpawnCollectionTile() {
    }

    public void ClearSpawnOptions() {
    }

    protected override void OnShowScreen() {
    }

    protected override void OnExitScreen() {
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayTileSpawner] ";

    [SerializeField]
    private CanvasGroup _panelCanvas;

    [SerializeField]
    private GameObject _tileSpawnerOption;

    /// <summary>
    /// Not serialized, so it starts at zero on each instance.
    /// </summary>
    private float _showCooldownTime;

    /// <summary>
    /// These panels are not serialized, so they stay null until code assigns them.
    /// </summary>
    private GameObject _collectionPanel;

    private GameObject _defencePanel;

    private GameObject _movementPanel;
}
