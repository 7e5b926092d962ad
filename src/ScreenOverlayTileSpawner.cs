/*
 * Lets the player choose which kind of building to spawn on a tile. On each show, up to three
 * option buttons are cloned from a template, one for each spawn type the spawner returns a
 * blueprint for. Each option is wired to a method that spawns that type on _pTile and hides the
 * screen. The clones are destroyed on exit and before each rebuild, so only one set exists at a
 * time; _pTile and _pTileSpawner must be set before the screen shows.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScreenOverlayTileSpawner : ScreenBase<ScreenOverlayTileSpawner> {
    public Tile _pTile { get; set; }

    public TileSpawner _pTileSpawner { get; set; }

    protected override void Update() {
        base.Update();
    }

    public void OnEndSpawn() {
        HideScreen();
    }

    public void OnBtnSpawn() {
    }

    // The tile is paid for before its building is chosen, so the building stands built.
    public void SpawnMovementTile() {
        _pTileSpawner.SpawnTile(TileSpawner.SpawnType.Movement, _pTileSpawner._movementTileType, _pTile, true);
        OnEndSpawn();
    }

    public void SpawnDefenceTile() {
        _pTileSpawner.SpawnTile(TileSpawner.SpawnType.Defence, _pTileSpawner._defenceTileType, _pTile, true);
        OnEndSpawn();
    }

    public void SpawnCollectionTile() {
        _pTileSpawner.SpawnTile(TileSpawner.SpawnType.Collection, _pTileSpawner._collectionTileType, _pTile, true);
        OnEndSpawn();
    }

    public void ClearSpawnOptions() {
        // A panel is null when the spawner offered no blueprint for its type, hence the checks;
        // Destroy takes effect at frame end, but the fields are nulled at once.
        if (_movementPanel != null) Destroy(_movementPanel);
        if (_defencePanel != null) Destroy(_defencePanel);
        if (_collectionPanel != null) Destroy(_collectionPanel);
        _movementPanel = _defencePanel = _collectionPanel = null;
    }

    protected override void OnShowScreen() {
        base.OnShowScreen();
        // Clearing first means a second show without an exit does not leave the old options
        // behind.
        ClearSpawnOptions();
        _movementPanel = CreateSpawnOption(TileSpawner.SpawnType.Movement, SpawnMovementTile);
        _defencePanel = CreateSpawnOption(TileSpawner.SpawnType.Defence, SpawnDefenceTile);
        _collectionPanel = CreateSpawnOption(TileSpawner.SpawnType.Collection, SpawnCollectionTile);
    }

    protected override void OnExitScreen() {
        base.OnExitScreen();
        ClearSpawnOptions();
    }

    /// <summary>
    /// An option, copied from the option template beside it, for the building of the kind that the
    /// spawner offers; none when it offers none.
    /// </summary>
    private GameObject CreateSpawnOption(TileSpawner.SpawnType spawnType, UnityAction onSpawn) {
        GameManager.BlueprintParams blueprint = _pTileSpawner.BlueprintFromSpawnType(spawnType);
        // No blueprint for this type means no option and a null panel field.
        if (blueprint == null) return null;

        // The clone is parented beside the template so it lays out with it, and is activated
        // explicitly so it shows even if the template is inactive.
        GameObject optionObj = Instantiate(_tileSpawnerOption, _tileSpawnerOption.transform.parent);
        optionObj.SetActive(true);
        TileSpawnerOption option = optionObj.GetComponent<TileSpawnerOption>();
        option._spawnerIconImg.sprite = blueprint._icon;
        // A new event, so that the option's button calls only its own spawn.
        option._spawnerButton.onClick = new Button.ButtonClickedEvent();
        option._spawnerButton.onClick.AddListener(onSpawn);
        return optionObj;
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayTileSpawner] ";

    [SerializeField]
    private CanvasGroup _panelCanvas;

    [SerializeField]
    private GameObject _tileSpawnerOption;

    private float _showCooldownTime;

    private GameObject _collectionPanel;

    private GameObject _defencePanel;

    private GameObject _movementPanel;
}
