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
