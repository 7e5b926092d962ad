using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A stop the player can enter; its current mode is held in _state as one of the EState values.
/// </summary>
public class SafeHaven : MonoBehaviour
{
	// Types
	//-----------------------------

	public enum EState
	{
		NONE,
		SAVE_HELPER,
		ROB,
		BOTH,
		DESTROYED,
		ABANDON
	}

	[System.Serializable]
	public class SafeHavenResource
	{
        public GlobalDefines.EResourceType _resourceType;
		public int _minAmount;
		public int _maxAmount;
	}

	[System.Serializable]
	public class SafeHavenResourceParam
	{
		public SafeHavenResource[] _resource;
	}

	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[SafeHaven] ";

	private const float REMOVE_DIST_Z = 60f;

	/// <summary>
	/// Range only limits the inspector slider to 0-100; values set from code are not clamped.
	/// </summary>
	[Range(0f, 100f)]
	[Header("Properties")]
	[SerializeField]
	private float _helperChance = 60f;

	[SerializeField]
	private float _xPos;

	[SerializeField]
	private float _resourceSpawnRadius;

	[SerializeField]
	private SafeHavenResourceParam _resources;

	[Header("Shake Objs")]
	[SerializeField]
	private Transform[] _shakeObjs;

	[SerializeField]
	private ParticleSystem[] _dustPfx;

	[SerializeField]
	private Rigidbody[] _rigidBodies;

	private NavMeshSurface _navMeshSurface;

	private List<ResourcePickup> _pickups;

	/// <summary>
	/// This list has an initialiser, so it is never null; _pickups and _helpers stay null until
	/// assigned.
	/// </summary>
	private List<GameObject> _hiddenVegetation = new List<GameObject>(0);

	private float _instantiationTime;

	private List<Helper> _helpers;

	private bool _hasRaftDocked;

	private bool _hasHelpers;

	private EState _state;

	private Chest _chest;

	private Tile[] _tiles;

	public bool _pIsAllResourcesCollected { get; }

	public bool _pHasHelper { get; }

	public EState _pState { get; }

	public List<ResourcePickup> _pPickups { get; }

	public Helper _pHelper { get; }

	public List<Helper> _pHelpers { get; }

	public Tile[] _pTiles { get; }

	private void Awake()
	{
	}

	private void Start()
	{
	}

	/// <summary>
	/// Runs once per physics step, not once per rendered frame.
	/// </summary>
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// Unity calls this only when one of the two colliders is a trigger and one of them has a
	/// Rigidbody.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
	}

	public void SwitchState(EState state)
	{
	}

	public LayerMask GetNavMeshLayerMask()
	{
		return default(LayerMask);
	}

	public void OnSpawn(float zPos, bool forceFtueArrows = false)
	{
	}

	public void OnPlayerEnter()
	{
	}

	public void OnResourceCollected(ResourcePickup pickup)
	{
	}

	public void OnDestroyed()
	{
	}

	public Tile GetNearestTile(Vector3 from)
	{
		return null;
	}

	public Tile[] GetTileNeighbours(Tile tile)
	{
		return null;
	}

	private void RemoveHelpers()
	{
	}
}
