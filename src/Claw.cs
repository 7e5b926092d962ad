using System;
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

	private void Awake()
	{
	}

	public void Initialise()
	{
	}

	private void Update()
	{
	}

	public void DeleteSaveData()
	{
	}

	private void GrabResource(int resourcesGrabbed = 1, float pauseTime = 0f)
	{
	}

	private void Load()
	{
	}

	private void Save()
	{
	}

	private void OnResourcePickupCollected(ResourcePickup pickup)
	{
	}

	/// <summary>
	/// The setter is private, so only this class assigns the save key.
	/// </summary>
	public string _pSaveKey { get; private set; }

	public bool _pIsFull { get; }

	public bool _pHasPickups { get; }

	/// <summary>
	/// Returns the live list, not a copy, so a caller that adds or removes entries changes the
	/// claw's own haul.
	/// </summary>
	public List<ResourcePickup> _pResourcePickupsCollected => _resourcePickupsCollected;

	/// <summary>
	/// Serializable so the _resourceItems array can be filled in per entry from the inspector.
	/// </summary>
	[Serializable]
	public class ResourceItem
	{
		public GlobalDefines.EResourceType _resourceType;

		public double _chance;

		public GameObject AllocateFromPool()
		{
			return null;
		}

		public void ReturnToPool(GameObject obj)
		{
		}
	}
}
