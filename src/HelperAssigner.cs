/*
 * Binds one helper to a work tile and starts the tile's configured job on it. A helper is assigned
 * in three ways: when the player accepts the overlay offer on the tile, automatically when
 * _AutoAssign is set, or on level resume from a per-tile PlayerPrefs flag. LateUpdate frees the
 * slot once the helper dies or leaves the tile.
 */
using UnityEngine;

public class HelperAssigner : MonoBehaviour
{
	public BehaviourBase.EBehaviour _pHelperBehaviour
	{
		get
		{
			return _helperBehaviour;
		}
	}

	private void Awake()
	{
		_tile = GetComponentInParent<Tile>();
		GameManager._OnGameStateChanged += OnGameStateChanged;
	}

	private void LateUpdate()
	{
		// Counts down without a floor; only the player offer waits for it to reach zero.
		_triggerCooldown -= Time.deltaTime;

		// A helper that died or left the job frees the tile.
		if (_hasHelperAssigned && (_assignedHelper == null || _assignedHelper._pIsDead || _assignedHelper._pWorkTile != _tile))
		{
			_assignedHelper = null;
			_hasHelperAssigned = false;
			Save();
		}

		if (!_hasHelperAssigned && _AutoAssign && _tile != null && _tile._pIsUnlocked && GameManager.GetNumFreeHelpers() > 0)
			AssignHelper();
	}

	private void OnDestroy()
	{
		GameManager._OnGameStateChanged -= OnGameStateChanged;
	}

	private void OnTriggerStay(Collider other)
	{
		// The player standing on an unlocked work tile with no helper is offered a free one.
		if (!other.CompareTag(GlobalDefines.TAG_PLAYER) || _hasHelperAssigned || _triggerCooldown > 0f)
			return;
		if (_tile == null || !_tile._pIsUnlocked || GameManager.GetNumFreeHelpers() <= 0)
			return;

		// Waits three seconds between offers, so the overlay isn't reopened on every physics step.
		_triggerCooldown = TRIGGER_COOLDOWN;
		ScreenOverlayAssignHelper overlay = ScreenOverlayAssignHelper.Instance;
		overlay.SetIcon(_helperBehaviour);
		// The offer is shown again while the player stays on the tile: one answer assigns one helper.
		overlay._pOnExitScreen -= OnScreenOverlayAssignHelperExit;
		overlay._pOnExitScreen += OnScreenOverlayAssignHelperExit;
		overlay.ShowScreen();
	}

	private void OnTriggerExit(Collider other)
	{
		if (!other.CompareTag(GlobalDefines.TAG_PLAYER))
			return;
		// Walking away closes the offer.
		ScreenOverlayAssignHelper overlay = ScreenOverlayAssignHelper.Instance;
		if (overlay != null && overlay._pIsShowing)
			overlay.HideScreen();
	}

	public void AssignHelper()
	{
		CharacterBase helper;
		if (!GameManager.TryGetFreeHelper(out helper))
			return;

		// The tile is set before the job starts so the job can see it; if the job refuses, the
		// tile is cleared again and the helper roams.
		helper.AbortCurrentBehaviour();
		helper.OnAssignedWorkTile(_tile);
		if (!helper.TryStartBehaviour(_helperBehaviour, new object[] { helper, _tile.transform.position }))
		{
			helper.OnAssignedWorkTile(null);
			helper.TryStartBehaviour(BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT);
			return;
		}

		_assignedHelper = helper;
		_hasHelperAssigned = true;
		if (_assignPfx != null)
			_assignPfx.Play();
		AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_ASSIGN);
		GameManager.HelperAssignmentChanged();
		// The saved flag lets a resumed level reassign a helper to this tile.
		Save();
	}

	private void OnScreenOverlayAssignHelperExit()
	{
		// Unsubscribed before acting, so one answer assigns at most once.
		ScreenOverlayAssignHelper.Instance._pOnExitScreen -= OnScreenOverlayAssignHelperExit;
		if (ScreenOverlayAssignHelper._pDecision == ScreenOverlayAssignHelper.EDecision.YES)
			AssignHelper();
	}

	private void Save()
	{
		PlayerPrefs.SetInt(SaveKey(), _hasHelperAssigned ? 1 : 0);
	}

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
			// Only memory is cleared; the saved flag stays, so the next resume reassigns.
			_assignedHelper = null;
			_hasHelperAssigned = false;
		}
	}

	private const string DEBUG_LOG_PREFIX = "[HelperAssigner] ";

	[SerializeField]
	private BehaviourBase.EBehaviour _helperBehaviour;

	[SerializeField]
	private ParticleSystem _assignPfx;

	private Tile _tile;

	private CharacterBase _assignedHelper;

	private bool _hasHelperAssigned;

	private float _triggerCooldown;

	public bool _AutoAssign;

	private const float TRIGGER_COOLDOWN = 3f;

	private string SaveKey()
	{
		// Keyed by the tile's save key, or by this object's name when there is no tile.
		return "sk_ha_" + (_tile != null ? _tile._pSaveKey : name);
	}
}
