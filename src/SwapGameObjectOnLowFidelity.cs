/*
 * At Awake under low fidelity, originalGO is deactivated and lowFiGO activated; otherwise both
 * stay as set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SwapGameObjectOnLowFidelity : MonoBehaviour
{
	private void Awake()
	{
		CheckSwap();
	}

	private void CheckSwap()
	{
		if (FidelityFacade._pInstance._pIsLowFidelity)
		{
			DoSwap();
		}
	}

	private void DoSwap()
	{
		originalGO.SetActive(false);
		lowFiGO.SetActive(true);
	}

	private const string LOG_TAG = "[DeactivateOnLowFidelity] ";

	public GameObject originalGO;

	public GameObject lowFiGO;
}
