using System;
using UnityEngine;

public class CurrencyManager : InitialisationObject
{
	private const string DEBUG_LOG_PREFIX = "[CurrencyManager] ";

	[SerializeField] private int _playerStartCoins = 0;
	private static int _coins;

	public static int _pCoins
	{
		get { return _coins; }
	}

	public static event Action<int> _OnCoinValueChanged;

	public override void startInitialising()
	{
		Load();
	}

	/// <summary>
	/// Coins are added only when the flying-coin animation completes, not when the method returns.
	/// </summary>
	public static void AddCoin(Vector3 fromPosition, int value = 1)
	{
		ResourceManager.FlyToHud(fromPosition, hud => hud._pCoinPosition, ScreenLayerEffects.EMoverType.COIN, () =>
			{
				_coins += value;
				Save();
				if (_OnCoinValueChanged != null)
				{
					_OnCoinValueChanged(_coins);
				}
			});
	}

	/// <summary>
	/// From a point already on the HUD, where the effects layer flies nothing, so the coins are
	/// added at once.
	/// </summary>
	public static void AddCoinUI(Vector3 fromUIPosition, int value = 1)
	{
		_coins += value;
		Save();
		if (_OnCoinValueChanged != null)
		{
			_OnCoinValueChanged(_coins);
		}
	}

	public static void DeductCoins(int amount)
	{
		_coins -= amount;
		// The balance is clamped at zero, so deducting more than the balance just empties it.
		_coins = Math.Max(0, _coins);
		Save();
		if (_OnCoinValueChanged != null)
		{
			_OnCoinValueChanged(_coins);
		}
	}

	private void Load()
	{
		int savedCoins = PlayerPrefs.GetInt(GlobalDefines.SK_COINS, -1);
		// A negative saved value means nothing was stored yet, so the start amount is used and
		// written back.
		if (savedCoins > -1)
		{
			_coins = savedCoins;
		}
		else
		{
			_coins = _playerStartCoins;
			Save();
		}
		if (_OnCoinValueChanged != null)
		{
			_OnCoinValueChanged(_coins);
		}
	}

	private static void Save()
	{
		PlayerPrefs.SetInt(GlobalDefines.SK_COINS, _coins);
	}
}
