using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Chest : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Chest] ";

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

	/// <summary>
	/// Public field, so Unity serialises it and shows it in the inspector, and any other script can
	/// set it directly.
	/// </summary>
	public bool _pIsBeaconChest;

	private void Start()
	{
	}

	private void OnDestroy()
	{
	}

	private void OnTriggerStay(Collider other)
	{
	}

	private void OnTriggerExit(Collider other)
	{
	}

	private void CloseScreen()
	{
	}

	public void Open()
	{
	}

	public void SetAdvertChest_WorkbenchSA()
	{
	}

	public void OnGiveRewardBegin()
	{
	}

	public void BeginCooldown()
	{
	}

	public void Remove()
	{
	}

	private void OnGameStateChanged(GameManager.EGameState state)
	{
	}

	/// <summary>
	/// Read-only views of the chosen reward. The backing fields are private, so only this class can
	/// change them.
	/// </summary>
	public GlobalDefines.ERewardType _pRewardType => _rewardType;

	public GlobalDefines.EResourceType _pRewardResource => _rewardResource;

	public GlobalDefines.ECurrencyType _pRewardCurrency => _rewardCurrency;

	public int _pResourceAmount => _rewardResourceTotal;

	public int _pCurrencyAmount => _rewardCurrencyTotal;

	public string _pAdPlacementID => _adPlacementID;

	/// <summary>
	/// Serializable so Unity can store CoinReward entries inside serialised lists and show them in
	/// the inspector.
	/// </summary>
	[Serializable]
	public class CoinReward
	{
		public int value;
	}
}
