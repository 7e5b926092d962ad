/*
 * Hands out pooled game objects (impact effects, zombies, blood, surface impacts, pickups, zombie
 * hits and coins) through static allocate/return pairs, all of which go through Allocate and
 * Return on the singleton instance. Allocate normally takes an object from the matching
 * PrefabPool. For pickups and zombie hits, when FidelityFacade reports low fidelity, it
 * instantiates a fresh low-fidelity copy instead and records it in _lowFidelityObjects. Return
 * destroys recorded copies, and frees everything else to its pool, either at once or after a delay
 * through a coroutine. A zombie counter rises on each zombie allocation and falls when that zombie
 * is returned.
 */
using UnityEngine;

public class ObjectPool : MirevexMonoSingleton<ObjectPool>, InitialisationProxy.ITarget
{
	/// <summary>
	/// Zombies currently handed out: each AllocateZombieFromPool adds 1 and each completed
	/// ReturnZombieToPool subtracts 1, so three allocations and one return give 2.
	/// </summary>
	public int _pNumZombies
	{
		get
		{
			return this._numZombies;
		}
	}

	public InitialisationState _pInitialisationState { get; set; }

	public static GameObject AllocateImpactPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return Allocate(_pInstance._impactPfxPool, null, position, rotation, parent);
	}

	public static void ReturnImpactPfxToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._impactPfxPool, obj, delay);
	}

	public static GameObject AllocateZombieFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		// Passing 1 as zombieCount is what makes this allocation count towards _pNumZombies.
		return Allocate(_pInstance._zombiePool, null, position, rotation, parent, 1);
	}

	public static void ReturnZombieToPool(GameObject obj)
	{
		// Zombies are returned at once with -1, undoing the +1 added at allocation.
		Return(_pInstance._zombiePool, obj, 0f, -1);
	}

	public static GameObject AllocateZombieBloodFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return Allocate(_pInstance._zombieBloodPool, null, position, rotation, parent);
	}

	public static void ReturnZombieBloodToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._zombieBloodPool, obj, delay);
	}

	public static GameObject AllocateSurfaceImpactFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return Allocate(_pInstance._surfaceImpactPool, null, position, rotation, parent);
	}

	public static void ReturnSurfaceImpactToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._surfaceImpactPool, obj, delay);
	}

	public static GameObject AllocatePickupPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		// Pickups and zombie hits are the only kinds given a low-fidelity prefab, so only they can
		// bypass their pool.
		return Allocate(_pInstance._pickupPool, _pInstance._lowFidelityPickupPreFab, position, rotation, parent);
	}

	public static void ReturnPickupPfxToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._pickupPool, obj, delay);
	}

	public static GameObject AllocateZombieHitPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return Allocate(_pInstance._zombieHitPool, _pInstance._lowFidelityZombieHitPreFab, position, rotation, parent);
	}

	public static void ReturnZombieHitPfxToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._zombieHitPool, obj, delay);
	}

	public static GameObject AllocateCoinFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return Allocate(_pInstance._coinPool, null, position, rotation, parent);
	}

	public static void ReturnCoinToPool(GameObject obj, float delay = 0f)
	{
		Return(_pInstance._coinPool, obj, delay);
	}

	/// <summary>
	/// Marks initialisation as in progress; OnUpdateInitialising then moves it to FINISHED.
	/// </summary>
	public void OnStartInitialising()
	{
		_pInitialisationState = InitialisationState.INITIALISING;
	}

	/// <summary>
	/// The pools fill themselves on demand, so start-up finishes at once.
	/// </summary>
	public InitialisationState OnUpdateInitialising()
	{
		_pInitialisationState = InitialisationState.FINISHED;
		return _pInitialisationState;
	}

	/// <summary>
	/// Takes an object from the pool, or on a weak device a fresh low-fidelity copy when there is
	/// one, and places it; a null position, rotation or parent leaves that as it is.
	/// </summary>
	private static GameObject Allocate(PrefabPool pool, GameObject lowFidelityPrefab, Vector3? position, Quaternion? rotation, Transform parent, int zombieCount = 0)
	{
		GameObject obj;
		// The low-fidelity path needs a prefab, a FidelityFacade instance and its low-fidelity
		// flag; if any is missing, the pool is used.
		if (lowFidelityPrefab != null && FidelityFacade._pInstance != null && FidelityFacade._pInstance._pIsLowFidelity)
		{
			obj = Instantiate(lowFidelityPrefab);
			// Recorded so Return can tell this copy apart from pooled objects and destroy it
			// instead of freeing it.
			_pInstance._lowFidelityObjects.Add(obj);
		}
		else if (pool != null)
			obj = pool.AllocateObject();
		else
			return null;

		// If the pool gives back null, nothing is placed and the zombie count stays unchanged.
		if (obj == null)
			return null;

		if (parent != null)
			obj.transform.SetParent(parent);
		if (position.HasValue)
			obj.transform.position = position.Value;
		if (rotation.HasValue)
			obj.transform.rotation = rotation.Value;
		// Activated only after parent, position and rotation are set, so it appears where it was
		// placed.
		obj.SetActive(true);
		_pInstance._numZombies += zombieCount;
		return obj;
	}

	/// <summary>
	/// Gives an object back after the delay; a low-fidelity copy, which no pool holds, is destroyed.
	/// </summary>
	private static void Return(PrefabPool pool, GameObject obj, float delay, int zombieCount = 0)
	{
		if (obj == null)
			return;

		// A positive delay defers the whole return, including the zombie count change, until the
		// coroutine runs; zero or a negative delay returns now.
		if (delay > 0f)
		{
			_pInstance.StartCoroutine(_pInstance.ReturnAfter(pool, obj, delay, zombieCount));
			return;
		}

		_pInstance._numZombies += zombieCount;
		// Remove both tests for and drops membership in one step; a null pool also leads to
		// Destroy because there is nowhere to free the object to.
		if (_pInstance._lowFidelityObjects.Remove(obj) || pool == null)
			Destroy(obj);
		else
			pool.FreeObject(obj);
	}

	private System.Collections.IEnumerator ReturnAfter(PrefabPool pool, GameObject obj, float delay, int zombieCount)
	{
		yield return new WaitForSeconds(delay);
		// Re-enters Return with zero delay so the immediate branch runs; if the object was
		// destroyed during the wait, Unity's null check at the top stops it.
		Return(pool, obj, 0f, zombieCount);
	}

	private const string DEBUG_LOG_PREFIX = "[ObjectPool] ";

	[SerializeField]
	private PrefabPool _impactPfxPool = default(PrefabPool);

	[SerializeField]
	private PrefabPool _zombiePool = default(PrefabPool);

	[SerializeField]
	private PrefabPool _zombieBloodPool = default(PrefabPool);

	[SerializeField]
	private PrefabPool _surfaceImpactPool = default(PrefabPool);

	[SerializeField]
	private PrefabPool _pickupPool = default(PrefabPool);

	/// <summary>
	/// Instantiated instead of taking from _pickupPool on low-fidelity devices.
	/// </summary>
	[SerializeField]
	private GameObject _lowFidelityPickupPreFab = default(GameObject);

	[SerializeField]
	private PrefabPool _zombieHitPool = default(PrefabPool);

	[SerializeField]
	private GameObject _lowFidelityZombieHitPreFab = default(GameObject);

	[SerializeField]
	private PrefabPool _coinPool = default(PrefabPool);

	private int _numZombies;

	/// <summary>
	/// Low-fidelity copies currently handed out; each leaves the set when Return destroys it.
	/// </summary>
	private readonly System.Collections.Generic.HashSet<GameObject> _lowFidelityObjects = new System.Collections.Generic.HashSet<GameObject>();
}
