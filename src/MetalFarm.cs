using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public partial class MetalFarm : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[MetalFarm] ";

	[SerializeField]
	private int _capacity;

	[SerializeField]
	private ReactBounce _react;

	[SerializeField]
	private GameObject _leaves;

	[SerializeField]
	private GameObject _dust;

	private bool _canHammer;

	private List<ResourcePickup> _resourcePickupsCollected;

	/// <summary>
	/// Uses &gt;=, so a capacity of 0 counts as full from the start.
	/// </summary>
	public bool _pIsFull => _pResourcePickupsCollected.Count >= _capacity;

	public bool _pHasPickups => _pResourcePickupsCollected.Count > 0;

	public List<ResourcePickup> _pResourcePickupsCollected
	{
		get
		{
			return _resourcePickupsCollected;
		}
	}

	/// <summary>
	/// Only ToggleHammerMetal changes this; two calls restore the previous state.
	/// </summary>
	public bool _pOnCooldown => !_canHammer;

	private void Awake()
	{
		_resourcePickupsCollected = new List<ResourcePickup>();
		_canHammer = true;
	}

	public void ToggleHammerMetal()
	{
		_canHammer = !_canHammer;
	}

	public void TakeHit(bool spawnMetal = false)
	{
        _react.Shake(1f);

		// Each hit knocks a piece of metal loose, held on the farm until the metal is spawned.
		if (!_pIsFull)
			_resourcePickupsCollected.Add(ResourcePickup.Allocate(GlobalDefines.EResourceType.METAL, _react.transform));

		if (spawnMetal)
		{
			// Metal spawns only when asked; a default hit just shakes and plays effects.
			SpawnMetal();
		}

        GameObject obj = _dust;
        // The child is switched off before moving and back on after, so it restarts at the farm
        // rather than at its last position.
        obj.transform.GetChild(0).gameObject.SetActive(false);

        obj.transform.position = transform.position;
        // The dust object sits 2 units above the farm while its child sits at the farm itself.
        obj.transform.position += Vector3.up * 2;

        obj.transform.GetChild(0).position = transform.position;

        obj.transform.GetChild(0).gameObject.SetActive(true);

        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_ENVIRONMENT_HIT, transform.position);
    }

	/// <summary> Sends every held piece of metal flying to the player. </summary>
	private void SpawnMetal()
	{
		foreach (ResourcePickup resourcePickup in _resourcePickupsCollected.ToArray())
		{
			if (resourcePickup.SpawnAtPosition(_react.transform.position + Vector3.right))
				resourcePickup.StartCoroutine(resourcePickup.OnPickupCollectedMagnetised(() => _resourcePickupsCollected.Remove(resourcePickup)));
		}
	}
}
