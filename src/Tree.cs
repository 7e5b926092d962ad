using UnityEngine;
using UnityEngine.Assertions;

public class Tree : MonoBehaviour
{
	private void OnEnable()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
	}

	private const string DEBUG_LOG_PREFIX = "[Tree] ";

	private bool _hasGivenResources;

	/// <summary>
	/// Static, so one value is shared by every Tree instead of being kept per tree.
	/// </summary>
	public static float nextDropTime;
}
