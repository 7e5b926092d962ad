using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using Game.UI.Animations;
using Game.UI;
using MapAbstractionLayer;
using UnityEngine;
using UnityEngine.Assertions;

using Random = UnityEngine.Random;

/// <summary>
/// Trades one batch of a gathered resource for currency at a time while the player stays in the
/// trigger. A sign bubble and flying icons show each trade.
/// </summary>
public class SimpleShop : MonoBehaviour
{
	[SerializeField]
	private SpeechBubble _shopSignBubble;

	[SerializeField]
	private GlobalDefines.EResourceType _resourceExchangeType;
	[SerializeField]
	private int _resourcePerExchange;
	[SerializeField]
	private int _coinsPerExchange;

	[SerializeField]
	private Sprite woodIcon;

	[SerializeField]
	private Sprite metalIcon;

	[SerializeField]
	private Sprite ropeIcon;

	[SerializeReference]
	private Transform _collectionPointTransform;

	private const float JUMP_TIME = 0.3f;

	private bool _canHideSign = false;

	private int _currentItemIndex;
	private float _startExchangeDelay;
	private float _exchangeTime;
	private bool _exchangeInProgress;

	private void Start()
	{
		// The sign stays hidden until the player first enters.
		_shopSignBubble?.gameObject.SetActive(false);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("PlayerUnit"))
		{
			ShowSignAlert();

			// False means a batch was taken and more of that resource remains. The stay delay then
			// restarts from zero.
			if (!ExchangeResourceForCurrency())
			{
				_startExchangeDelay = 0;
			}
		}
	}

	private async void SendResource(Vector3 fromPos, GlobalDefines.EResourceType resourceType)
	{
		_exchangeInProgress = true;

		_currentItemIndex = (int) resourceType;
		string itemName = null;
		switch (resourceType)
		{
			case GlobalDefines.EResourceType.Wood:
				itemName = "TX_CMN_Wood";
				break;
			case GlobalDefines.EResourceType.Metal:
				_currentItemIndex += -1;
				itemName = "TX_CMN_Metal";
				break;
			case GlobalDefines.EResourceType.Rope:
				_currentItemIndex += -2;
				itemName = "TX_CMN_Rope";
				break;
		}

		InventoryItem inventoryItem = 
			new InventoryItem(((GlobalDefines.EResourceType) _currentItemIndex).ToString(), new GlobalDefines.VInt2(1, 1));
		if (Singleton<DescriptionTooltip>.Instance != null)
		{
			Singleton<DescriptionTooltip>.Instance.SetItemInfo(itemName, "TX_CMN_Exchange");
		}
		
		UIFromToMover game =  await Singleton<CollectHelper>.Instance.MoveIcon(inventoryItem, _collectionPointTransform.position,
			fromPos + Vector3.up);
		
		// The icon lives for _exchangeTime seconds, which OnTriggerStay or OnTriggerExit may
		// already have set to zero.
		Destroy(game.gameObject, _exchangeTime);
		
		// Update drives MoveItem only while this flag is set, which is while the icon flight is
		// awaited.
		_exchangeInProgress = false;
	}

	private bool ExchangeResourceForCurrency()
	{
		var exchanged = false;
		int resourceAmount = 0;

		foreach (GlobalDefines.EResourceType type in Enum.GetValues(typeof(GlobalDefines.EResourceType)))
		{
			// No point in trying to exchange resource if player does not have enough of them.
			if (Singleton<InventoryResource>.Instance.GetCountResource(type) < _resourcePerExchange)
			{
				continue;
			}

			// Stop keeping count after a valid resource has been found.
			if (resourceAmount == 0)
			{
				resourceAmount = Singleton<InventoryResource>.Instance.GetCountResource(type);
			}
			
			Singleton<InventoryResource>.Instance.AddResource(type, -_resourcePerExchange);
			Singleton<InventoryResource>.Instance.AddResource(_resourceExchangeType, _coinsPerExchange);

			// Only exchange for one visible resource per call, no matter the count of resources, prevents large area of coin effects
			exchanged = true;
			resourceAmount -= _resourcePerExchange;
			break;
		}

		// Run coroutine while the player is still within the trigger.
		if (exchanged)
		{
			StartCoroutine(ShopCoinExchange());
		}

		// True when nothing could be traded or the traded resource is now at zero. For example, 10
		// wood at 5 per exchange leaves 5, so the result is false.
		return resourceAmount == 0;
	}

	private IEnumerator ShopCoinExchange()
	{
		if (GlobalDefines.PlayMode != GlobalDefines.EPlayMode.Campaign && Singleton<SaveManager>.Instance.SaveData.ShopReveal)
		{
			_shopSignBubble.gameObject.SetActive(false);
		}
		else
		{
			_shopSignBubble.SetFunctionMode(SpeechBubble.EMode.SHOP);
		}

		// When started from OnTriggerStay, both fields were just set to zero, so this wait is zero
		// seconds.
		yield return new WaitForSeconds(_startExchangeDelay + _exchangeTime * 0.5f);

		_shopSignBubble.SetFunctionMode(SpeechBubble.EMode.CHECK);
		SendResource(_collectionPointTransform.parent.position,_resourceExchangeType);
	}
	
	public void ShowSignAlert()
	{
		_canHideSign = false;
		if (GlobalDefines.PlayMode != GlobalDefines.EPlayMode.Campaign && Singleton<SaveManager>.Instance.SaveData.ShopReveal)
		{
			_shopSignBubble.gameObject.SetActive(true);
			Singleton<LeanTweenManager>.Instance.AddTween(_shopSignBubble.rectTransform, UIPopup.POPUP_MOV_Y, UIPopup.POPUP_SPEED_HALF,
				5.5f, new Vector3(0, 0.5f, 0), _shopSignBubble.rectTransform.localPosition.x + 0.5f, false).SetOnComplete(
				() => _canHideSign = true);
		}
		else
		{
			_shopSignBubble.SetFunctionMode(SpeechBubble.EMode.SHOP);
		}
	}

	public void HideSignAlert()
	{
		_canHideSign = false;
		_shopSignBubble.gameObject.SetActive(false);
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("PlayerUnit"))
		{
			_startExchangeDelay = 0;
			_exchangeTime = 0;
			
			if (_canHideSign)
			{
				// Invoked by name, so renaming HideSignAlert breaks the delayed hide. The sign
				// only hides once its tween has finished.
				Invoke("HideSignAlert", 2f);
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("PlayerUnit"))
		{
			if (_startExchangeDelay < 0.3f)
			{
				// A random value from 0.5 to 3.5, truncated, gives 0, 1, 2 or 3. Zero draws add
				// nothing, so the trade waits for a nonzero draw to lift the delay past 0.3 and
				// then runs on the next stay call.
				_exchangeTime = (int) (Random.Range(0.05f, 0.35f) * 10);
				_startExchangeDelay += _exchangeTime;
			}
			else
			{
				_startExchangeDelay = 0;
				_exchangeTime = 0;

				ExchangeResourceForCurrency();
			}
		}
	}

	private void Update()
	{
		// Each frame of an exchange starts another coroutine. Every one waits _exchangeTime and
		// then reads the current _currentItemIndex, not its argument.
		if (GlobalDefines.IsInGameLoop && _currentItemIndex < 3 && _exchangeInProgress && Singleton<SaveManager>.Instance.SaveData.ShopReveal)
		{
			Singleton<CollectHelper>.Instance.MoveItem((GlobalDefines.EResourceType) _currentItemIndex);
			IEnumerator WaitFor(int resourceType)
			{
				yield return new WaitForSeconds(_exchangeTime);

				Singleton<CollectHelper>.Instance.MoveItem((GlobalDefines.EResourceType) _currentItemIndex, false);
			}
			StartCoroutine(WaitFor(_currentItemIndex));
		}
	}
}
