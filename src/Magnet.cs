/*
 * Pulls pieces of metal onto a spot beside the raft while the raft moves, up to a set capacity,
 * and keeps the count of held pieces in PlayerPrefs under a key built from the parent Tile's key.
 * Awake must run before Initialise, which reads the pull interval and restores the saved count
 * through Load. Update times each pull, AttractMetal adds and saves a piece, and the pickup's
 * collected event removes it and saves again.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.AI;

public class Magnet : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Magnet] ";

	[SerializeField]
	private int _capacity;

	[SerializeField]
	private Transform _metalAttractPoint;

	[SerializeField]
	private Transform _rotatorBase;

	[SerializeField]
	private GameObject _metalAttractedFX;

	[SerializeField]
	private GameObject _fieldMagneticPreFab;

	private float _interval;

	private GameObject _magneticFieldFX;

	private Tile _tile;

	private float _timer;

	private bool _isAttractingResource;

	private Vector3 _baseMetalAttractPos;

	private List<ResourcePickup> _resourcePickupsCollected;

	private float _rotatorSpinSpeed;

	private float rotatorBaseVel;

	private bool _hasMagneticField;

	public string _pSaveKey { get; private set; }

	public List<ResourcePickup> _pResourcePickupsCollected
	{
		get
		{
			return _resourcePickupsCollected;
		}
	}

	public bool _pIsFull => _resourcePickupsCollected.Count >= _capacity;

	public bool _pHasPickups => _resourcePickupsCollected.Count > 0;

	private void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		_pSaveKey = _tile._pSaveKey + "_magnet";
		_resourcePickupsCollected = new List<ResourcePickup>();
		_baseMetalAttractPos = _metalAttractPoint.localPosition;
	}

	public void Initialise()
	{
		// An interval of zero or less keeps isWorking false, so no metal is ever pulled.
		_interval = GameManager.NTestMapping.seconds_per_magnet_metal_attract;
		// The flag stops a repeated Initialise from making a second field effect.
		if (_fieldMagneticPreFab != null && !_hasMagneticField)
		{
			_magneticFieldFX = Instantiate(_fieldMagneticPreFab, transform);
			_hasMagneticField = true;
		}
		Load();
	}

	/// <summary>
	/// While the raft moves and there is room, pulls a piece of metal out of the water every
	/// _interval seconds onto the attract point, where the player collects it.
	/// </summary>
	private void Update()
	{
		bool isWorking = GameManager._pRaft && GameManager.IsRaftMoving() && !_pIsFull && _interval > 0f;
		// Eases the spin toward 360 degrees a second while working and back to rest otherwise,
		// over about half a second.
		_rotatorSpinSpeed = Mathf.SmoothDamp(_rotatorSpinSpeed, isWorking ? 360f : 0f, ref rotatorBaseVel, 0.5f);
		_rotatorBase.Rotate(0f, _rotatorSpinSpeed * Time.deltaTime, 0f);
		if (_magneticFieldFX != null)
			_magneticFieldFX.SetActive(isWorking);

		// The timer stands still while a pull is in flight, so only one piece moves at a time.
		if (!isWorking || _isAttractingResource)
			return;

		_timer += Time.deltaTime;
		if (_timer >= _interval)
		{
			_timer = 0f;
			AttractMetal(true);
		}
	}

	private void AttractMetal(bool fromWater)
	{
		ResourcePickup pickup = ResourcePickup.Allocate(GlobalDefines.EResourceType.METAL, _metalAttractPoint);
		// Pieces stack up on the attract point.
		Vector3 restPos = _metalAttractPoint.position + Vector3.up * (0.5f * _resourcePickupsCollected.Count);
		// The rest height used the count before this Add: with two held, the third rests 1 unit
		// up.
		_resourcePickupsCollected.Add(pickup);
		pickup._OnCollected += OnResourcePickupCollected;
		pickup.SpawnAtPosition(restPos);
		Save();
		if (!fromWater)
			return;

		// Pulled in from the water beside the raft.
		_isAttractingResource = true;
		pickup.transform.position = restPos + transform.right * 10f;
		pickup.transform.DOMove(restPos, 1f).OnComplete(() =>
		{
			_isAttractingResource = false;
			if (_metalAttractedFX != null)
				Instantiate(_metalAttractedFX, restPos, Quaternion.identity);
		});
	}

	private void OnResourcePickupCollected(ResourcePickup pickup)
	{
		_resourcePickupsCollected.Remove(pickup);
		Save();
	}

	public void DeleteSaveData()
	{
		PlayerPrefs.DeleteKey(_pSaveKey);
	}

	private void Load()
	{
		// Starts from the pieces already held, so only the missing ones are added, and they skip
		// the pull from the water.
		for (int i = _resourcePickupsCollected.Count, saved = PlayerPrefs.GetInt(_pSaveKey, 0); i < saved; ++i)
			AttractMetal(false);
	}

	private void Save()
	{
		PlayerPrefs.SetInt(_pSaveKey, _resourcePickupsCollected.Count);
	}

	[Serializable]
	public partial class ResourceItem
	{
		public GlobalDefines.EResourceType _resourceType;

		public double _chance;

		/// <summary>
		/// Each object must go back to the pool of the prefab it came from. Types other than metal
		/// are left untouched.
		/// </summary>
		public void ReturnToPool(GameObject obj)
		{
			// Only metal is returned to the pool.
			if (this._resourceType == GlobalDefines.EResourceType.METAL)
			{
				GameManager._pInstance.ReturnResourceToPool(_resourceType, obj);
				return;
			}
		}
	}
}
