using System.Runtime.CompilerServices;
using UnityEngine;

public class LowFidelityMaterialSwap : MonoBehaviour
{
	private void Awake()
	{
	}

	private void DoSwap()
	{
	}

	private void DoSwap(GameObject obj, LowFidelityMaterialSwap.DSwapFunction swapFunc)
	{
	}

	private void DoSwapRecursive(Transform trans, LowFidelityMaterialSwap.DSwapFunction swapFunc)
	{
	}

	private void DoSwap_Default(Renderer renderer, Material normalMaterial)
	{
	}

	private void DoSwap_Specific(Renderer renderer, Material normalMaterial)
	{
	}

	private void DoSwap_LookUp(Renderer renderer, Material normalMaterial)
	{
	}

	private void DoSwap_SpecificLookUp(Renderer renderer, Material normalMaterial)
	{
	}

	private const string LOG_TAG = "[LowFidelityMaterialSwap] ";

	/// <summary>
	/// Private, yet set in the Inspector because SerializeField exposes it.
	/// </summary>
	[SerializeField]
	private Material _lowFiMaterial;

	[SerializeField]
	private Material _specificNormalMaterial;

	[SerializeField]
	private bool _affectChildren;

	/// <summary>
	/// Default, Specific, LookUp and SpecificLookUp all match this signature, so either DoSwap
	/// overload or DoSwapRecursive can be given any of them.
	/// </summary>
	private delegate void DSwapFunction(Renderer renderer, Material normalMaterial);
}
