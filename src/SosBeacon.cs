/*
 * Runs an SOS beacon that waits until its tile unlocks, then loads a saved state from PlayerPrefs
 * and shows either the broken or the fixed model. While the player stands near the broken beacon,
 * Update builds a requirements panel through BeginFixing and calls RepairStep every 0.3 seconds.
 * Each RepairStep spends one resource unit or all remaining coins, and helpers touching the
 * trigger add helper progress. Every payment goes through Save, which stores each requirement's
 * progress under the save key plus its index and a state value under the bare key. Once nothing is
 * owed, Save closes the panel and CompleteRepairRoutine marks the beacon fixed, then either starts
 * the rescue or drops a coin chest.
 */
using Cinemachine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SosBeacon : MonoBehaviour
{
	/// <summary>
	/// SwitchState only changes the models for BROKEN and FIXED; for NULL and INIT it just records
	/// the state.
	/// </summary>
	public enum EState
	{
		NULL,
		INIT,
		BROKEN,
		FIXED
	}

	/// <summary>
	/// One line of the repair bill: its kind, the resource it asks for, how much has been paid and
	/// how much is owed.
	/// </summary>
	[Serializable]
	public class RepairRequirement
	{
		public enum ERepairRequirementType
		{
			RESOURCE,
			COINS,
			HELPERS
		}

		public ERepairRequirementType _repairType;

		public GlobalDefines.EResourceType _resourceRepairType;

		/// <summary>
		/// Paid so far. It is loaded from PlayerPrefs when the beacon turns BROKEN and raised by
		/// the repair methods.
		/// </summary>
		[HideInInspector]
		public int _currentValue;

		/// <summary>
		/// Awake overwrites this for entries set in the Inspector, so the Inspector value does not
		/// survive.
		/// </summary>
		public int _targetValue;
	}

	private const string DEBUG_LOG_PREFIX = "[SosBeacon] ";

	/// <summary>
	/// Number of helpers a repair needs; Awake makes this the target of the HELPERS entry.
	/// </summary>
	private const int HELPER_REPAIR_COST = 1;

	/// <summary> The player fixes the beacon from within about 3 units of the stand point. </summary>
	private const float FIX_RANGE_SQRD = 9f;

	/// <summary> Seconds between one payment and the next while fixing. </summary>
	private const float REPAIR_INTERVAL = 0.3f;

	/// <summary>
	/// Time.time after which Update may run the next RepairStep.
	/// </summary>
	private float _nextRepairTime;

	[Header("SOS machine parts")]
	[SerializeField]
	private RepairRequirement[] _repairRequirements;

	[SerializeField]
	private Transform _standPoint;

	[SerializeField]
	private GameObject _beaconBroken;

	[SerializeField]
	private GameObject _beaconFixed;

	[SerializeField]
	private ParticleSystem _repairedPfx;

	[SerializeField]
	private GameObject _ftueArrow;

	[SerializeField]
	private ParticleSystem _confettiPfx;

	[SerializeField]
	private ParticleSystem _signalPfx;

	[SerializeField]
	private AudioSource _brokenAS;

	[SerializeField]
	private AudioSource _fixedAS;

	[SerializeField]
	private GameObject _requirementPrefab;

	[SerializeField]
	private Transform _requrementParentTransform;

	[SerializeField]
	private CanvasGroup _requirementsCanvas;

	[SerializeField]
	private RectTransform _panelRect;

	[SerializeField]
	private GameObject _sosCoinChest;

	/// <summary>
	/// Set once the tile is unlocked and the saved state has been applied, so the load happens only
	/// once.
	/// </summary>
	private bool _isInitialised;

	/// <summary>
	/// True while the panel exists and payments are taken. BeginFixing sets it and StopFixing
	/// clears it.
	/// </summary>
	private bool _isFixing;

	private Tile _tile;

	private EState _state;

	/// <summary>
	/// These three lists run parallel to _repairRequirements, one entry per requirement in array
	/// order. BeginFixing builds them and StopFixing empties them, so a requirement's index also
	/// indexes its label and bounce.
	/// </summary>
	private List<TMP_Text> _requirementTexts;

	private List<ReactBounce> _requirementsReact;

	private List<GameObject> _requirementObjs;

	/// <summary>
	/// Direct references to the coin and helper entries that Awake appends, so their progress is
	/// reachable without searching the array.
	/// </summary>
	private RepairRequirement _coinRequirement;

	private RepairRequirement _helperRequirement;

	/// <summary>
	/// Array length after Awake appends the coin and helper entries. Save treats the last two slots
	/// as those entries.
	/// </summary>
	private int _numRequirements;

	public bool _pIsUnlocked => _tile != null && _tile._pIsUnlocked;

	/// <summary>
	/// Built from the tile's name, so it needs the tile found in Start. Per-requirement keys append
	/// the index: for a tile named X, progress goes under X_SOS_Beacon0, X_SOS_Beacon1 and so on.
	/// </summary>
	public string _pSaveKey => _tile.name + "_SOS_Beacon";

	public bool _pIsFixed => _state == EState.FIXED;

	public bool _pIsInitialised => _isInitialised;

	public GameObject _pActionCircle => null;

	/// <summary>
	/// Metal cost for the current raft; GetTotalRepairCost multiplies it.
	/// </summary>
	public int _pCurrentRepairCost => GetResourceRepairCost(GlobalDefines.EResourceType.METAL);

	public int _pCurrentHelperCost => HELPER_REPAIR_COST;

	private void Awake()
	{
		// Each resource costs what the raft asks for it.
		foreach (RepairRequirement requirement in _repairRequirements)
		{
			requirement._targetValue = GetResourceRepairCost(requirement._resourceRepairType);
		}
		// Coins and helpers are appended after the Inspector entries, so they always take the last
		// two slots.
		List<RepairRequirement> list = new List<RepairRequirement>(_repairRequirements);
		list.Add(new RepairRequirement
		{
			_repairType = RepairRequirement.ERepairRequirementType.COINS,
			_currentValue = 0,
			_targetValue = GameManager.NTestMapping.coin_repair_requirement_for_raft[GameManager._p_CurrentRaftIndex]
		});
		list.Add(new RepairRequirement
		{
			_repairType = RepairRequirement.ERepairRequirementType.HELPERS,
			_currentValue = 0,
			_targetValue = _pCurrentHelperCost
		});
		_repairRequirements = list.ToArray();
		// Stops at the first HELPERS entry. Awake placed it after the COINS entry, so both
		// references are set by then.
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			if (_repairRequirements[i]._repairType == RepairRequirement.ERepairRequirementType.COINS)
			{
				_coinRequirement = _repairRequirements[i];
			}
			else if (_repairRequirements[i]._repairType == RepairRequirement.ERepairRequirementType.HELPERS)
			{
				_helperRequirement = _repairRequirements[i];
				break;
			}
		}
		_numRequirements = _repairRequirements.Length;
		_requirementObjs = new List<GameObject>();
		_requirementTexts = new List<TMP_Text>();
		_requirementsReact = new List<ReactBounce>();
	}

	private void Start()
	{
		_tile = GetComponentInParent<Tile>();
	}

	private void Update()
	{
		// Setup waits until the beacon's tile is unlocked.
		if (!_isInitialised)
		{
			if (!_pIsUnlocked)
			{
				return;
			}
			// 0 means nothing is saved. Save writes 2 while coins or helpers are owed and the
			// repair routine writes 3, so only 3 loads as FIXED.
			int savedState = PlayerPrefs.GetInt(_pSaveKey, 0);
			_isInitialised = true;
			if (savedState < 3)
			{
				SwitchState(EState.BROKEN);
			}
			else
			{
				SwitchState(EState.FIXED);
			}
		}
		// The player at the stand point fixes the broken beacon, paying a little at a time; fixing
		// ends once the player walks away.
		bool isPlayerNear = GameManager._pPlayer && (GameManager._pPlayer.transform.position - _standPoint.position).sqrMagnitude <= FIX_RANGE_SQRD;
		// Only one branch runs per frame, so the first payment comes on a frame after BeginFixing.
		// Fixing only starts from BROKEN.
		if (!_isFixing && isPlayerNear && _state == EState.BROKEN)
		{
			BeginFixing();
		}
		else if (_isFixing && !isPlayerNear)
		{
			StopFixing();
		}
		else if (_isFixing && Time.time >= _nextRepairTime)
		{
			// The next time is set from now rather than from the old time, so payments never bunch
			// up after a stall: at most one per 0.3s.
			_nextRepairTime = Time.time + REPAIR_INTERVAL;
			RepairStep();
		}
	}

	/// <summary>
	/// Pays one unit of the first resource still owed that the player holds, or the coins once
	/// the player has enough.
	/// </summary>
	private void RepairStep()
	{
		// Resources are tried in array order, so the first Inspector entry that is owed and
		// affordable is paid before later ones. Coins are tried only when no resource can be paid
		// this step.
		foreach (RepairRequirement requirement in _repairRequirements)
		{
			if (requirement._repairType == RepairRequirement.ERepairRequirementType.RESOURCE && requirement._currentValue < requirement._targetValue && ResourceManager.CanAfford(requirement._resourceRepairType))
			{
				RepairWithResource(requirement._resourceRepairType);
				return;
			}
		}
		// Coins are all or nothing. With 5 of 20 paid, the player needs at least 15 coins, and
		// RepairWithCoin then takes all 15.
		if (_coinRequirement._currentValue < _coinRequirement._targetValue && CurrencyManager._pCoins >= _coinRequirement._targetValue - _coinRequirement._currentValue)
		{
			RepairWithCoin();
		}
	}

	/// <summary> A helper reaching the beacon lends a hand with the repair. </summary>
	private void OnTriggerEnter(Collider other)
	{
		// Helpers count only while the panel is open, because RepairWithHelper writes into the
		// last requirement label.
		if (_isFixing && other.GetComponentInParent<Helper>() != null)
		{
			RepairWithHelper();
		}
	}

	/// <summary>
	/// Any type other than WOOD or ROPE uses the metal table, indexed by the current raft.
	/// </summary>
	private int GetResourceRepairCost(GlobalDefines.EResourceType resourceType)
	{
		int raftIndex = GameManager._p_CurrentRaftIndex;
		switch (resourceType)
		{
		case GlobalDefines.EResourceType.WOOD:
			return GameManager.NTestMapping.wood_repair_requirement_for_raft[raftIndex];
		case GlobalDefines.EResourceType.ROPE:
			return GameManager.NTestMapping.rope_repair_requirement_for_raft[raftIndex];
		default:
			return GameManager.NTestMapping.metal_repair_requirement_for_raft[raftIndex];
		}
	}

	public void ReturnToSafeArea()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} Returning Safe Area...", GetInstanceID());
		// Its work done, the next level's beacon starts broken.
		DeleteSaveData();
		GameManager.SwitchGameState(GameManager.EGameState.HELICOPTER_RESCUE);
	}

	public void ShowRequirements(bool isVisible)
	{
		float value = (isVisible ? 1f : 0f);
		_requirementsCanvas.alpha = value;
		_requirementsCanvas.gameObject.SetActive(isVisible);
	}

	public void ToggleFtueArrow(bool isActive)
	{
		_ftueArrow.SetActive(isActive);
	}

	public void OnHelicopterArrive()
	{
		_signalPfx.Play();
	}

	public void DeleteSaveData()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} Deleting SOS Beacon save data...", GetInstanceID());
		PlayerPrefs.DeleteKey(_pSaveKey);
		// Deletes one key per slot with the same index suffix that Save writes. This covers the
		// two appended slots only after Awake has run.
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			PlayerPrefs.DeleteKey(_pSaveKey + i);
		}
	}

	public Tile GetTile()
	{
		return _tile;
	}

	public void ShowCompatibleResource(GlobalDefines.EResourceType resType)
	{
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			// _requirementsReact is filled in BeginFixing, so this needs BeginFixing to have run
			// first.
			if (repairRequirement._resourceRepairType.Equals(resType))
			{
				_requirementsReact[i].enabled = true;
				_requirementsReact[i].Bounce();
			}
			else
			{
				_requirementsReact[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// _state is assigned after the switch, so NULL and INIT are recorded too.
	/// </summary>
	public void SwitchState(EState state)
	{
		switch (state)
		{
		case EState.NULL:
			break;
		case EState.INIT:
			break;
		case EState.BROKEN:
			_beaconFixed.SetActive(false);
			_beaconBroken.SetActive(true);
			_brokenAS.Play();
			// The progress paid so far is restored.
			for (int i = 0; i < _numRequirements; i++)
			{
				_repairRequirements[i]._currentValue = PlayerPrefs.GetInt(_pSaveKey + i, 0);
			}
			break;
		case EState.FIXED:
			_beaconBroken.SetActive(false);
			_brokenAS.Stop();
			_beaconFixed.SetActive(true);
			_fixedAS.Play();
			_signalPfx.Play();
			break;
		}
		_state = state;
	}

	private void BeginFixing()
	{
		_isFixing = true;
		ShowRequirements(isVisible: true);
		_numRequirements = _repairRequirements.Length;
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			string textDescription;
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.RESOURCE))
			{
				// A WOOD entry owing 4, for example, reads "WOOD x4". Coin and helper entries show
				// only "x" and the target.
				textDescription = repairRequirement._resourceRepairType + " x" + repairRequirement._targetValue;
			}
			else
			{
				textDescription = ((!repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS)) ? string.Format("x{0}", repairRequirement._targetValue) : string.Format("x{0}", repairRequirement._targetValue));
			}
			GlobalDefines.EResourceType resourceRepairType = repairRequirement._resourceRepairType;
			// Coin entries use the coin icon. Every other entry, helpers included, asks for the
			// icon of its resource type.
			Sprite sprite = ((!repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS)) ? GameManager._pInstance.GetResourceIcon(resourceRepairType) : GameManager._pInstance.GetCurrencyIcon(GlobalDefines.ECurrencyType.COIN));
			// Each BeginFixing instantiates fresh entries under the parent, and StopFixing
			// destroys them, so the lists stay one per requirement.
			GameObject requirementObj = UnityEngine.Object.Instantiate(_requirementPrefab, _requrementParentTransform);
			_requirementObjs.Add(requirementObj);
			ReactBounce react = requirementObj.GetComponent<ReactBounce>();
			react.enabled = true;
			_requirementsReact.Add(react);
			requirementObj.GetComponentInChildren<Image>().sprite = sprite;
			TMP_Text label = requirementObj.GetComponentInChildren<TMP_Text>();
			label.text = textDescription;
			_requirementTexts.Add(requirementObj.GetComponentInChildren<TMP_Text>());
		}
		for (int j = 0; j < _requirementsReact.Count; j++)
		{
			RepairRequirement repairRequirement = _repairRequirements[j];
			// Coin entries get a delay of 1.1s. Others stagger as 0.1 + (j+1)*0.1, so entry j=2
			// waits 0.4s.
			float stagger = ((repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS)) ? 1f : ((j + 1f) * 0.1f));
			_requirementsReact[j].enabled = false;
			float delay = 0.1f + stagger;
			UnityEngine.Debug.LogFormat("[SosBeacon] {0} _bounceReact[{1}] useCoinDelay {2}", GetInstanceID(), j, true);
			_requirementsReact[j].Bounce(delay, 0.8f, 1);
		}
		// Panel width and canvas x-scale follow the requirement count. Two Inspector resources
		// plus coins and helpers give 4, for an 850-wide panel at scale 3.2. Any count outside 2
		// to 4 uses the two-entry size.
		Vector3 localScale = _requirementsCanvas.transform.localScale;
		int numRequirements = _numRequirements;
		switch (numRequirements)
		{
		case 2:
			_panelRect.sizeDelta = new Vector2(380f, 150f);
			localScale.x = 1.6f;
			break;
		case 3:
			_panelRect.sizeDelta = new Vector2(650f, 144f);
			localScale.x = 2.5f;
			break;
		case 4:
			_panelRect.sizeDelta = new Vector2(850f, 138f);
			localScale.x = 3.2f;
			break;
		default:
			_panelRect.sizeDelta = new Vector2(380f, 150f);
			localScale.x = 1.6f;
			break;
		}
		_requirementsCanvas.transform.localScale = localScale;
	}

	/// <summary>
	/// Counts RESOURCE and COINS entries and leaves helpers out; two resources plus coins return 3.
	/// </summary>
	private int GetTotalRepairSource()
	{
		int num = 0;
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.RESOURCE) || repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Metal cost times that count. A metal cost of 10 with 3 sources gives 30, which the repair
	/// routine passes to the raft.
	/// </summary>
	public int GetTotalRepairCost()
	{
		return _pCurrentRepairCost * GetTotalRepairSource();
	}

	private bool RepairWithResource(GlobalDefines.EResourceType resType)
	{
		bool result = false;
		string resourceText = resType.ToString();
		TMP_Text requirementText = null;
		// Walks every slot and skips non-resource entries. It disables the bounce on resource
		// entries of other types until the matching entry is paid or found full.
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (!repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.RESOURCE))
			{
				continue;
			}
			GlobalDefines.EResourceType resourceRepairType = repairRequirement._resourceRepairType;
			if (resourceRepairType.Equals(resType))
			{
				if (_requirementTexts[i] != null)
				{
					requirementText = _requirementTexts[i];
				}
				// An entry already at its target is clamped to it and nothing is spent, so result
				// stays false.
				if (repairRequirement._currentValue >= repairRequirement._targetValue)
				{
					_repairRequirements[i]._currentValue = repairRequirement._targetValue;
					break;
				}
				int held = 0;
				// One unit per call; RepairStep's interval sets the pace.
				int requestedAmount = 1;
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					held = ResourceManager.GetResourceAmount(resourceRepairType);
					if (held >= requestedAmount)
					{
						_repairRequirements[i]._currentValue++;
						// The label shows the target, not the progress, so it still reads "ROPE
						// x5" after the second unit.
						requirementText.text = resourceText + " x" + _repairRequirements[i]._targetValue;
						ResourceManager.SpendResource(resType, requestedAmount);
						_requirementsReact[i].Bounce();
						// Save may finish the repair if this unit was the last thing owed.
						Save();
						result = true;
						break;
					}
				}
				// Reached when the player holds none of this resource; every bounce is then
				// re-enabled.
				UnityEngine.Debug.Log(DEBUG_LOG_PREFIX + "Not enough resources.");
				for (int j = 0; j < _repairRequirements.Length; j++)
				{
					_requirementsReact[j].enabled = true;
				}
			}
			else
			{
				_requirementsReact[i].enabled = false;
			}
		}
		if (!result)
		{
			UnityEngine.Debug.Log(DEBUG_LOG_PREFIX + "Not enough resources.");
		}
		return result;
	}

	private void RepairWithCoin()
	{
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS))
			{
				// Coins are paid in one go: the remaining amount is deducted and progress jumps to
				// the target.
				_requirementTexts[i].text = "x" + _coinRequirement._targetValue;
				CurrencyManager.DeductCoins(_coinRequirement._targetValue - _coinRequirement._currentValue);
				_coinRequirement._currentValue = _coinRequirement._targetValue;
				Save();
				SendCoin();
				break;
			}
		}
	}

	private void RepairWithHelper()
	{
		if (_helperRequirement._currentValue < _helperRequirement._targetValue)
		{
			_helperRequirement._currentValue++;
			// Writes to the last label, which belongs to the helper entry because Awake appends it
			// last and BeginFixing builds labels in array order. One helper of one shows as "1/1".
			_requirementTexts[_requirementTexts.Count - 1].text = _helperRequirement._currentValue + "/" + _helperRequirement._targetValue;
			Save();
		}
	}

	/// <summary>
	/// The coins are heard going in; the panel then hides and progress is saved.
	/// </summary>
	private void SendCoin()
	{
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_COIN_SPEND, _standPoint.position);
		ShowRequirements(isVisible: false);
		Save();
	}

	private void StopFixing()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} StopFixing...", GetInstanceID());
		_isFixing = false;
		ShowRequirements(isVisible: false);
		// The requirement entries are built afresh the next time fixing begins.
		_requirementObjs.ForEach(obj => Destroy(obj));
		_requirementObjs.Clear();
		_requirementTexts.Clear();
		_requirementsReact.Clear();
	}

	private void SendResource(GlobalDefines.EResourceType resourceType)
	{
		AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_RESOURCE, _standPoint.position);
		ShowRequirements(isVisible: false);
		Save();
	}

	/// <summary>
	/// Copies coin and helper progress into the last two slots and persists every slot's progress.
	/// </summary>
	private void Save()
	{
		_repairRequirements[_numRequirements - 2]._currentValue = _coinRequirement._currentValue;
		_repairRequirements[_numRequirements - 1]._currentValue = _helperRequirement._currentValue;
		for (int i = 0; i < _numRequirements; i++)
		{
			// Slot i is stored under the save key plus i, the same keys SwitchState reads back
			// when the beacon turns BROKEN.
			PlayerPrefs.SetInt(_pSaveKey + i, _repairRequirements[i]._currentValue);
		}
		// The scan stops at the first entry still owed. An owed coin or helper entry writes state
		// 2 and returns, while an owed resource only marks the repair as unfinished. With wood
		// paid and coins owed, for example, state 2 is saved and nothing else happens.
		bool isResourceShort = false;
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._currentValue >= repairRequirement._targetValue)
			{
				continue;
			}
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.COINS))
			{
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					PlayerPrefs.SetInt(_pSaveKey, 2);
					return;
				}
				continue;
			}
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepairRequirementType.HELPERS))
			{
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					PlayerPrefs.SetInt(_pSaveKey, 2);
					return;
				}
				continue;
			}
			isResourceShort = true;
			break;
		}
		// Every requirement met: fixing is over and the repair completes, once.
		if (!isResourceShort && _state == EState.BROKEN && _isFixing)
		{
			StopFixing();
			StartCoroutine(CompleteRepairRoutine());
			AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_RESOURCE_GAIN, _standPoint.position);
		}
	}

	/// <summary>
	/// Timeline: after 1s it saves 3, switches to FIXED and plays effects. After 1.5s more the raft
	/// hears of the repair, the helicopter is called and the signal goes up; then either the rescue
	/// starts or the beacon's coin chest appears.
	/// </summary>
	private IEnumerator CompleteRepairRoutine()
	{
		yield return new WaitForSeconds(1f);
		// State 3 is written before SwitchState, so a reload after this point comes back FIXED.
		PlayerPrefs.SetInt(_pSaveKey, 3);
		SwitchState(EState.FIXED);
		_confettiPfx.Play();
		_repairedPfx.Play();
		yield return new WaitForSeconds(1.5f);
		GameManager._pRaft.OnSOSBeaconRepair(GetTotalRepairCost());
		GameManager._pInstance.PulseHelicopter();
		// Each system is cleared before it plays, so the signal restarts from empty.
		// GetComponentsInChildren also returns the root's own system.
		List<ParticleSystem> list = new List<ParticleSystem>(_signalPfx.GetComponentsInChildren<ParticleSystem>());
		list.ForEach((ParticleSystem s) => s.Clear());
		foreach (ParticleSystem item in list)
		{
			item.Play();
		}
		if (GameManager.NTestMapping.auto_rescue_on_sos_beacon_repair)
		{
			ReturnToSafeArea();
		}
		else
		{
			// The beacon's coin chest pays out instead.
			Chest chest = Instantiate(_sosCoinChest, _standPoint.position, Quaternion.identity).GetComponent<Chest>();
			if (chest != null)
			{
				chest._pIsBeaconChest = true;
			}
		}
	}
}
