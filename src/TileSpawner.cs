/*
 * Turns a placeholder spawner tile into a building chosen from the GameManager blueprint lists.
 * ChooseTileTypes picks one allowed blueprint at random for each building kind and records its
 * tile type. SpawnTile resolves the blueprint for a kind and type, copies its resource costs
 * scaled by the raft cost multiplier, and instantiates the prefab in the old tile's place.
 * CreateNewTileFromOld then passes the old tile's save key and GameManager references to the new
 * one, destroys the old tile and initialises the building's parts. A blueprint is allowed only
 * when it has no attributes, has no workbench cost, or has been bought at the workbench.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class TileSpawner : MonoBehaviour
{
	private void Awake()
	{
		_tile = GetComponent<Tile>();
	}

	public void ChooseTileTypes()
	{
		// One allowed blueprint is offered for each kind of building.
		_movementTileBlueprint = ChooseBlueprint(SpawnType.Movement);
		_defenceTileBlueprint = ChooseBlueprint(SpawnType.Defence);
		_collectionTileBlueprint = ChooseBlueprint(SpawnType.Collection);
		// A kind with no allowed blueprint keeps a null blueprint and reports Blank as its type.
		_movementTileType = _movementTileBlueprint != null ? _movementTileBlueprint._pTileType : TileType.Blank;
		_defenceTileType = _defenceTileBlueprint != null ? _defenceTileBlueprint._pTileType : TileType.Blank;
		_collectionTileType = _collectionTileBlueprint != null ? _collectionTileBlueprint._pTileType : TileType.Blank;
	}

	public GameManager.BlueprintParams BlueprintFromSpawnType(TileSpawner.SpawnType spawnType)
	{
		switch (spawnType)
		{
			case SpawnType.Movement:
				return _movementTileBlueprint;
			case SpawnType.Defence:
				return _defenceTileBlueprint;
			case SpawnType.Collection:
				return _collectionTileBlueprint;
		}
		// None, All and any other value have no offered blueprint.
		return null;
	}

	public List<GameManager.BlueprintParams> AllBlueprintsFromSpawnType(TileSpawner.SpawnType spawnType)
	{
		// Any kind other than Movement or Defence, None and All included, reads the collection
		// list; FindAll returns a new list, so callers never change the shared GameManager list.
		List<GameManager.BlueprintParams> blueprints = spawnType == SpawnType.Movement ? GameManager._pMovementTiles : (spawnType == SpawnType.Defence ? GameManager._pDefenceTiles : GameManager._pCollectionTiles);
		return blueprints.FindAll(blueprint => IsBluePrintAllowed(blueprint._pWorkbenchAttributes));
	}

	public void SpawnTile(TileSpawner.SpawnType spawnType, TileSpawner.TileType tileType, Tile spawnTile, bool unlocked = false)
	{
		// The blueprint offered for the kind, or any allowed one of the tile type asked for.
		GameManager.BlueprintParams blueprint = BlueprintFromSpawnType(spawnType);
		// A type mismatch, such as asking for a Claw when a Magnet was offered, falls back to
		// searching every allowed blueprint of that kind.
		if (blueprint == null || blueprint._pTileType != tileType)
			blueprint = AllBlueprintsFromSpawnType(spawnType).Find(b => b._pTileType == tileType);
		if (blueprint == null)
		{
			Debug.LogError(DEBUG_LOG_PREFIX + "No blueprint for " + spawnType + " " + tileType);
			return;
		}

		Transform spawnTrans = spawnTile.transform;
		// The new building takes the old tile's position, rotation and parent.
		GameObject tileSpawned = Instantiate(blueprint._prefab, spawnTrans.position, spawnTrans.rotation, spawnTrans.parent);
		Tile.ResourceRequirement[] tileResources = new Tile.ResourceRequirement[blueprint._resources.Length];
		for (int i = 0; i < tileResources.Length; ++i)
		{
			// Costs are rounded to whole units after scaling; a base of 10 with a multiplier of
			// 1.5 becomes 15.
			tileResources[i] = new Tile.ResourceRequirement { _resourceType = blueprint._resources[i]._resourceType, _amount = Mathf.RoundToInt(blueprint._resources[i]._amount * GameManager.GetTileCostMultiplierForRaft()) };
		}
		CreateNewTileFromOld(spawnTile, tileSpawned, unlocked, tileResources, spawnType);
	}

	private void CreateNewTileFromOld(Tile spawnTile, GameObject tileSpawned, bool unlocked, Tile.ResourceRequirement[] tileResources, TileSpawner.SpawnType spawnType)
	{
		// The building takes the old tile's place, and its save key, then the old tile goes.
		Tile newTile = tileSpawned.GetComponent<Tile>();
		// The save key and blueprint data are set before Initialise so that it runs with them.
		newTile.SetSaveKey(spawnTile._pSaveKey);
		newTile.SetSpawnedFromBluePrint(spawnType, tileResources);
		newTile.Initialise(false);
		// GameManager's reference moves to the new tile before the old one is destroyed.
		GameManager.UpdateTileRef(spawnTile, newTile, spawnType, newTile._pTileType);
		// Unlocks only when asked to and when Initialise has not already left the tile unlocked.
		if (unlocked && !newTile._pIsUnlocked)
			newTile.Unlock(false);
		newTile.SpawnFX();
		// Unity defers the destruction to the end of the frame, so the old object still exists
		// during the calls below.
		Destroy(spawnTile.gameObject);

		foreach (Claw claw in tileSpawned.GetComponentsInChildren<Claw>())
			claw.Initialise();
		foreach (Magnet magnet in tileSpawned.GetComponentsInChildren<Magnet>())
			magnet.Initialise();
		foreach (HBDTrap trap in tileSpawned.GetComponentsInChildren<HBDTrap>())
			trap.Initialise();
		foreach (LeafPile pile in tileSpawned.GetComponentsInChildren<LeafPile>())
			pile.Initialise();
		foreach (JetEngine engine in tileSpawned.GetComponentsInChildren<JetEngine>())
			engine.Initialise();
		foreach (TreeWoodSpawner tree in tileSpawned.GetComponentsInChildren<TreeWoodSpawner>())
			tree.Initialise();

		// Only spawners with this flag set make GameManager set up purchasing for the stage again.
		if (ShouldSetupPurchasingForStage_OnSpawn)
			GameManager.SetupPurchasingForStage();
	}

	private bool IsBluePrintAllowed(Tile.BlueprintAttributes blueprintAttributes)
	{
		// Blueprints with a workbench cost must first be bought at the workbench.
		return blueprintAttributes == null || blueprintAttributes._workbenchCost == 0 || ScreenOverlayWorkbench.IsBluePrintPurchased(blueprintAttributes._workbenchName);
	}

	private GameManager.BlueprintParams ChooseBlueprint(SpawnType spawnType)
	{
		List<GameManager.BlueprintParams> blueprints = AllBlueprintsFromSpawnType(spawnType);
		// With int bounds, Random.Range excludes the upper bound, so each allowed blueprint is
		// equally likely; an empty list gives null.
		return blueprints.Count == 0 ? null : blueprints[Random.Range(0, blueprints.Count)];
	}

	private const string DEBUG_LOG_PREFIX = "[TileSpawner] ";

	[SerializeField]
	private Image _spawnerIconImg;

	private Tile _tile;

	public TileSpawner.TileType _movementTileType;

	public TileSpawner.TileType _defenceTileType;

	public TileSpawner.TileType _collectionTileType;

	public GameManager.BlueprintParams _movementTileBlueprint;

	public GameManager.BlueprintParams _defenceTileBlueprint;

	public GameManager.BlueprintParams _collectionTileBlueprint;

	public Tile _linkedTile;

	public bool ShouldSetupPurchasingForStage_OnSpawn;

	public enum SpawnType
	{
		None,
		Movement,
		Defence,
		Collection,
		All
	}

	public enum TileType
	{
		Blank,
		Wheel,
		Armory,
		Claw,
		JetEngine,
		HPDTrap,
		LeafPile,
		Magnet,
		Treadmill,
		Tree,
		WoodFarm,
		MetalFarm
	}
}
