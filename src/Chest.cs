/*
 * Holds one reward, either a resource or coins, and pays it out when the player lingers in its
 * trigger. Start picks the reward from the GameManager unless SetAdvertChest_WorkbenchSA has
 * already marked it as the workbench advert chest, then works out the amount and shows the
 * matching model. Open either pays at once or hands the chest to ScreenOverlayChest, which can
 * call back into OnGiveRewardBegin or BeginCooldown. Paying out, or a level-ending game state,
 * destroys the chest after REMOVE_DELAY. OnDestroy then unsubscribes and tells the GameManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Chest : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Chest] ";

	private const float REOPEN_COOLDOWN = 3f;

	/// <summary> Time left for the open animation before the chest goes. </summary>
	private const float REMOVE_DELAY = 1f;

	[SerializeField]
	private Transform _visual;

	[SerializeField]
	private ParticleSystem _pfx;

	[SerializeField]
	private Animation _openAnimation;

	[SerializeField]
	private Animation _idleAnimation;

	[SerializeField]
	private GameObject _workbenchBonusCoin;

	[SerializeField]
	private GameObject _wood;

	[SerializeField]
	private GameObject _rope;

	[SerializeField]
	private GameObject _metal;

	[SerializeField]
	private string _adPlacementID;

	private float _closedScreenTime;

	private GlobalDefines.EResourceType _rewardResource;

	private GlobalDefines.ECurrencyType _rewardCurrency;

	private GlobalDefines.ERewardType _rewardType;

	private List<CoinReward> _coinRewards;

	private int _rewardCurrencyTotal;

	private int _rewardResourceTotal;

	private bool _isGivingRewards;

	private bool _isWorkbenchAdvertChest;

	/// <summary> How far the chest is moved from its tile away from the follow camera. </summary>
	public float _moveDistance;

	public float _pDistanceModifierForRaftTiles { get; set; }

	public bool _pIsBeaconChest;

	private void Start()
	{
		// The workbench advert chest keeps the coin reward set by SetAdvertChest_WorkbenchSA, so
		// that call has to come before Start.
		if (!_isWorkbenchAdvertChest)
		{
			GlobalDefines.Reward reward = GameManager._pInstance.GetChestReward(transform.position, _pIsBeaconChest);
			_rewardType = reward.rewardType;
			_rewardResource = reward.resourceType;
			_rewardCurrency = reward.currencyType;
		}

		// The list only gets an entry for a currency reward.
		_coinRewards = new List<CoinReward>();
		if (_rewardType == GlobalDefines.ERewardType.RESOURCE)
			_rewardResourceTotal = GameManager.NTestMapping.resource_chest_reward_amount;
		else
		{
			// Coins scale with the raft's goal multiplier. For example, an amount of 10 and a
			// multiplier of 1.24 give 12.4, which rounds to 12.
			_rewardCurrencyTotal = Mathf.RoundToInt(GameManager.NTestMapping.resource_chest_reward_amount * GameManager.GetGoalRewardMultiplierForRaft());
			_coinRewards.Add(new CoinReward { value = _rewardCurrencyTotal });
		}

		bool isResource = _rewardType == GlobalDefines.ERewardType.RESOURCE;
		_wood.SetActive(isResource && _rewardResource == GlobalDefines.EResourceType.WOOD);
		_rope.SetActive(isResource && _rewardResource == GlobalDefines.EResourceType.ROPE);
		_metal.SetActive(isResource && _rewardResource == GlobalDefines.EResourceType.METAL);
		// The coin model shows for any reward that is not a resource.
		_workbenchBonusCoin.SetActive(!isResource);
		_idleAnimation.Play();
		GameManager._OnGameStateChanged += OnGameStateChanged;
	}

	private void OnDestroy()
	{
		GameManager._OnGameStateChanged -= OnGameStateChanged;
		// Skips the notice when the manager is already gone, as it can be during teardown.
		if (GameManager._pInstance)
			GameManager._pInstance.OnChestRemoved(this);
	}

	private void OnTriggerStay(Collider other)
	{
		bool isScreenShowing = ScreenOverlayChest.Instance != null && ScreenOverlayChest.Instance._pIsShowing;
		// This runs on every physics step while the player overlaps, so these checks stop repeat
		// opening. _isGivingRewards is never cleared, so a chest pays only once. If the screen
		// closed at 10 s, the chest can reopen only after 13 s.
		if (other.CompareTag(GlobalDefines.TAG_PLAYER) && !_isGivingRewards && !isScreenShowing && Time.time - _closedScreenTime > REOPEN_COOLDOWN)
			Open();
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(GlobalDefines.TAG_PLAYER))
			CloseScreen();
	}

	private void CloseScreen()
	{
		// Hides the screen only when it shows this chest, so leaving one chest leaves another's
		// screen alone.
		if (ScreenOverlayChest.Instance != null && ScreenOverlayChest.Instance._pIsShowing && ScreenOverlayChest.Instance._pChest == this)
			ScreenOverlayChest.Instance.HideScreen();
		// The time is recorded even if no screen was open, so walking off also starts the
		// cooldown.
		_closedScreenTime = Time.time;
	}

	public void Open()
	{
		// A chest with an ad placement is offered on the chest screen; any other gives its reward now.
		if (string.IsNullOrEmpty(_adPlacementID) || ScreenOverlayChest.Instance == null)
		{
			OnGiveRewardBegin();
			return;
		}

		ScreenOverlayChest.Instance._pChest = this;
		ScreenOverlayChest.Instance.ShowScreen();
	}

	public void SetAdvertChest_WorkbenchSA()
	{
		_isWorkbenchAdvertChest = true;
		_rewardType = GlobalDefines.ERewardType.CURRENCY;
		_rewardCurrency = GlobalDefines.ECurrencyType.COIN;
	}

	public void OnGiveRewardBegin()
	{
		// Guards against a second payout when both the screen and the trigger call in.
		if (_isGivingRewards)
			return;

		_isGivingRewards = true;
		_openAnimation.Play();
		_pfx.Play();
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_CHEST_OPEN, transform.position);
		if (_rewardType == GlobalDefines.ERewardType.RESOURCE)
			ResourceManager.AddResource(transform.position, _rewardResource, _rewardResourceTotal);
		else
			CurrencyManager.AddCoin(transform.position, _rewardCurrencyTotal);
		// The delayed destroy leaves time for the open animation and particles.
		Remove();
	}

	/// <summary>
	/// Lets the chest screen start the same reopen cooldown that leaving the trigger does.
	/// </summary>
	public void BeginCooldown()
	{
		_closedScreenTime = Time.time;
	}

	public void Remove()
	{
		Destroy(gameObject, REMOVE_DELAY);
	}

	private void OnGameStateChanged(GameManager.EGameState state)
	{
		// A chest does not outlive its level.
		if (state == GameManager.EGameState.HELICOPTER_RESCUE || state == GameManager.EGameState.LOAD_NEXT_LEVEL || state == GameManager.EGameState.LOAD_RANDOM_LEVEL || state == GameManager.EGameState.LOAD_CURRENT_LEVEL)
			Remove();
	}

	public GlobalDefines.ERewardType _pRewardType => _rewardType;

	public GlobalDefines.EResourceType _pRewardResource => _rewardResource;

	public GlobalDefines.ECurrencyType _pRewardCurrency => _rewardCurrency;

	public int _pResourceAmount => _rewardResourceTotal;

	public int _pCurrencyAmount => _rewardCurrencyTotal;

	public string _pAdPlacementID => _adPlacementID;

	[Serializable]
	public class CoinReward
	{
		public int value;
	}
}
