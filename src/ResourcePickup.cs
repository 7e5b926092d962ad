using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A pooled pickup of one resource. Held by a building it waits at its carry point; once spawned
/// into the world the player collects it by walking up to it, or it flies to the player.
/// </summary>
public class ResourcePickup : MonoBehaviour, PrefabPool.IPoolCallbacks
{
	private const string DEBUG_LOG_PREFIX = "[ResourcePickup] ";

	private const float COLLECT_DIST_SQRD = 2f;

	private const float MAGNETISED_SPEED = 15f;

	[SerializeField]
	private GlobalDefines.EResourceType _resourceType;

	private bool _isSpawned;

	private bool _isCollected;

	/// <summary> Raised when collected, so a building holding the pickup can let go of it. </summary>
	public event System.Action<ResourcePickup> _OnCollected;

	public GlobalDefines.EResourceType _pResourceType => _resourceType;

	public bool _pIsSpawned => _isSpawned;

	/// <summary>
	/// Takes a pickup of the type from the game's pools and puts it at the holder (a building's
	/// carry point), where it waits until spawned.
	/// </summary>
	public static ResourcePickup Allocate(GlobalDefines.EResourceType resourceType, Transform holder)
	{
		ResourcePickup pickup = GameManager._pInstance.AllocateResourceFromPool(resourceType).GetComponent<ResourcePickup>();
		pickup.transform.SetParent(holder);
		pickup.transform.position = holder.position;
		return pickup;
	}

	/// <summary>
	/// Puts the pickup out at the position, where the player can collect it; it stays parented to
	/// its holder, so one on the raft travels with it. False if it is already out or taken.
	/// </summary>
	public bool SpawnAtPosition(Vector3 position)
	{
		if (_isSpawned || _isCollected)
			return false;

		transform.position = position;
		gameObject.SetActive(true);
		_isSpawned = true;
		return true;
	}

	/// <summary>
	/// Flies to the player, then calls onCollected and is collected. Run on the pickup itself, which
	/// goes back to its pool at the end.
	/// </summary>
	public IEnumerator OnPickupCollectedMagnetised(UnityAction onCollected)
	{
		while (!_isCollected && GameManager._pPlayer)
		{
			Vector3 target = GameManager._pPlayer.transform.position;
			transform.position = Vector3.MoveTowards(transform.position, target, MAGNETISED_SPEED * Time.deltaTime);
			if ((target - transform.position).sqrMagnitude <= COLLECT_DIST_SQRD)
			{
				onCollected?.Invoke();
				Collect();
			}
			yield return null;
		}
	}

	private void Update()
	{
		if (_isSpawned && !_isCollected && GameManager._pPlayer && (GameManager._pPlayer.transform.position - transform.position).sqrMagnitude <= COLLECT_DIST_SQRD)
			Collect();
	}

	/// <summary> Adds the resource to the store and goes back to its pool. </summary>
	public void Collect()
	{
		if (_isCollected)
			return;

		_isCollected = true;
		_OnCollected?.Invoke(this);
		_OnCollected = null;
		ResourceManager.AddResource(transform.position, _resourceType);
		if (GameManager._pCurrentSafeHaven)
			GameManager._pCurrentSafeHaven.OnResourceCollected(this);

		if (GameManager._pInstance)
			GameManager._pInstance.ReturnResourceToPool(_resourceType, gameObject);
	}

	public void OnInstantiated(PrefabPool pool)
	{
	}

	public void OnAllocatedFromPool()
	{
		_isSpawned = false;
		_isCollected = false;
	}

	public void OnReturnToPool()
	{
		_isSpawned = false;
	}
}
