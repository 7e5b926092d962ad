using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rope farm a helper works (HELPER_WORK_ROPE_FARM): each hit loosens a piece of rope, held
/// until the rope is spawned, when every held piece flies to the player.
/// </summary>
public class RopeFarm : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[RopeFarm] ";

	[SerializeField]
	private int _capacity;

	[SerializeField]
	private ReactBounce _react;

	private bool _canWork = true;

	private readonly List<ResourcePickup> _resourcePickupsCollected = new List<ResourcePickup>();

	public bool _pIsFull => _resourcePickupsCollected.Count >= _capacity;

	public bool _pHasPickups => _resourcePickupsCollected.Count > 0;

	public List<ResourcePickup> _pResourcePickupsCollected => _resourcePickupsCollected;

	public bool _pOnCooldown => !_canWork;

	public void ToggleWorkRope()
	{
		_canWork = !_canWork;
	}

	public void TakeHit(bool spawnRope = false)
	{
		_react.Bounce();
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_ENVIRONMENT_HIT, transform.position);
		if (!_pIsFull)
			_resourcePickupsCollected.Add(ResourcePickup.Allocate(GlobalDefines.EResourceType.ROPE, _react.transform));

		if (!spawnRope)
			return;

		foreach (ResourcePickup resourcePickup in _resourcePickupsCollected.ToArray())
		{
			if (resourcePickup.SpawnAtPosition(_react.transform.position + Vector3.right))
				resourcePickup.StartCoroutine(resourcePickup.OnPickupCollectedMagnetised(() => _resourcePickupsCollected.Remove(resourcePickup)));
		}
	}
}
