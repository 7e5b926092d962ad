using Cinemachine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Beacon the player repairs by meeting each entry in _repairRequirements. Progress is kept in
/// PlayerPrefs under _pSaveKey: 2 means repair is in progress, 3 means fixed, and any lower value
/// reads as broken.
/// </summary>
public class SosBeacon : MonoBehaviour
{
	public enum EState
	{
		NULL,
		INIT,
		BROKEN,
		FIXED
	}

	[Serializable]
	public class RepairRequirement
	{
		public enum ERepeairRequirementType
		{
			RESOURCE,
			COINS,
			HELPERS
		}

		public ERepeairRequirementType _repairType;

		public GlobalDefines.EResourceType _resourceRepairType;

		[HideInInspector]
		public int _currentValue;

		public int _targetValue;
	}

	private const string DEBUG_LOG_PREFIX = "[SosBeacon] ";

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

	private bool _isInitialised;

	private bool _isFixing;

	private Tile _tile;

	private EState _state;

	private List<TMP_Text> _requirementTexts;

	private List<ReactBounce> _requirementsReact;

	private List<GameObject> _requirementObjs;

	private RepairRequirement _coinRequirement;

	private RepairRequirement _helperRequirement;

	private int _numRequirements;

	public bool _pIsUnlocked => GameData.StoryProgress_SafeArea >= 1;

	/// <summary>
	/// Depends on _tile, which is only set in Start, so the key can't be read before then.
	/// </summary>
	public string _pSaveKey => _tile.name + "_SOS_Beacon";

	public bool _pIsFixed => _state == EState.FIXED;

	public bool _pIsInitialised => _isInitialised;

	public GameObject _pActionCircle => null;

	public int _pCurrentRepairCost => Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResources;

	public int _pCurrentHelperCost => Game._pInstance._dataControl._dynamicVariables._value_SOS_repairHelpers;

	/// <summary>
	/// Appends a coin entry and then a helper entry after the inspector entries, so these two are
	/// always the last two slots. Save and RepairWithHelper rely on that order. For example, two
	/// inspector resources give four entries, with coins at index 2 and helpers at index 3.
	/// </summary>
	private void Awake()
	{
		Game instance = Game._pInstance;
		// The tutorial cost must be written before anything reads _pCurrentRepairCost.
		if (instance._tutorial._pTutorialEnabled)
		{
			instance._dataControl._dynamicVariables._value_SOS_repairResources = instance._tutorial._repairResources;
		}
		List<RepairRequirement> list = new List<RepairRequirement>(_repairRequirements);
		list.Add(new RepairRequirement
		{
			_repairType = RepairRequirement.ERepeairRequirementType.COINS,
			_currentValue = 0,
			_targetValue = instance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "coins", GameData.COIN_OPEN_PER_TILE)
		});
		list.Add(new RepairRequirement
		{
			_repairType = RepairRequirement.ERepeairRequirementType.HELPERS,
			_currentValue = 0,
			_targetValue = instance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "helpers", _pCurrentHelperCost)
		});
		_repairRequirements = list.ToArray();
		// Breaking at the helper entry is enough because it is appended after the coin entry.
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			if (_repairRequirements[i]._repairType == RepairRequirement.ERepeairRequirementType.COINS)
			{
				_coinRequirement = _repairRequirements[i];
			}
			else if (_repairRequirements[i]._repairType == RepairRequirement.ERepeairRequirementType.HELPERS)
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
		// Setup waits until the repaired flag is set, or until the quest UI is enabled and the
		// tile is inactive. While waiting, this logs every frame.
		if (!_isInitialised)
		{
			IUIQuestManager @interface = MonoBehaviourSingleton<UIInventoryManager>._pInstance.GetInterface<UIQuestManager>(UIInventoryManager.EInterfaces.QUEST);
			if (!Game._pInstance._dataControl._dynamicVariables._flag_SOS_repaired && (!((UIQuestManager)@interface)._pIsEnabled || _tile._pIsActive))
			{
				UnityEngine.Debug.LogFormat("[SosBeacon] {0} has not been fixed yet, waiting...", GetInstanceID());
				return;
			}
			// Only the value 3, written by CompleteRepairRoutine, counts as fixed.
			int num = PlayerPrefs.GetInt(_pSaveKey, 0);
			_isInitialised = true;
			if (num < 3)
			{
				SwitchState(EState.BROKEN);
			}
			else
			{
				SwitchState(EState.FIXED);
			}
		}
		// Fixing ends on the first frame the visit control is no longer locked.
		if (_isFixing && !Game._pInstance._visitControl.IsCurrentControlLocked())
		{
			StopFixing();
		}
	}

	public void ReturnToSafeArea()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} Returning Safe Area...", GetInstanceID());
		Game._pInstance._uiControl.ShowImageFadePanel(1f);
		SafeAreaController._pInstance.Init_RescueIntro();
	}

	public void ShowRequirements(bool isVisible)
	{
		// Alpha and active state are always set together, so a hidden panel never keeps a stale
		// alpha.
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
		SafeAreaController._pInstance.Spawn_StaticSOS(_standPoint.transform.position, SafeAreaController._pInstance._signalPathFixed[1]);
	}

	public void DeleteSaveData()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} Deleting SOS Beacon save data...", GetInstanceID());
		PlayerPrefs.DeleteKey(_pSaveKey);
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
			// Entries with resource type NULL bounce for any resource. _requirementsReact is
			// filled in BeginFixing, so this needs BeginFixing to have run first.
			if (repairRequirement._resourceRepairType.Equals(resType) || repairRequirement._resourceRepairType.Equals(GlobalDefines.EResourceType.NULL))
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

	public void SwitchState(EState state)
	{
		switch (state)
		{
		// Stores NULL as the state without changing any objects.
		case EState.NULL:
			break;
		case EState.INIT:
			Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResources = _pCurrentRepairCost;
			Game._pInstance._dataControl._dynamicVariables._value_SOS_repairHelpers = _pCurrentHelperCost;
			break;
		case EState.BROKEN:
			// The broken beacon uses walk point 2 and the fixed beacon uses walk point 3.
			_standPoint.transform.position = SafeAreaController._pInstance._pointsWalkFTUE[2].transform.position;
			_beaconBroken.SetActive(true);
			_brokenAS.Play();
			// Targets are recomputed, and coin and helper progress are restored from the saved
			// dynamic variables.
			_coinRequirement._targetValue = Game._pInstance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "coins", GameData.COIN_OPEN_PER_TILE);
			_coinRequirement._currentValue = Game._pInstance._dataControl._dynamicVariables._value_SOS_repairCoins;
			_helperRequirement._targetValue = Game._pInstance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "helpers", _pCurrentHelperCost);
			_helperRequirement._currentValue = Game._pInstance._dataControl._dynamicVariables._value_SOS_repairHelpers;
			if (!_pCurrentRepairCost.Equals(Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResources))
			{
				UnityEngine.Debug.LogFormat("[SosBeacon] {0} fix after game update...", GetInstanceID());
				for (int i = 0; i < _numRequirements; i++)
				{
					if (_repairRequirements[i]._repairType.Equals(RepairRequirement.ERepeairRequirementType.RESOURCE))
					{
						_repairRequirements[i]._currentValue = Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResourceProgress;
						_repairRequirements[i]._targetValue = Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResources;
					}
				}
			}
			break;
		case EState.FIXED:
			_standPoint.transform.position = SafeAreaController._pInstance._pointsWalkFTUE[3].transform.position;
			_beaconFixed.SetActive(true);
			_fixedAS.Play();
			// During the tutorial the static SOS is spawned later by OnHelicopterArrive instead.
			if (!Game._pInstance._tutorial._pTutorialEnabled)
			{
				SafeAreaController._pInstance.Spawn_StaticSOS(_standPoint.transform.position, SafeAreaController._pInstance._signalPathFixed[1]);
			}
			break;
		}
		// The state is assigned after the switch, so the property reads the old state while a case
		// is running.
		_state = state;
	}

	/// <summary>
	/// Builds one UI entry per requirement. Entries go into _requirementObjs, _requirementTexts and
	/// _requirementsReact in requirement order, so index i in each list matches
	/// _repairRequirements[i].
	/// </summary>
	private void BeginFixing()
	{
		IUIQuestManager @interface = MonoBehaviourSingleton<UIInventoryManager>._pInstance.GetInterface<UIQuestManager>(UIInventoryManager.EInterfaces.QUEST);
		if (((UIQuestManager)@interface)._pIsEnabled && !GameData.TUT_SOS_FINISHED && _tile._pIsActive)
		{
			((UIQuestManager)@interface)._pIsEnabled = false;
		}
		_isFixing = true;
		ShowRequirements(isVisible: true);
		_numRequirements = _repairRequirements.Length;
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			string textDescription;
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.RESOURCE))
			{
				// Crafting resources start from zero. Other resources show the current inventory
				// count as progress.
				if (GlobalDefines.IsCraftingResource(repairRequirement._resourceRepairType))
				{
					_repairRequirements[i]._currentValue = 0;
				}
				else
				{
					_repairRequirements[i]._currentValue = Game._pInstance._dataControl.GetResource(repairRequirement._resourceRepairType);
				}
				textDescription = UIGlobalFunctions.GetResourceText(repairRequirement._resourceRepairType);
			}
			else
			{
				textDescription = ((!repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS)) ? string.Format("x{0}", repairRequirement._targetValue) : string.Format("x{0}", repairRequirement._targetValue));
			}
			GlobalDefines.EResourceType resourceRepairType = repairRequirement._resourceRepairType;
			Sprite sprite = ((resourceRepairType != GlobalDefines.EResourceType.COINS) ? GlobalFunctions.GetResourceIcon(resourceRepairType) : GlobalFunctions.GetResourceIcon(resourceRepairType, "_Coin"));
			GameObject gameObject = UnityEngine.Object.Instantiate(_requirementPrefab, _requrementParentTransform);
			_requirementObjs.Add(gameObject);
			ReactBounce component = gameObject.GetComponent<ReactBounce>();
			component.enabled = true;
			_requirementsReact.Add(component);
			gameObject.GetComponentInChildren<Image>().sprite = sprite;
			TMP_Text componentInChildren = gameObject.GetComponentInChildren<TMP_Text>();
			componentInChildren.text = textDescription;
			// Only the coin entry keeps its UITutorialCoin component.
			if (!repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS))
			{
				UITutorialCoin component2 = componentInChildren.GetComponent<UITutorialCoin>();
				if (component2 != null)
				{
					UnityEngine.Object.Destroy(component2);
				}
			}
			_requirementTexts.Add(gameObject.GetComponentInChildren<TMP_Text>());
		}
		for (int j = 0; j < _requirementsReact.Count; j++)
		{
			RepairRequirement repairRequirement = _repairRequirements[j];
			// Coin and Planks entries get a delay of 1.1s. Others stagger as 0.1 + (j+1)*0.1, so
			// entry j=2 waits 0.4s.
			float num = ((repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS) || repairRequirement._resourceRepairType.Equals(GlobalDefines.EResourceType.Planks)) ? 1f : (((float)j + 1f) * 0.1f));
			_requirementsReact[j].enabled = false;
			float delay = 0.1f + num;
			UnityEngine.Debug.LogFormat("[SosBeacon] {0} _bounceReact[{1}] useCoinDelay {2}", GetInstanceID(), j, true);
			_requirementsReact[j].Bounce(delay, 0.8f, 1);
		}
		Vector3 localScale = _requirementsCanvas.transform.localScale;
		int numRequirements = _numRequirements;
		// Awake always adds two entries, so the count is at least 2. The default case uses the
		// same layout as 2.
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
		if (SafeAreaController.CompletedStoryProgress(1))
		{
			IUIQuestManager interface2 = MonoBehaviourSingleton<UIInventoryManager>._pInstance.GetInterface<UIQuestManager>(UIInventoryManager.EInterfaces.QUEST);
			if (((UIQuestManager)interface2)._pIsEnabled)
			{
				((UIQuestManager)interface2)._pIsEnabled = false;
			}
		}
	}

	private int GetTotalRepairSource()
	{
		int num = 0;
		for (int i = 0; i < _repairRequirements.Length; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.RESOURCE) || repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Cost per unit times the number of resource and coin entries; helpers are excluded. For
	/// example, a cost of 5 with two resource entries and one coin entry gives 15.
	/// </summary>
	public int GetTotalRepairCost()
	{
		return _pCurrentRepairCost * GetTotalRepairSource();
	}

	/// <summary>
	/// Spends one unit for the first requirement matching resType. Returns true only when a unit
	/// was actually spent and saved.
	/// </summary>
	private bool RepairWithResource(GlobalDefines.EResourceType resType)
	{
		bool result = false;
		string resourceText = UIGlobalFunctions.GetResourceText(resType);
		TMP_Text tMP_Text = null;
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (!repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.RESOURCE))
			{
				continue;
			}
			GlobalDefines.EResourceType resourceRepairType = repairRequirement._resourceRepairType;
			if (resourceRepairType.Equals(resType))
			{
				if (_requirementTexts[i] != null)
				{
					tMP_Text = _requirementTexts[i];
				}
				// A requirement that is already full is clamped to its target and nothing is
				// spent.
				if (repairRequirement._currentValue >= repairRequirement._targetValue)
				{
					_repairRequirements[i]._currentValue = repairRequirement._targetValue;
					break;
				}
				int num = 0;
				int requestedAmount = 1;
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					num = Game._pInstance._dataControl.GetResource(resourceRepairType);
					if (num >= requestedAmount)
					{
						_repairRequirements[i]._currentValue++;
						// The label shows the target amount, not the progress.
						tMP_Text.text = resourceText + " x" + _repairRequirements[i]._targetValue;
						Game._pInstance._dataControl.SpendResource(resType, requestedAmount);
						_requirementsReact[i].Bounce();
						Save();
						result = true;
						break;
					}
				}
				// On a shortage, bouncing is re-enabled on every entry.
				MonoBehaviourSingleton<UIManager>._pInstance.PopMessage("Not enough resources.");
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
			MonoBehaviourSingleton<UIManager>._pInstance.PopMessage("Not enough resources.");
		}
		return result;
	}

	/// <summary>
	/// The coin requirement is set to its target in one step. Save runs now and again after the
	/// coin chest animation ends.
	/// </summary>
	private void RepairWithCoin()
	{
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS))
			{
				_requirementTexts[i].text = "x" + _coinRequirement._targetValue;
				_coinRequirement._currentValue = _coinRequirement._targetValue;
				Save();
				SendCoin();
				break;
			}
		}
	}

	/// <summary>
	/// Adds one helper per call, never beyond the target. The text is written to the last entry
	/// because helpers are appended last.
	/// </summary>
	private void RepairWithHelper()
	{
		if (_helperRequirement._currentValue < _helperRequirement._targetValue)
		{
			_helperRequirement._currentValue++;
			// Shows progress as current/target, for example "1/3".
			_requirementTexts[_requirementTexts.Count - 1].text = _helperRequirement._currentValue + "/" + _helperRequirement._targetValue;
			Save();
		}
	}

	/// <summary>
	/// Async void, so the caller can't await this or see its exceptions. The panel hides and
	/// progress is saved only after the chest reaches the panel.
	/// </summary>
	private async void SendCoin()
	{
		UIFromToMover uIFromToMover = UnityEngine.Object.Instantiate(_sosCoinChest).GetComponent<UIFromToMover>();
		await uIFromToMover.MoveToObj(_panelRect.transform, this);
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} _sosCoinChest UIFromToMover UPDATED!", GetInstanceID());
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} _sosCoinChest UIFromToMover FINISHED!", GetInstanceID());
		ShowRequirements(isVisible: false);
		Save();
	}

	private void StopFixing()
	{
		UnityEngine.Debug.LogFormat("[SosBeacon] {0} StopFixing...", GetInstanceID());
		_isFixing = false;
		ShowRequirements(isVisible: false);
	}

	private async void SendResource(GlobalDefines.EResourceType resourceType)
	{
		UIFromToMover uIFromToMover = GlobalFunctions.PopResourceChest(resourceType).GetComponent<UIFromToMover>();
		await uIFromToMover.MoveToObj(_panelRect.transform, this);
		ShowRequirements(isVisible: false);
		Save();
	}

	/// <summary>
	/// Copies coin and helper progress into the last two slots and persists them. Resource progress
	/// is stored only from slot 0, and only when more than two requirements exist.
	/// </summary>
	private void Save()
	{
		if (_numRequirements > 2)
		{
			Game._pInstance._dataControl._dynamicVariables._value_SOS_repairResourceProgress = _repairRequirements[0]._currentValue;
		}
		_repairRequirements[_numRequirements - 2]._currentValue = _coinRequirement._currentValue;
		Game._pInstance._dataControl._dynamicVariables._value_SOS_repairCoins = _coinRequirement._currentValue;
		_repairRequirements[_numRequirements - 1]._currentValue = _helperRequirement._currentValue;
		Game._pInstance._dataControl._dynamicVariables._value_SOS_repairHelpers = _helperRequirement._currentValue;
		bool flag = false;
		// A short resource entry ends the check without writing the save key. A short coin or
		// helper entry writes 2 and returns before completion.
		for (int i = 0; i < _numRequirements; i++)
		{
			RepairRequirement repairRequirement = _repairRequirements[i];
			if (repairRequirement._currentValue >= repairRequirement._targetValue)
			{
				continue;
			}
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.COINS))
			{
				repairRequirement._currentValue = Game._pInstance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "coins", GameData.COIN_OPEN_PER_TILE);
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					PlayerPrefs.SetInt(_pSaveKey, 2);
					return;
				}
				continue;
			}
			if (repairRequirement._repairType.Equals(RepairRequirement.ERepeairRequirementType.HELPERS))
			{
				repairRequirement._currentValue = Game._pInstance._tutorial.SetupTutorialValueI("tut_SOSBeacon", "helpers", _pCurrentHelperCost);
				if (repairRequirement._currentValue < repairRequirement._targetValue)
				{
					PlayerPrefs.SetInt(_pSaveKey, 2);
					return;
				}
				continue;
			}
			flag = true;
			break;
		}
		// Completion also needs story progress 1. Otherwise a fully met repair stays unsaved as
		// fixed.
		if (!flag && SafeAreaController.CompletedStoryProgress(1))
		{
			StartCoroutine(CompleteRepairRoutine());
			Illustration.PlayAudioSFX(Illustration.EAudioSFX.CRAFT_COMPLETE_1, 0.75f);
		}
	}

	/// <summary>
	/// Timeline: after 1s it saves 3, switches to FIXED and plays effects. After 1.5s more it sets
	/// the flag and returns to the safe area. One frame later it reveals the zones, then 3s later
	/// starts the cutscene. The signal effects play at +5.25s and the camera returns at +5.25s
	/// more, about 16s in all.
	/// </summary>
	private IEnumerator CompleteRepairRoutine()
	{
		yield return new WaitForSeconds(1f);
		PlayerPrefs.SetInt(_pSaveKey, 3);
		AnalyticsManager.LogEvent(AnalyticsManager.EGameEvent.SOS, "Repair", "Repaired");
		AnalyticsManager.LogCoreLoop(AnalyticsManager.EGameEvent.FTUE, "Repair");
		SwitchState(EState.FIXED);
		IUIQuestManager @interface = MonoBehaviourSingleton<UIInventoryManager>._pInstance.GetInterface<UIQuestManager>(UIInventoryManager.EInterfaces.QUEST);
		((UIQuestManager)@interface)._pIsEnabled = false;
		UIQuestManager uIQuestManager = (UIQuestManager)@interface;
		// The static SOS spawns when the quest bar pauses. The handler is removed in the
		// camera-return callback.
		uIQuestManager.onPauseQuestProgressBar += OnHelicopterArrive;
		_confettiPfx.Play();
		_repairedPfx.Play();
		yield return new WaitForSeconds(1.5f);
		Game._pInstance._dataControl._dynamicVariables.AddFlag(GlobalDefines.EGameDynamicVar.SOS_REPAIRED);
		GameData.TUT_SOS_FINISHED = true;
		ReturnToSafeArea();
		// Paused here, and resumed with false in the camera-return callback.
		Game._pInstance.onTutorialPauser?.Invoke(true);
		IVegetationObject @interface2 = MonoBehaviourSingleton<VegetationManager>._pInstance.GetInterface<SafeAreaController>(VegetationManager.EZone.SAFE_AREA_1);
		// Waits one frame after ReturnToSafeArea before looking up the safe area.
		yield return null;
		if (@interface2 != null)
		{
			SafeAreaController._pInstance.RevealAll();
			SafeAreaController._pInstance._pZones[1].SetActive(value: true);
			yield return new WaitForSeconds(3f);
			MonoBehaviourSingleton<UICameraMovement>._pInstance.Init_CutsceneCamera(_signalPfx.transform);
			@interface2.SetGameObjectActive(true);
			yield return new WaitForSeconds(5.25f);
			ParticleSystem component = @interface2.GetGameObject().GetComponent<ParticleSystem>();
			if (component != null)
			{
				component.Clear();
				component.Play();
			}
			List<ParticleSystem> list = new List<ParticleSystem>(_signalPfx.GetComponentsInChildren<ParticleSystem>());
			// All child systems are cleared first so they restart together.
			list.ForEach((ParticleSystem s) => s.Clear());
			foreach (ParticleSystem item in list)
			{
				item.Play();
			}
			yield return new WaitForSeconds(5.25f);
			SafeAreaController._pInstance.StationIntroComplete();
			// Subscribed before Init_ReturnUICamera so the completion event isn't missed.
			MonoBehaviourSingleton<UICameraMovement>._pInstance.onUIReturnComplete += delegate
			{
				Illustration.DelayedCall(delegate
				{
					AnalyticsManager.LogCoreLoop(AnalyticsManager.EGameEvent.FTUE, "EndTutorial_Repair");
				}, 2f);
				ToggleFtueArrow(isActive: true);
				SafeAreaController._pInstance._pCrate.SetActive(value: true);
				UIQuestManager uIQuestManager2 = (UIQuestManager)@interface;
				uIQuestManager2.onPauseQuestProgressBar -= OnHelicopterArrive;
				Game._pInstance.onTutorialPauser?.Invoke(false);
			};
			MonoBehaviourSingleton<UICameraMovement>._pInstance.Init_ReturnUICamera();
		}
	}
}
