using System.Collections.Generic;
using Newtonsoft.Json;
using PrinoLix.SaveData;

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

	/// <summary>
	/// The record in use: set by Load and by whoever starts a fresh one.
	/// </summary>
	public static SaveData _saveData;

	public Data _data;

	// Progress that GameManager keeps between runs
	public int _level;

	public int _tutorialFlags;

	public int _safeHavenIndex;

	public int _stage;

	public int _biomeIndex;

	public int _raftIndex;

	public int _currentKingBounty;

	/// <summary>
	/// -1 until coins are first saved.
	/// </summary>
	public int _coins = -1;

	/// <summary>
	/// A fresh record with empty tile lists, as at the first start.
	/// </summary>
	public static SaveData Create()
	{
		return new SaveData { _data = new Data { _levelTileSaveData = new List<TileSaveData>(), _safeAreaTileSaveData = new List<TileSaveData>() } };
	}

	/// <summary>
	/// True only in a build made with DEMO defined.
	/// </summary>
	public static bool IsDemo()
	{
#if DEMO
		return true;
#else
		return false;
#endif
	}

	/// <summary>
	/// True only in a build made with FAMILY_DEMO defined.
	/// </summary>
	public static bool IsFamilyDemo()
	{
#if FAMILY_DEMO
		return true;
#else
		return false;
#endif
	}

	public override string ToString()
	{
		return DEBUG_LOG_PREFIX + JsonConvert.SerializeObject(this);
	}

	public void ClearLevelTileData()
	{
		_data._levelTileSaveData = new List<TileSaveData>();
	}

	public void ClearSafeAreaTileData()
	{
		_data._safeAreaTileSaveData = new List<TileSaveData>();
	}

	public void SetLevelTileData(Tile[] tiles)
	{
		SetTileData(tiles, ref _data._levelTileSaveData);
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
		if (!TryGetTileData(saveKey, ref _data._levelTileSaveData, out TileSaveData data))
			return false;

		isUnlocked = data._isUnlocked;
		resources = data._resources;
		spawnType = data._blueprintType;
		tileType = data._tileType;
		spawnedFromBluePrint = data._spawnedFromBluePrint;
		return true;
	}

	public void SetSafeAreaTileData(Tile[] tiles)
	{
		SetTileData(tiles, ref _data._safeAreaTileSaveData);
	}

	public bool TryGetSafeAreaTileData(string saveKey, out bool isUnlocked, out Tile.ResourceRequirement[] resources)
	{
		isUnlocked = default(bool);
		resources = null;
		if (!TryGetTileData(saveKey, ref _data._safeAreaTileSaveData, out TileSaveData data))
			return false;

		isUnlocked = data._isUnlocked;
		resources = data._resources;
		return true;
	}

	/// <summary>
	/// The record in use; the first call reads it from the save data, or starts a fresh one when
	/// none was saved.
	/// </summary>
	public static SaveData Load()
	{
		if (_saveData == null)
		{
			string json = SaveDataFacade.GetString(SAVE_KEY, null);
			_saveData = json != null ? JsonConvert.DeserializeObject<SaveData>(json) : Create();
		}
		return _saveData;
	}

	public void Save()
	{
		SaveDataFacade.SetString(SAVE_KEY, JsonConvert.SerializeObject(this));
		SaveDataFacade.Save();
	}

	/// <summary>
	/// The list is passed by ref so one lookup serves both the level and the safe-area tile lists.
	/// </summary>
	private bool TryGetTileData(string saveKey, ref List<TileSaveData> tileDataList, out TileSaveData data)
	{
		data = tileDataList?.Find(tileData => tileData._saveKey == saveKey);
		return data != null;
	}

	private void SetTileData(Tile[] tiles, ref List<TileSaveData> tileDataList)
	{
		if (tileDataList == null)
			tileDataList = new List<TileSaveData>();

		foreach (Tile tile in tiles)
		{
			if (!TryGetTileData(tile._pSaveKey, ref tileDataList, out TileSaveData data))
			{
				data = new TileSaveData { _saveKey = tile._pSaveKey };
				tileDataList.Add(data);
			}

			data._isUnlocked = tile._pIsUnlocked;
			data._resources = tile._pRuntimeResourceRequirements;
			data._blueprintType = tile._pSpawnType;
			data._tileType = tile._pTileType;
			data._spawnedFromBluePrint = tile._pDidSpawnFromBlueprint;
		}
	}
}
