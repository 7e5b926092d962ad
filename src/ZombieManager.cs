using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class ZombieManager : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ZombieManager] ";

	[SerializeField]
	private float _spawnRate;

	[SerializeField]
	private int _maxZombies;

	[SerializeField]
	private BoxCollider _spawnArea;

	private float _timer;

	private List<Zombie> _zombies;

	public static ZombieManager _pInstance { get; private set; }

	public List<Zombie> _pZombies
	{
		get { return _zombies; }
	}

	private void Awake()
	{
		// The first manager to wake keeps the slot; later ones never replace it.
		if (_pInstance == null)
		{
			_pInstance = this;
		}
		_zombies = new List<Zombie>();
	}

	/// <summary>
	/// Every _spawnRate seconds a zombie rises at a random point of the spawn area, in the water,
	/// while fewer than _maxZombies are about.
	/// </summary>
	private void Update()
	{
		_zombies.RemoveAll(zombie => zombie == null || zombie._pIsDead || !zombie.gameObject.activeInHierarchy);
		_timer += Time.deltaTime;
		if (_timer < _spawnRate || _zombies.Count >= _maxZombies || _spawnArea == null)
		{
			return;
		}
		_timer = 0f;
		SpawnZombie(BehaviourBase.EBehaviour.ZOMBIE_SPAWN);
	}

	/// <summary>
	/// A zombie rises from the water of the spawn area and makes for the raft.
	/// </summary>
	public void BoardZombie()
	{
		if (_spawnArea != null)
		{
			SpawnZombie(BehaviourBase.EBehaviour.ZOMBIE_BOARD_RAFT);
		}
	}

	private void SpawnZombie(BehaviourBase.EBehaviour behaviour)
	{
		Bounds bounds = _spawnArea.bounds;
		Vector3 position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), bounds.center.y, Random.Range(bounds.min.z, bounds.max.z));
		GameObject obj = ObjectPool.AllocateZombieFromPool(position);
		Zombie zombie = (obj != null) ? obj.GetComponent<Zombie>() : null;
		if (zombie == null)
		{
			return;
		}
		zombie.Initialise(behaviour, true);
		_zombies.Add(zombie);
	}

	private void OnDestroy()
	{
		// Checked so that destroying a duplicate manager leaves the live instance registered.
		if (_pInstance == this)
		{
			_pInstance = null;
		}
	}

}
