/*
 * Runs a player walking on the raft. Start restricts the nav agent to the raft's area mask,
 * registers it with the raft, equips the bat and starts a coroutine that polls every frame for a
 * raft edge. One second of unbroken standing at a valid edge aborts this behaviour and starts the
 * hook behaviour, aimed at that edge point. Each OnUpdate runs locomotion, tile tracking and
 * purchasing, then either leaves the frame through the safe-haven check or switches into the wheel
 * behaviour when the tile underfoot holds a wheel that no other character powers.
 */
using System.Collections;
using UnityEngine;

public class BehaviourPlayerMoveOnRaft : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.PLAYER_MOVE_ON_RAFT; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_isAtSafeHaven = false;
		_character.ToggleNavAgent(true);
		if (GameManager._pRaft != null)
			_character.SetNavAgentAreaMask(GameManager._pRaft.GetNavMeshLayerMask());
		// On the raft, the raft carries the player along.
		if (GameManager._pRaft != null)
			GameManager._pRaft.AddAgent(_character._pNavMeshAgent, false);
		((Player)_character).EquipBat(true);
		StartCheckingForHookingSpot();
	}

	public override void Abort()
	{
		Finish();
	}

	public override void Finish()
	{
		// Stops the hook poll so it cannot start the hook behaviour after this one has ended.
		StopCoroutine(_checkForHookSpot);
		_checkForHookSpot = null;
		if (_character._pTileUnderFoot != null)
			_character._pTileUnderFoot.StopPurchasing();
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
	}

	public override void OnUpdate(float deltaTime)
	{
		_character.UpdateLocomotion(deltaTime);
		_character.UpdateTileUnderFoot();
		_character.UpdateTilePurchasing();
		// A true result from the safe-haven check ends the frame here, so the wheel test is
		// skipped.
		if (_character.UpdateCheckForSafeHaven())
			return;

		// Stepping onto a wheel tile takes the player into the wheel.
		Tile tile = _character._pTileUnderFoot;
		RaftWheel wheel = (tile != null) ? tile.GetComponentInChildren<RaftWheel>() : null;
		if (wheel != null && !_character.IsInWheel() && !GameManager.IsAnyOtherCharacterPoweringRaft(_character))
		{
			// Abort runs Finish, which stops the hook poll before the wheel behaviour starts.
			_character.AbortCurrentBehaviour();
			_character.TryStartBehaviour(EBehaviour.PLAYER_ENTER_WHEEL, new object[] { wheel });
		}
	}

	private bool CanHookAtPos()
	{
		// Standing still on a tile whose side ahead has no neighbour: the raft's edge.
		Tile tile = _character._pTileUnderFoot;
		// A squared input length above 0.01 means a stick push longer than 0.1, which counts as
		// moving.
		if (tile == null || _character.GetPlayerInputVector().sqrMagnitude > 0.01f)
			return false;

		Vector3 forward = _character._pTransform.forward;
		// The target point lies along the player's facing, 1.75 units short of the tile's
		// half-size from its centre.
		Vector3 edge = tile.transform.position + forward * (GlobalDefines.TILE_SIZE * 0.5f - HOOKING_EDGE_DISTANCE);
		Tile[] neighbours = GameManager.GetTileNeighbours(tile);
		if (neighbours != null)
		{
			foreach (Tile neighbour in neighbours)
			{
				// An unlocked neighbour within 45 degrees of the facing covers that side, so the
				// side is not an edge.
				if (neighbour != null && neighbour._pIsUnlocked && Vector3.Angle(neighbour.transform.position - tile.transform.position, forward) < 45f)
					return false;
			}
		}
		_tileEdgeFacingPosition = edge;
		return true;
	}

	private void StartCheckingForHookingSpot()
	{
		// Stops any earlier poll so that only one poll runs at a time.
		StopCoroutine(_checkForHookSpot);
		_checkForHookSpot = StartCoroutine(CheckForHookingSpot());
	}

	/// <summary>
	/// Polls for a hooking spot; standing still there for a moment starts the hook.
	/// </summary>
	private IEnumerator CheckForHookingSpot()
	{
		float stillTime = 0f;
		while (true)
		{
			yield return null;
			_hookingValid = CanHookAtPos();
			// Any invalid frame resets the timer to zero. At 60 fps, about 60 valid frames in a
			// row reach 1 second.
			stillTime = _hookingValid ? stillTime + Time.deltaTime : 0f;
			if (stillTime >= HOOKING_WAIT_TIME)
			{
				// Clears the handle first, because Abort runs Finish, which stops whatever
				// coroutine this field holds.
				_checkForHookSpot = null;
				_character.AbortCurrentBehaviour();
				_character.TryStartBehaviour(EBehaviour.USE_HOOK, new object[] { _tileEdgeFacingPosition });
				yield break;
			}
		}
	}

	public BehaviourPlayerMoveOnRaft()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerMoveOnRaft] ";

	/// <summary>
	/// How far inside the tile's half-size the hook target sits.
	/// </summary>
	private const float HOOKING_EDGE_DISTANCE = 1.75f;

	/// <summary>
	/// Seconds of unbroken standing at a valid edge before the hook starts.
	/// </summary>
	private const float HOOKING_WAIT_TIME = 1f;

	private bool _hookingValid;

	private Vector3 _tileEdgeFacingPosition;

	private Coroutine _checkForHookSpot;

	private bool _isAtSafeHaven;
}
