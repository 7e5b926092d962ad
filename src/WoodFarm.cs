/*
 * Each hit on this choppable wood source bounces the visual, plays a sound and turns on a random
 * dust effect. While the farm is not full, a hit also allocates a wood pickup that is held on the
 * farm. A hit with spawnWood hides the leaves and releases the held pickups. Each pickup that
 * spawns removes itself from the list once it is collected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each hit uses one unit of _capacity.
/// </summary>
public class WoodFarm : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[WoodFarm] ";

    [SerializeField] int _capacity;
    [SerializeField] ReactBounce _react;
    [SerializeField] GameObject _leaves;
    [SerializeField] GameObject _dust;

    bool _canChop;

    List<ResourcePickup> _resourcePickupsCollected;

    // Accessors
    public bool _pIsFull
    {
        get
        {
            // _capacity falls with each hit while the count rises, so the two meet halfway. With a
            // capacity of 4, the first two hits add pieces at counts 0 and 1; the third finds 2 >=
            // 2 and adds none.
            return _resourcePickupsCollected.Count >= _capacity;
        }
    }
    public bool _pHasPickups
    {
        get
        {
            return _resourcePickupsCollected.Count > 0;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see and can change the farm's state.
    /// </summary>
    public List<ResourcePickup> _pResourcePickupsCollected
    {
        get
        {
            return _resourcePickupsCollected;
        }
    }

	public bool _pOnCooldown
	{
        get
		{
            // True until a spawning hit turns the leaves off.
            return _leaves.activeSelf;
		}
	}

    void Awake()
    {
        _resourcePickupsCollected = new List<ResourcePickup>();
        _canChop = true;
    }

    public void ToggleChopWood()
    {
        _canChop = !_canChop;
    }

    public void TakeHit(bool spawnWood = false)
    {
        _react.Bounce();
        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_ENVIRONMENT_HIT, transform.position);
        // Each hit loosens a piece of wood, held on the farm until the wood is spawned, while
        // capacity is left.
        if (!_pIsFull)
            _resourcePickupsCollected.Add(ResourcePickup.Allocate(GlobalDefines.EResourceType.WOOD, _react.transform));

        // Not clamped; further hits go below zero.
        _capacity--;

        // Random.Range with ints excludes the upper bound, so any child can be picked. _dust needs
        // at least one child, or GetChild throws.
        int index = Random.Range(0, _dust.transform.childCount);
        GameObject dust = _dust.transform.GetChild(index).gameObject;
        dust.SetActive(true);

        if (spawnWood)
		{
            _leaves.SetActive(false);
            SpawnWood();
		}
    }

    void SpawnWood()
	{
        for(int i = 0; i < _resourcePickupsCollected.Count; ++i)
		{
            ResourcePickup resourcePickup = _resourcePickupsCollected[i];

            // A pickup that fails to spawn stays in the list and is tried again on the next
            // spawning hit.
            if (resourcePickup.SpawnAtPosition(_react.transform.position + new Vector3(1, 0, 0)))
            {
                // resourcePickup is declared inside the loop, so each callback captures its own
                // pickup rather than the last one.
                UnityEngine.Events.UnityAction callback = () =>
                {
                    OnResourcePickupCollected(resourcePickup);
                };

                resourcePickup.StartCoroutine(resourcePickup.OnPickupCollectedMagnetised(callback));
            }
        }
    }

    void OnResourcePickupCollected(ResourcePickup pickup)
	{
        _resourcePickupsCollected.Remove(pickup);
    }
}
