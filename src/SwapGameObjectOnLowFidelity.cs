using System.Runtime.CompilerServices;
using UnityEngine;

public class SwapGameObjectOnLowFidelity : MonoBehaviour
{
	private void Awake()
	{
	}

	private void CheckSwap()
	{
	}

	private void DoSwap()
	{
	}

	private const string LOG_TAG = "[DeactivateOnLowFidelity] ";

	/// <summary>
	/// Public fields, so Unity serializes both and they are assigned in the Inspector.
	/// </summary>
	public GameObject originalGO;

	public GameObject lowFiGO;
}
