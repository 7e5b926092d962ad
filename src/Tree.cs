using UnityEngine;
using UnityEngine.Assertions;

public class Tree : MonoBehaviour
{
	private void OnEnable()
	{
		_hasGivenResources = false;
	}

	/// <summary>
	/// Gives one piece of wood the first time a wheel or the player hits it, at most once per drop
	/// interval across all trees.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (_hasGivenResources || Time.time < nextDropTime || !(other.CompareTag("Wheel") || other.CompareTag(GlobalDefines.TAG_PLAYER)))
			return;

		_hasGivenResources = true;
		nextDropTime = Time.time + 60f / Mathf.Max(1, GameManager.NTestMapping.tree_wood_drops_per_min);
		ResourceManager.AddResource(transform.position, GlobalDefines.EResourceType.WOOD);
	}

	private const string DEBUG_LOG_PREFIX = "[Tree] ";

	private bool _hasGivenResources;

	/// <summary>
	/// Static, so one value is shared by every Tree instead of being kept per tree.
	/// </summary>
	public static float nextDropTime;
}
