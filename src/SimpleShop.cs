using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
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

	[SerializeField]
	private Transform _collectionPointTransform;

	private const float JUMP_TIME = 0.3f;

	private bool _canHideSign = false;

	private int _currentItemIndex;
	private float _startExchangeDelay;
	private float _exchangeTime;
	private bool _exchangeInProgress;

	public GlobalDefines.EResourceType _pResourceExchangeType => _resourceExchangeType;

	private void Start()
	{
		// The sign stays hidden until the player first enters.
		_shopSignBubble?.gameObject.SetActive(false);

		// Each kind of shop pays the rate set for it.
		switch (_resourceExchangeType)
		{
			case GlobalDefines.EResourceType.WOOD:
				_resourcePerExchange = GameManager.NTestMapping.resource_per_coin_reward_at_wood_shop;
				_coinsPerExchange = GameManager.NTestMapping.coin_reward_at_wood_shop;
				break;
			case GlobalDefines.EResourceType.METAL:
				_resourcePerExchange = GameManager.NTestMapping.resource_per_coin_reward_at_metal_shop;
				_coinsPerExchange = GameManager.NTestMapping.coin_reward_at_metal_shop;
				break;
			case GlobalDefines.EResourceType.ROPE:
				_resourcePerExchange = GameManager.NTestMapping.resource_per_coin_reward_at_rope_shop;
				_coinsPerExchange = GameManager.NTestMapping.coin_reward_at_rope_shop;
				break;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag(GlobalDefines.TAG_PLAYER))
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

	/// <summary>
	/// The coins of one trade fly from the shop to the HUD, counted as they land. The icon is
	/// shown for _exchangeTime seconds.
	/// </summary>
	private void SendResource(Vector3 fromPos, GlobalDefines.EResourceType resourceType)
	{
		_exchangeInProgress = true;

		_currentItemIndex = (int) resourceType;
		CurrencyManager.AddCoin(fromPos + Vector3.up, _coinsPerExchange);

		// Update drives the item icon only while this flag is set.
		_exchangeInProgress = false;
	}

	private bool ExchangeResourceForCurrency()
	{
		var exchanged = false;
		int resourceAmount = 0;

		// The shop buys only its own resource.
		foreach (GlobalDefines.EResourceType type in new[] { _resourceExchangeType })
		{
			// No point in trying to exchange resource if player does not have enough of them.
			if (ResourceManager.GetResourceAmount(type) < _resourcePerExchange || _resourcePerExchange <= 0)
			{
				continue;
			}

			// Stop keeping count after a valid resource has been found.
			if (resourceAmount == 0)
			{
				resourceAmount = ResourceManager.GetResourceAmount(type);
			}
			
			ResourceManager.AddResource(type, -_resourcePerExchange);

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
		if (ShopReveal._pIsRevealed)
		{
			_shopSignBubble.gameObject.SetActive(false);
		}
		else
		{
			ShowExchange();
		}

		// When started from OnTriggerStay, both fields were just set to zero, so this wait is zero
		// seconds.
		yield return new WaitForSeconds(_startExchangeDelay + _exchangeTime * 0.5f);

		_shopSignBubble.Hide();
		SendResource(_collectionPointTransform.parent.position,_resourceExchangeType);
	}
	
	public void ShowSignAlert()
	{
		_canHideSign = false;
		if (ShopReveal._pIsRevealed)
		{
			_shopSignBubble.gameObject.SetActive(true);
			// The sign rises a little into view; it may hide once it has arrived.
			_shopSignBubble.transform.DOLocalMove(_shopSignBubble.transform.localPosition + new Vector3(0, 0.5f, 0), JUMP_TIME).OnComplete(
				() => _canHideSign = true);
		}
		else
		{
			ShowExchange();
		}
	}

	/// <summary> The sign shows the trade: the resource and amount taken for the coins paid. </summary>
	private void ShowExchange()
	{
		_shopSignBubble.SetExchangeSourceSprite(_resourceExchangeType == GlobalDefines.EResourceType.WOOD ? woodIcon : (_resourceExchangeType == GlobalDefines.EResourceType.METAL ? metalIcon : ropeIcon));
		_shopSignBubble._pSourceText.text = $"x{_resourcePerExchange}";
		_shopSignBubble._pDestinationText.text = $"x{_coinsPerExchange}";
		_shopSignBubble.Show();
	}

	public void HideSignAlert()
	{
		_canHideSign = false;
		_shopSignBubble.gameObject.SetActive(false);
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag(GlobalDefines.TAG_PLAYER))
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
		if (other.gameObject.CompareTag(GlobalDefines.TAG_PLAYER))
		{
			if (_startExchangeDelay < 0.3f)
			{
				// A random value from 0.5 to 3.5, truncated, gives 0, 1, 2 or 3. The stay time adds
				// up, so the next trade runs once the player has stayed 0.3 seconds.
				_exchangeTime = (int) (Random.Range(0.05f, 0.35f) * 10);
				_startExchangeDelay += Time.deltaTime;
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
	}
}
