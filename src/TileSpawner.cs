using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class TileSpawner : MonoBehaviour
{
	private void Awake()
	{
	}

	public void ChooseTileTypes()
	{
	}

	public GameManager.BlueprintParams BlueprintFromSpawnType(TileSpawner.SpawnType spawnType)
	{
		return null;
	}

	public List<GameManager.BlueprintParams> AllBlueprintsFromSpawnType(TileSpawner.SpawnType spawnType)
	{
		return null;
	}

	/// <summary>
	/// unlocked is optional and is false unless a caller passes it.
	/// </summary>
	public void SpawnTile(TileSpawner.SpawnType spawnType, TileSpawner.TileType tileType, Tile spawnTile, bool unlocked = false)
	{
	}

	private void CreateNewTileFromOld(Tile spawnTile, GameObject tileSpawned, bool unlocked, Tile.ResourceRequirement[] tileResources, TileSpawner.SpawnType spawnType)
	{
	}

	private bool IsBluePrintAllowed(Tile.BlueprintAttributes blueprintAttributes)
	{
		return default(bool);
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

	/// <summary>
	/// Public fields are serialised, so this value can come from the prefab as well as from code.
	/// </summary>
	public bool ShouldSetupPurchasingForStage_OnSpawn;

	/// <summary>
	/// Unity serialises enum fields by their underlying integer. Reordering or inserting members
	/// changes the meaning of values already saved in scenes and prefabs. Add new members after
	/// All.
	/// </summary>
	public enum SpawnType
	{
		None,
		Movement,
		Defence,
		Collection,
		All
	}

	/// <summary>
	/// The same rule applies here: TileType values are stored as integers, so append new types
	/// after Tree.
	/// </summary>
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
		Tree
	}
}
