/*
 * Runs one safe haven from placement to removal. OnSpawn places it, rolls for helpers, checks its
 * resource list, and picks a state that SwitchState turns into spawned helpers, pickups or both. A
 * raft touching its trigger docks once and switches the game into the safe-haven state. Later
 * states can wreck it or abandon waiting helpers. FixedUpdate destroys it and its helpers and
 * restores the plants it hid once the raft is far enough ahead.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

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
		/// <summary>
		/// Together with _maxAmount, an inclusive range for the pickup count before SpawnPickups
		/// caps it by the allowance.
		/// </summary>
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

	/// <summary>
	/// Gap in z the raft must exceed past the haven before removal: a haven at z 100 stays while
	/// the raft is at 160 and goes once the raft passes that.
	/// </summary>
	private const float REMOVE_DIST_Z = 60f;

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
	/// Plants this haven switched off, turned back on when it is removed.
	/// </summary>
	private List<GameObject> _hiddenVegetation = new List<GameObject>(0);

	private float _instantiationTime;

	private List<Helper> _helpers;

	private bool _hasRaftDocked;

	private bool _hasHelpers;

	private EState _state;

	private Chest _chest;

	private Tile[] _tiles;

	/// <summary>
	/// Also true for a haven that never had pickups, since its list is empty.
	/// </summary>
	public bool _pIsAllResourcesCollected => _pickups == null || _pickups.Count == 0;

	/// <summary>
	/// Needs both the spawn roll and a helper still in the list, which RemoveHelpers empties.
	/// </summary>
	public bool _pHasHelper => _hasHelpers && _helpers.Count > 0;

	public EState _pState => _state;

	public List<ResourcePickup> _pPickups => _pickups;

	public Helper _pHelper => _helpers != null && _helpers.Count > 0 ? _helpers[0] : null;

	public List<Helper> _pHelpers => _helpers;

	public Tile[] _pTiles => _tiles;

	private void Awake()
	{
		_navMeshSurface = GetComponent<NavMeshSurface>();
		_tiles = GetComponentsInChildren<Tile>();
		_pickups = new List<ResourcePickup>();
		_helpers = new List<Helper>();
		_instantiationTime = Time.time;
	}

	private void Start()
	{
		foreach (Tile tile in _tiles)
			tile.Initialise();
	}

	private void FixedUpdate()
	{
		// Removed once the raft has left it REMOVE_DIST_Z behind.
		Raft raft = GameManager._pRaft;
		// Without a raft there is nothing to measure against, so the haven stays.
		if (!raft || raft.transform.position.z - transform.position.z <= REMOVE_DIST_Z)
			return;

		RemoveHelpers();
		_hiddenVegetation.ForEach(vegetation => vegetation.SetActive(true));
		GameManager.RemoveSafeHaven();
		// Cleared only if it still points here, so a newer haven that has since docked keeps its
		// place.
		if (GameManager._pCurrentSafeHaven == this)
			GameManager._pCurrentSafeHaven = null;
		Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		// The raft docks once.
		if (_hasRaftDocked || other.GetComponentInParent<Raft>() == null)
			return;

		// Set before the game state switch so that contacts from other raft colliders are ignored.
		_hasRaftDocked = true;
		GameManager._pCurrentSafeHaven = this;
		GameManager.SwitchGameState(GameManager.EGameState.SAFE_HAVEN);
	}

	public void SwitchState(EState state)
	{
		_state = state;
		// Each call spawns afresh, so repeating SAVE_HELPER or ROB adds more helpers or pickups,
		// while NONE only records the state.
		switch (state)
		{
			case EState.SAVE_HELPER:
				SpawnHelper();
				break;
			case EState.ROB:
				SpawnPickups();
				break;
			case EState.BOTH:
				SpawnHelper();
				SpawnPickups();
				break;
			case EState.DESTROYED:
				OnDestroyed();
				break;
			case EState.ABANDON:
				LeaveHelpersForDead();
				break;
		}
	}

	public LayerMask GetNavMeshLayerMask()
	{
		return _navMeshSurface.layerMask;
	}

	public void OnSpawn(float zPos, bool forceFtueArrows = false)
	{
		// Placed first so the helpers, pickups and plant search below all use the new position.
		transform.position = new Vector3(_xPos, GlobalDefines.GROUND_LEVEL, zPos);
		// With _helperChance 60, a roll under 60 out of 0 to 100 gives a helper, about three
		// spawns in five, and 0 gives none.
		_hasHelpers = Random.Range(0f, 100f) < _helperChance;
		bool hasResources = _resources != null && _resources._resource.Length > 0;
		SwitchState(_hasHelpers ? (hasResources ? EState.BOTH : EState.SAVE_HELPER) : (hasResources ? EState.ROB : EState.NONE));

		// Plants growing where the haven stands are hidden while it is here.
		foreach (Collider plant in Physics.OverlapSphere(transform.position, _resourceSpawnRadius + GlobalDefines.TILE_SIZE, GlobalDefines.LAYER_VEGETATION))
		{
			// Only plants that are active now get hidden and recorded, so plants already off stay
			// off when the haven is removed.
			if (plant.gameObject.activeSelf)
			{
				plant.gameObject.SetActive(false);
				_hiddenVegetation.Add(plant.gameObject);
			}
		}

		DirectionArrow arrow = GameManager.GetDirectionArrow();
		// The arrow is aimed at the haven only when asked for and when the game manager returns
		// one.
		if (forceFtueArrows && arrow != null)
		{
			arrow.SetTarget(transform);
			arrow.Show();
		}
	}

	public void OnPlayerEnter()
	{
		GameManager._pPlayer.TryStartBehaviour(BehaviourBase.EBehaviour.MOVE_ON_SAFE_HAVEN, new object[] { this });
	}

	public void OnResourceCollected(ResourcePickup pickup)
	{
		_pickups.Remove(pickup);
	}

	public void OnDestroyed()
	{
		// Zombies have overrun the haven: it shakes and falls apart, and whoever still waits on it is
		// left for dead.
		_state = EState.DESTROYED;
		foreach (Transform shakeObj in _shakeObjs)
			shakeObj.DOShakePosition(1f, 0.5f);
		foreach (ParticleSystem dust in _dustPfx)
			dust.Play();
		// Dropping kinematic mode hands these bodies to physics so the pieces fall.
		foreach (Rigidbody body in _rigidBodies)
			body.isKinematic = false;
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_SAFE_HAVEN_DESTROY, transform.position);
		LeaveHelpersForDead();
	}

	public Tile GetNearestTile(Vector3 from)
	{
		Tile nearest = null;
		foreach (Tile tile in _tiles)
		{
			// Destroyed tiles are skipped and squared distances compared, a tie keeps the earlier
			// tile, and null comes back when no tile is left.
			if (tile && (nearest == null || (tile.transform.position - from).sqrMagnitude < (nearest.transform.position - from).sqrMagnitude))
				nearest = tile;
		}
		return nearest;
	}

	public Tile[] GetTileNeighbours(Tile tile)
	{
		// Destroyed tiles are left out, and an empty array comes back when none is adjacent.
		return System.Array.FindAll(_tiles, other => other && GameManager.IsAdjacentTile(tile, other));
	}

	private void SpawnHelper()
	{
		Helper helper = GameManager._pInstance.SpawnHelperAt(transform.position + Vector3.up);
		// Parented so the helper follows the haven's transform while it waits.
		helper.transform.SetParent(transform);
		helper.Initialise(BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED);
		_helpers.Add(helper);
	}

	/// <summary> Lays each resource out at random within _resourceSpawnRadius, no more than the haven's allowance. </summary>
	private void SpawnPickups()
	{
		foreach (SafeHavenResource resource in _resources._resource)
		{
			// Random.Range on ints excludes its upper bound, hence the +1: with min 2, max 4 and
			// an allowance of 3, a roll of 4 yields 3 pickups.
			int amount = Mathf.Min(Random.Range(resource._minAmount, resource._maxAmount + 1), GameManager.GetAllowanceOfResourceForSafeHaven(resource._resourceType));
			for (int i = 0; i < amount; ++i)
			{
				ResourcePickup pickup = ResourcePickup.Allocate(resource._resourceType, transform);
				// The offset lies in the ground plane within _resourceSpawnRadius of the centre,
				// at the haven's own height.
				Vector2 offset = Random.insideUnitCircle * _resourceSpawnRadius;
				pickup.SpawnAtPosition(transform.position + new Vector3(offset.x, 0f, offset.y));
				_pickups.Add(pickup);
			}
		}
	}

	private void LeaveHelpersForDead()
	{
		foreach (Helper helper in _helpers)
		{
			// Helpers already saved or on another behaviour are left alone.
			if (helper && helper.GetBehaviour() == BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED)
			{
				// The wait ends before the new behaviour can start: the cut scene the first time.
				helper.AbortCurrentBehaviour();
				helper.TryStartBehaviour(GameManager._pHasSeenLeftForDeadCutscene ? BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD_ON_SAFE_HAVEN : BehaviourBase.EBehaviour.HELPER_LEFT_FOR_DEAD);
			}
		}
	}

	private void RemoveHelpers()
	{
		// Helpers still here were not saved and go with the haven.
		foreach (Helper helper in _helpers)
		{
			if (helper)
				Destroy(helper.gameObject);
		}
		// Cleared so _pHelper and _pHasHelper stop reporting the destroyed helpers.
		_helpers.Clear();
	}
}
