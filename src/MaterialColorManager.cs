using UnityEngine;

public class MaterialColorManager : MirevexMonoSingleton<MaterialColorManager>
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[MaterialColorManager] ";

	/// <summary>
	/// The player, zombie and helper modifiers are each paired with their own HueFader layer.
	/// </summary>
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
	}

	public void ShowAllColorChangeLayers()
	{
	}

	public void ShowPlayerColorChanger()
	{
	}

	public void ShowZombieColorChanger()
	{
	}

	public void ShowHelperColorChanger()
	{
	}
}
