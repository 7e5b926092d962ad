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
	/// Callers cannot await this. Coins are added only when the flying-coin animation completes,
	/// not when the method returns.
	/// </summary>
	public static async void AddCoin(Vector3 fromPosition, int value = 1)
	{
		UIFromToMover.FromTarget fromTarget = new UIFromToMover.FromTarget(fromPosition);

		UIFromToMover mover = await UIFromToMover.FetchPool(parent: UIManager._pTemporaryUI, preload: value);
		mover
			.Activate(fromTarget, _CoinUI._pInstance._pCoinUIttarget, 1f, 0.4f)
			.SetOnCompleteAction(() =>
			{
				_coins += value;
				if (_OnCoinValueChanged != null)
				{
					_OnCoinValueChanged(_coins);
				}
			});
	}

	public static async void AddCoinUI(Vector3 fromUIPosition, int value = 1)
	{
		UIFromToMover.FromTarget fromTarget = new UIFromToMover.FromTarget(fromUIPosition, UIManager._pTemporaryUI);

		UIFromToMover mover = await UIFromToMover.FetchPool(parent: UIManager._pTemporaryUI, preload: value);
		mover
			.Activate(fromTarget, _CoinUI._pInstance._pCoinUIttarget, 1f, 0.4f)
			.SetOnCompleteAction(() =>
			{
				_coins += value;
				if (_OnCoinValueChanged != null)
				{
					_OnCoinValueChanged(_coins);
				}
			});
	}

	public static void DeductCoins(int amount)
	{
		_coins -= amount;
		// The balance is clamped at zero, so deducting more than the balance just empties it.
		_coins = Math.Max(0, _coins);
		if (_OnCoinValueChanged != null)
		{
			_OnCoinValueChanged(_coins);
		}
	}

	private void Load()
	{
		int savedCoins = OfflineSave._Instance.GetCoinAmount();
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

	private void Save()
	{
		OfflineSave._Instance.SetCoinAmount(_coins);
	}
}
