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

	/// <summary>
	/// Returns the live list, not a copy, so callers changing it change the magnet's contents.
	/// </summary>
	public List<ResourcePickup> _pResourcePickupsCollected
	{
		get
		{
			return _resourcePickupsCollected;
		}
	}

	[Serializable]
	public partial class ResourceItem
	{
		public GlobalDefines.EResourceType _resourceType;

		public double _chance;

		/// <summary>
		/// Each object must go back to the pool of the prefab it came from. Types other than scrap
		/// metal and money are left untouched.
		/// </summary>
		public void ReturnToPool(GameObject obj)
		{
			if (this._resourceType == GlobalDefines.EResourceType.SCRAP_METAL)
			{
				ObjectPool.Instance.ReturnFromPool(obj, GameScene.Instance._pMetalPartPrefab);
				return;
			}
			if (this._resourceType == GlobalDefines.EResourceType.MONEY)
			{
				ObjectPool.Instance.ReturnFromPool(obj, GameScene.Instance._pMoneyPrefab);
			}
		}
	}
}
