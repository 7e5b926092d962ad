using System;
using UnityEngine;

/// <summary>
/// The player's store of wood, metal and rope, kept in PlayerPrefs under SK_RESOURCES and the
/// type's number. Coins are kept apart, in CurrencyManager.
/// </summary>
public static class ResourceManager
{
	private const string DEBUG_LOG_PREFIX = "[ResourceManager] ";

	private const float MOVER_SPEED = 2000f;

	/// <summary> Raised with the resource type and the change in its amount. </summary>
	public static event Action<GlobalDefines.EResourceType, int> _OnResourceChanged;

	public static int GetResourceAmount(GlobalDefines.EResourceType resourceType)
	{
		return PlayerPrefs.GetInt(GlobalDefines.SK_RESOURCES + (int)resourceType, 0);
	}

	/// <summary> held reports the whole amount held, whether or not it covers the amount asked. </summary>
	public static bool CanAfford(GlobalDefines.EResourceType resourceType, int amount, out int held)
	{
		held = GetResourceAmount(resourceType);
		return held >= amount;
	}

	public static bool CanAfford(GlobalDefines.EResourceType resourceType, int amount = 1)
	{
		return CanAfford(resourceType, amount, out _);
	}

	/// <summary> A negative amount takes away; the amount never drops below zero. </summary>
	public static void AddResource(GlobalDefines.EResourceType resourceType, int amount)
	{
		int held = GetResourceAmount(resourceType);
		int newAmount = Mathf.Max(0, held + amount);
		PlayerPrefs.SetInt(GlobalDefines.SK_RESOURCES + (int)resourceType, newAmount);
		_OnResourceChanged?.Invoke(resourceType, newAmount - held);
	}

	/// <summary>
	/// Flies an icon from the world position to the resource's HUD slot and adds the amount when it
	/// lands.
	/// </summary>
	public static void AddResource(Vector3 fromPosition, GlobalDefines.EResourceType resourceType, int amount = 1)
	{
		FlyToHud(fromPosition, hud => hud.GetSlotPosition(resourceType), (ScreenLayerEffects.EMoverType)resourceType, () => AddResource(resourceType, amount));
	}

	/// <summary>
	/// Flies an icon of the mover type from the world position to the HUD point, then calls
	/// onLanded, pulses the HUD and gives the icon back. Without the HUD onLanded is called at once.
	/// </summary>
	public static async void FlyToHud(Vector3 fromPosition, Func<ScreenGame, Vector3> hudPoint, ScreenLayerEffects.EMoverType moverType, Action onLanded)
	{
		ScreenLayerEffects effects = ScreenLayerEffects.Instance;
		if (effects == null || ScreenGame.Instance == null)
		{
			onLanded();
			return;
		}

		UIFromToMover mover = null;
		mover = await effects.StartMover(fromPosition, hudPoint(ScreenGame.Instance), 0f, 0f, MOVER_SPEED, 0f, moverType, ScreenLayerEffects.EMoverAction.WORLD_TO_UI, () =>
		{
			onLanded();
			// The slot that took it pulses.
			if (moverType == ScreenLayerEffects.EMoverType.COIN) ScreenGame.Instance.PulseCoins(); else ScreenGame.Instance.PulseInventorySlot((GlobalDefines.EResourceType)moverType);
			effects.ReturnToPool(mover.gameObject, moverType);
		});
	}

	/// <summary> Takes the amount only when all of it is held. </summary>
	public static bool SpendResource(GlobalDefines.EResourceType resourceType, int amount)
	{
		if (!CanAfford(resourceType, amount))
			return false;

		AddResource(resourceType, -amount);
		return true;
	}
}
