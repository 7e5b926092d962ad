/*
 * Gathers resources from the water onto a raft tile while a helper works that tile and the raft is
 * moving. Update counts up to _interval and starts a grab coroutine. The coroutine waits for the
 * arm to reach its drop point, then picks resource types by weighted chance and has Hold stack
 * pickups at the carry point until capacity is reached. Held counts per resource type go to
 * PlayerPrefs under a key built from the tile's key. Awake sets that key and the list, and
 * Initialise then loads them. Collecting a pickup removes it from the list and saves again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Claw : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Claw] ";

	private const int MAX_ANIM_POSITIONS = 5;

	private readonly Dictionary<int, float> ANIM_DROP_TIMINGS;

	[SerializeField]
	private float _interval;

	[SerializeField]
	private int _capacity;

	[SerializeField]
	private Transform _resourceCarryPoint;

	[SerializeField]
	private GameObject _notification;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private int _positionIndex;

	[SerializeField]
	private ResourceItem[] _resourceItems;

	private Tile _tile;

	private float _timer;

	private float _pauseTime;

	private bool _isGrabbingResource;

	private List<ResourcePickup> _resourcePickupsCollected;

	/// <summary> Seconds from the grab trigger until the claw lets go, for each arm position. </summary>
	public Claw()
	{
		ANIM_DROP_TIMINGS = new Dictionary<int, float>();
		// Position 0 waits 1 s and position 4 waits 1.4 s.
		for (int i = 0; i < MAX_ANIM_POSITIONS; ++i)
			ANIM_DROP_TIMINGS[i] = 1f + 0.1f * i;
	}

	private void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		_pSaveKey = _tile._pSaveKey + "_claw";
		_resourcePickupsCollected = new List<ResourcePickup>();
	}

	public void Initialise()
	{
		// A rate of zero or less from the tuning data leaves the serialized interval in place.
		if (GameManager.NTestMapping.claw_resource_collection_rate > 0f)
			_interval = GameManager.NTestMapping.claw_resource_collection_rate;
		// Clamping keeps the index a key of ANIM_DROP_TIMINGS, so the lookup in the grab coroutine
		// cannot miss.
		_positionIndex = Mathf.Clamp(_positionIndex, 0, MAX_ANIM_POSITIONS - 1);
		_animator.SetInteger(GlobalDefines.ANIM_CLAW_POS_INDEX, _positionIndex);
		Load();
	}

	/// <summary> Grabs every _interval seconds while a helper works it, the raft moves and there is room. </summary>
	private void Update()
	{
		// The full notice updates every frame, even while paused.
		_notification.SetActive(_pIsFull);
		// An infinite rest pause never counts down, so the claw stays idle until DestroyRestArea.
		if (_pauseTime > 0f)
		{
			_pauseTime -= Time.deltaTime;
			return;
		}

		// The timer keeps its progress while blocked and resumes from there.
		if (_isGrabbingResource || _pIsFull || !GameManager.IsRaftMoving() || !GameManager.IsHelperWorkingTile(_tile))
			return;

		_timer += Time.deltaTime;
		if (_timer >= _interval)
		{
			_timer = 0f;
			GrabResource();
		}
	}

	/// <summary> While a character runs in the wheel the claw rests. </summary>
	public void MakeRestArea()
	{
		_pauseTime = float.PositiveInfinity;
	}

	public void DestroyRestArea()
	{
		_pauseTime = 0f;
	}

	public void DeleteSaveData()
	{
		// Keys are the save key plus the resource index, one for each type.
		for (int i = 0; i < (int)GlobalDefines.EResourceType.NUM_RESOURCES; ++i)
			PlayerPrefs.DeleteKey(_pSaveKey + i);
	}

	/// <summary> Picks resources by chance, then drops them at the carry point once the arm gets there. </summary>
	private void GrabResource(int resourcesGrabbed = 1, float pauseTime = 0f)
	{
		IEnumerator Grab()
		{
			_isGrabbingResource = true;
			_animator.SetTrigger(GlobalDefines.ANIM_CLAW_GRAB);
			yield return new WaitForSeconds(ANIM_DROP_TIMINGS[_positionIndex]);
			// Stops early once full, so asking for several grabs never goes past _capacity.
			for (int i = 0; i < resourcesGrabbed && !_pIsFull; ++i)
				Hold(PickResourceItem()._resourceType);
			Save();
			_pauseTime = pauseTime;
			_isGrabbingResource = false;
		}
		StartCoroutine(Grab());
	}

	private ResourceItem PickResourceItem()
	{
		// This is a weighted pick. With chances 1 and 3, the total is 4. A roll of 0.5 drops to
		// -0.5 at the first item and returns it. A roll of 2.5 goes to 1.5 and then to -1.5, which
		// returns the second item.
		double total = 0;
		foreach (ResourceItem item in _resourceItems)
			total += item._chance;
		double roll = UnityEngine.Random.value * total;
		foreach (ResourceItem item in _resourceItems)
		{
			roll -= item._chance;
			if (roll <= 0)
				return item;
		}
		// Covers a roll left just above zero by floating-point rounding.
		return _resourceItems[_resourceItems.Length - 1];
	}

	/// <summary> Puts a pickup down on the raft by the claw, where it waits for the player. </summary>
	private void Hold(GlobalDefines.EResourceType resourceType)
	{
		ResourcePickup pickup = ResourcePickup.Allocate(resourceType, _resourceCarryPoint);
		// Each pickup sits 0.5 units above the one before. The third pickup, with two already
		// held, sits 1.0 up.
		pickup.SpawnAtPosition(_resourceCarryPoint.position + Vector3.up * (0.5f * _resourcePickupsCollected.Count));
		pickup._OnCollected += OnResourcePickupCollected;
		_resourcePickupsCollected.Add(pickup);
	}

	private void Load()
	{
		for (int i = 0; i < (int)GlobalDefines.EResourceType.NUM_RESOURCES; ++i)
		{
			// Rebuilds the saved pickups without saving again, since the counts are unchanged.
			for (int j = PlayerPrefs.GetInt(_pSaveKey + i, 0); j > 0; --j)
				Hold((GlobalDefines.EResourceType)i);
		}
	}

	private void Save()
	{
		for (int i = 0; i < (int)GlobalDefines.EResourceType.NUM_RESOURCES; ++i)
			PlayerPrefs.SetInt(_pSaveKey + i, _resourcePickupsCollected.FindAll(p => (int)p._pResourceType == i).Count);
	}

	private void OnResourcePickupCollected(ResourcePickup pickup)
	{
		_resourcePickupsCollected.Remove(pickup);
		Save();
	}

	public string _pSaveKey { get; private set; }

	public bool _pIsFull => _resourcePickupsCollected.Count >= _capacity;

	public bool _pHasPickups => _resourcePickupsCollected.Count > 0;

	public List<ResourcePickup> _pResourcePickupsCollected => _resourcePickupsCollected;

	[Serializable]
	public class ResourceItem
	{
		public GlobalDefines.EResourceType _resourceType;

		public double _chance;

		public GameObject AllocateFromPool()
		{
			return GameManager._pInstance.AllocateResourceFromPool(_resourceType);
		}

		public void ReturnToPool(GameObject obj)
		{
			GameManager._pInstance.ReturnResourceToPool(_resourceType, obj);
		}
	}
}
