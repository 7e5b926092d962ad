/*
 * When the fidelity facade reports low fidelity at Awake, materials are swapped on this object's
 * renderers, or on every descendant too when _affectChildren is set. DoSwap picks one swap
 * delegate, then walks each renderer's shared material slots and calls that delegate per slot.
 * Every delegate ends in Replace, which writes a new material array back to the renderer.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LowFidelityMaterialSwap : MonoBehaviour
{
	private void Awake()
	{
		if (FidelityFacade._pInstance._pIsLowFidelity)
		{
			DoSwap();
		}
	}

	private void DoSwap()
	{
		// A set lo-fi material is used directly, else the look-up table gives one; a set normal
		// material limits the swap to that material.
		LowFidelityMaterialSwap.DSwapFunction swapFunc = DoSwap_LookUp;
		if (_lowFiMaterial != null)
		{
			swapFunc = _specificNormalMaterial != null ? DoSwap_Specific : DoSwap_Default;
		}
		else if (_specificNormalMaterial != null)
		{
			swapFunc = DoSwap_SpecificLookUp;
		}
		if (_affectChildren)
		{
			DoSwapRecursive(transform, swapFunc);
		}
		else
		{
			DoSwap(gameObject, swapFunc);
		}
	}

	private void DoSwap(GameObject obj, LowFidelityMaterialSwap.DSwapFunction swapFunc)
	{
		foreach (Renderer renderer in obj.GetComponents<Renderer>())
		{
			foreach (Material normalMaterial in renderer.sharedMaterials)
			{
				// When one material fills two slots, the first call replaces both, so the second
				// call finds no match.
				swapFunc(renderer, normalMaterial);
			}
		}
	}

	private void DoSwapRecursive(Transform trans, LowFidelityMaterialSwap.DSwapFunction swapFunc)
	{
		DoSwap(trans.gameObject, swapFunc);
		// Enumerating a Transform yields its direct children, so the recursion covers the whole
		// hierarchy, parents before children.
		foreach (Transform child in trans)
		{
			DoSwapRecursive(child, swapFunc);
		}
	}

	private void DoSwap_Default(Renderer renderer, Material normalMaterial)
	{
		Replace(renderer, normalMaterial, _lowFiMaterial);
	}

	private void DoSwap_Specific(Renderer renderer, Material normalMaterial)
	{
		if (normalMaterial == _specificNormalMaterial)
		{
			Replace(renderer, normalMaterial, _lowFiMaterial);
		}
	}

	private void DoSwap_LookUp(Renderer renderer, Material normalMaterial)
	{
		Material lowFiMaterial = LowFidelityMaterialLookUp._pInstance.GetLowFidelityMaterial(normalMaterial);
		// A null result means the table has no counterpart, and the slot keeps its normal
		// material.
		if (lowFiMaterial != null)
		{
			Replace(renderer, normalMaterial, lowFiMaterial);
		}
	}

	private void DoSwap_SpecificLookUp(Renderer renderer, Material normalMaterial)
	{
		// Only slots holding exactly the chosen material go on to the table look-up.
		if (normalMaterial == _specificNormalMaterial)
		{
			DoSwap_LookUp(renderer, normalMaterial);
		}
	}

	/// <summary>
	/// Puts the low-fidelity material in every slot of the renderer that holds the normal one.
	/// </summary>
	private static void Replace(Renderer renderer, Material normalMaterial, Material lowFiMaterial)
	{
		Material[] materials = renderer.sharedMaterials;
		for (int i = 0; i < materials.Length; i++)
		{
			if (materials[i] == normalMaterial)
			{
				materials[i] = lowFiMaterial;
			}
		}
		// Assigning the array back is what changes the renderer.
		renderer.sharedMaterials = materials;
	}

	private const string LOG_TAG = "[LowFidelityMaterialSwap] ";

	[SerializeField]
	private Material _lowFiMaterial;

	[SerializeField]
	private Material _specificNormalMaterial;

	[SerializeField]
	private bool _affectChildren;

	/// <summary>
	/// All four DoSwap_ variants share this signature, so the choice is made once.
	/// </summary>
	private delegate void DSwapFunction(Renderer renderer, Material normalMaterial);
}
