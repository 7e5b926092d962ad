using System.Collections.Generic;

/// <summary>
/// A plain class, not a MonoBehaviour, so it is created with new rather than attached to a
/// GameObject.
/// </summary>
public class SaveData
{
	// Types
	//-----------------------------

	[System.Serializable]
	public class Data
	{
		/// <summary>
		/// Neither list has an initialiser, so both are null on a freshly constructed Data.
		/// </summary>
		public List<TileSaveData> _levelTileSaveData;

		public List<TileSaveData> _safeAreaTileSaveData;

		public bool _isFtueComplete;

		public int _armoryBatLevel;

		public bool _showFPS;
	}

	[System.Serializable]
	public class TileSaveData
	{
		public string _saveKey;

		public bool _isUnlocked;

		public Tile.ResourceRequirement[] _resources;

		public TileSpawner.SpawnType _blueprintType;

		public TileSpawner.TileType _tileType;

		public bool _spawnedFromBluePrint;
	}

	[System.Serializable]
	public class ClawSaveData
	{
		public string _saveKey;

		public bool _isUnlocked;
	}

	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[SaveData] ";

	private const string SAVE_KEY = "oipraf_sd";

	public Data _data;

	public void ClearLevelTileData()
	{
	}

	public void ClearSafeAreaTileData()
	{
	}

	public void SetLevelTileData(Tile[] tiles)
	{
	}

	/// <summary>
	/// On a miss, every out value is left at its default: not unlocked, null resources.
	/// </summary>
	public bool TryGetLevelTileData(string saveKey, out bool isUnlocked, out Tile.ResourceRequirement[] resources, out TileSpawner.SpawnType spawnType, out TileSpawner.TileType tileType, out bool spawnedFromBluePrint)
	{
		isUnlocked = default(bool);
		resources = null;
		spawnType = default(TileSpawner.SpawnType);
		tileType = default(TileSpawner.TileType);
		spawnedFromBluePrint = default(bool);
		return default(bool);
	}

	public void SetSafeAreaTileData(Tile[] tiles)
	{
	}

	public bool TryGetSafeAreaTileData(string saveKey, out bool isUnlocked, out Tile.ResourceRequirement[] resources)
	{
		isUnlocked = default(bool);
		resources = null;
		return default(bool);
	}

	public void Load()
	{
	}

	public void Save()
	{
	}

	/// <summary>
	/// The list is passed by ref so one lookup serves both the level and the safe-area tile lists.
	/// </summary>
	private bool TryGetTileData(string saveKey, ref List<TileSaveData> tileDataList, out TileSaveData data)
	{
		data = null;
		return default(bool);
	}

	private void SetTileData(Tile[] tiles, ref List<TileSaveData> tileDataList)
	{
	}
}
