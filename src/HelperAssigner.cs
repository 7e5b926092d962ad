using UnityEngine;

// Token: 0x020000E4 RID: 228
public class HelperAssigner : MonoBehaviour
{
	// Token: 0x1700011F RID: 287
	// (get) Token: 0x06000678 RID: 1656 RVA: 0x0126D5B4 File Offset: 0x0126D5B4
	public BehaviourBase.EBehaviour _pHelperBehaviour
	{
		get
		{
			return _helperBehaviour;
		}
	}

	// Token: 0x06000679 RID: 1657 RVA: 0x0126D5BC File Offset: 0x0126D5BC
	private void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		GameManager._OnGameStateChanged += OnGameStateChanged;
	}

	// Token: 0x0600067A RID: 1658 RVA: 0x0126D8B4 File Offset: 0x0126D8B4
	private void LateUpdate()
	{
		_triggerCooldown -= Time.deltaTime;

		// A helper that died or left the job frees the tile.
		if (_hasHelperAssigned && (_asignedHelper == null || _asignedHelper._pIsDead || _asignedHelper._pWorkTile != _tile))
		{
			_asignedHelper = null;
			_hasHelperAssigned = false;
			Save();
		}

		if (!_hasHelperAssigned && _AutoAssign && _tile != null && _tile._pIsUnlocked && GameManager.GetNumFreeHelpers() > 0)
			AssignHelper();
	}

	// Token: 0x0600067B RID: 1659 RVA: 0x0126DB5C File Offset: 0x0126DB5C
	private void OnDestroy()
	{
		GameManager._OnGameStateChanged -= OnGameStateChanged;
	}

	// Token: 0x0600067C RID: 1660 RVA: 0x0126DC18 File Offset: 0x0126DC18
	private void OnTriggerStay(Collider other)
	{
		// The player standing on an unlocked work tile with no helper is offered a free one.
		if (!other.CompareTag(GlobalDefines.TAG_PLAYER) || _hasHelperAssigned || _triggerCooldown > 0f)
			return;
		if (_tile == null || !_tile._pIsUnlocked || GameManager.GetNumFreeHelpers() <= 0)
			return;

		_triggerCooldown = TRIGGER_COOLDOWN;
		ScreenOverlayAssignHelper overlay = ScreenOverlayAssignHelper.Instance;
		overlay.SetIcon(_helperBehaviour);
		// The offer is shown again while the player stays on the tile: one answer assigns one helper.
		overlay._pOnExitScreen -= OnScreenOverlayAssignHelperExit;
		overlay._pOnExitScreen += OnScreenOverlayAssignHelperExit;
		overlay.ShowScreen();
	}

	// Token: 0x0600067D RID: 1661 RVA: 0x0126DF88 File Offset: 0x0126DF88
	private void OnTriggerExit(Collider other)
	{
		if (!other.CompareTag(GlobalDefines.TAG_PLAYER))
			return;
		// Walking away closes the offer.
		ScreenOverlayAssignHelper overlay = ScreenOverlayAssignHelper.Instance;
		if (overlay != null && overlay._pIsShowing)
			overlay.HideScreen();
	}

	// Token: 0x0600067E RID: 1662 RVA: 0x0126D954 File Offset: 0x0126D954
	public void AssignHelper()
	{
		CharacterBase helper;
		if (!GameManager.TryGetFreeHelper(out helper))
			return;

		helper.AbortCurrentBehaviour();
		helper.OnAssignedWorkTile(_tile);
		if (!helper.TryStartBehaviour(_helperBehaviour, new object[] { helper, _tile.transform.position }))
		{
			helper.OnAssignedWorkTile(null);
			helper.TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
			return;
		}

		_asignedHelper = helper;
		_hasHelperAssigned = true;
		if (_assignPfx != null)
			_assignPfx.Play();
		AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_ASSIGN);
		GameManager.HelperAssignmentChanged();
		Save();
	}

	// Token: 0x0600067F RID: 1663 RVA: 0x0126E1E0 File Offset: 0x0126E1E0
	private void OnScreenOverlayAssignHelperExit()
	{
		ScreenOverlayAssignHelper.Instance._pOnExitScreen -= OnScreenOverlayAssignHelperExit;
		if (ScreenOverlayAssignHelper._pDecision == ScreenOverlayAssignHelper.EDecision.YES)
			AssignHelper();
	}

	// Token: 0x06000680 RID: 1664 RVA: 0x0126E130 File Offset: 0x0126E130
	private void Save()
	{
		PlayerPrefs.SetInt(SaveKey(), _hasHelperAssigned ? 1 : 0);
	}

	// Token: 0x06000681 RID: 1665 RVA: 0x0126E310 File Offset: 0x0126E310
	private void OnGameStateChanged(GameManager.EGameState state)
	{
		// A loaded level gets back the helpers its tiles had; leaving it frees them.
		if (state == GameManager.EGameState.RESUME_LEVEL || state == GameManager.EGameState.RESUME_SAFE_AREA)
		{
			if (!_hasHelperAssigned && PlayerPrefs.GetInt(SaveKey(), 0) == 1)
				AssignHelper();
		}
		else if (state == GameManager.EGameState.LOAD_NEXT_LEVEL || state == GameManager.EGameState.LOAD_RANDOM_LEVEL || state == GameManager.EGameState.LOAD_CURRENT_LEVEL)
		{
			_asignedHelper = null;
			_hasHelperAssigned = false;
		}
	}

	// Token: 0x0400052A RID: 1322
	private const string DEBUG_LOG_PREFIX = "[HelperAssigner] ";

	// Token: 0x0400052B RID: 1323
	[SerializeField]
	private BehaviourBase.EBehaviour _helperBehaviour;

	// Token: 0x0400052C RID: 1324
	[SerializeField]
	private ParticleSystem _assignPfx;

	// Token: 0x0400052D RID: 1325
	private Tile _tile;

	// Token: 0x0400052E RID: 1326
	private CharacterBase _asignedHelper;

	// Token: 0x0400052F RID: 1327
	private bool _hasHelperAssigned;

	// Token: 0x04000530 RID: 1328
	private float _triggerCooldown;

	// Token: 0x04000531 RID: 1329
	public bool _AutoAssign;

	private const float TRIGGER_COOLDOWN = 3f;

	private string SaveKey()
	{
		return "sk_ha_" + (_tile != null ? _tile._pSaveKey : name);
	}
}
