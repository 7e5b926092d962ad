/*
 * Keeps three hue-fader layers, each paired with a colour modifier, and shows none, one or all of
 * them at a time. A pressed modifier calls ShowColorChanger, which picks its paired layer and
 * passes it to ShowLayers. ShowLayers walks all three layers and fades the listed ones in and
 * every other one out.
 */
using UnityEngine;

public class MaterialColorManager : MirevexMonoSingleton<MaterialColorManager>
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[MaterialColorManager] ";
	private const float FADE_IN_TIME = 0.25f;

	[SerializeField]
	private MaterialColorModifier _playerColorModifier;

	[SerializeField]
	private HueFader _playerColorLayer;

	[SerializeField]
	private MaterialColorModifier _zombieColorModifier;

	[SerializeField]
	private HueFader _zombieColorLayer;

	[SerializeField]
	private MaterialColorModifier _helperColorModifier;

	[SerializeField]
	private HueFader _helperColorLayer;

	private void Start()
	{
		// With no layers passed, all three fade out, so every colour changer starts hidden.
		ShowLayers();
	}

	public void ShowAllColorChangeLayers()
	{
		ShowLayers(_playerColorLayer, _zombieColorLayer, _helperColorLayer);
	}

	public void ShowPlayerColorChanger()
	{
		ShowLayers(_playerColorLayer);
	}

	public void ShowZombieColorChanger()
	{
		ShowLayers(_zombieColorLayer);
	}

	public void ShowHelperColorChanger()
	{
		ShowLayers(_helperColorLayer);
	}

	/// <summary>
	/// Shows only the layer paired with the pressed modifier.
	/// </summary>
	public void ShowColorChanger(MaterialColorModifier modifier)
	{
		// Matching is by reference, and a modifier that is none of the three changes nothing.
		if (modifier == _playerColorModifier)
			ShowPlayerColorChanger();
		else if (modifier == _zombieColorModifier)
			ShowZombieColorChanger();
		else if (modifier == _helperColorModifier)
			ShowHelperColorChanger();
	}

	/// <summary>
	/// Fades the given layers in and the others out.
	/// </summary>
	private void ShowLayers(params HueFader[] shownLayers)
	{
		// All three layer fields must be assigned, since each one receives a fade whether shown or
		// not.
		foreach (HueFader layer in new[] { _playerColorLayer, _zombieColorLayer, _helperColorLayer })
		{
			if (System.Array.IndexOf(shownLayers, layer) >= 0)
				layer.Fade(1f, FADE_IN_TIME);
			else
				layer.FadeOut();
		}
	}
}
