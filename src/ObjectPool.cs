using UnityEngine;

/// <summary>
/// Scene-wide pool reached through its singleton base; as an InitialisationProxy target it takes
/// part in staged start-up.
/// </summary>
public class ObjectPool : MirevexMonoSingleton<ObjectPool>, InitialisationProxy.ITarget
{
	/// <summary>
	/// Read-only from outside. The backing count is private, so only this class can change it.
	/// </summary>
	public int _pNumZombies
	{
		get
		{
			return this._numZombies;
		}
	}

	public InitialisationState _pInitialisationState { get; set; }

	/// <summary>
	/// Position and rotation are nullable because a zero Vector3 or a default Quaternion is a valid
	/// value, so null is the only way to mark either as not given.
	/// </summary>
	public static GameObject AllocateImpactPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnImpactPfxToPool(GameObject obj, float delay = 0f)
	{
	}

	public static GameObject AllocateZombieFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnZombieToPool(GameObject obj)
	{
	}

	public static GameObject AllocateZombieBloodFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnZombieBloodToPool(GameObject obj, float delay = 0f)
	{
	}

	public static GameObject AllocateSurfaceImpactFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnSurfaceImpactToPool(GameObject obj, float delay = 0f)
	{
	}

	public static GameObject AllocatePickupPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnPickupPfxToPool(GameObject obj, float delay = 0f)
	{
	}

	public static GameObject AllocateZombieHitPfxFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnZombieHitPfxToPool(GameObject obj, float delay = 0f)
	{
	}

	public static GameObject AllocateCoinFromPool(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
	{
		return null;
	}

	public static void ReturnCoinToPool(GameObject obj, float delay = 0f)
	{
	}

	public void OnStartInitialising()
	{
	}

	public InitialisationState OnUpdateInitialising()
	{
		return default(InitialisationState);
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
	/// Held as a plain prefab next to the pickup pool, not as a pool of its own.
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
}
