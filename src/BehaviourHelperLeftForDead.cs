/*
 * Plays out the fate of a helper left behind. It shows a scared emoji and, the first time only,
 * raises a camera on the helper, then waits until the current safe haven is gone, destroyed or
 * abandoned. Next it runs from a pooled zombie spawned 8 units behind it and set to chase this
 * helper. The run ends when the zombie is within 1.5 units, no zombie was spawned, or 10 s pass.
 * In EATEN the helper stops, cries, is neck-bitten, marks the cutscene as seen and is killed.
 * Finish and Abort both lower the camera and clear the emoji.
 */
using UnityEngine;

public class BehaviourHelperLeftForDead : BehaviourBase
{
	private enum EState
	{
		WAIT_FOR_SAFE_HAVEN_DESTROY = 0,
		RUN_FROM_ZOMBIE = 1,
		EATEN = 2,
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperLeftForDead] ";

	private const float RUN_SPEED = 10f;

	private const float RUN_TIME_OUT = 10f;

	private const float CAUGHT_DISTANCE = 1.5f;

	private const float ZOMBIE_SPAWN_DISTANCE = 8f;

	private const int LEFT_FOR_DEAD_CAMERA_PRIORITY = 20;

	private Emoji _emoji;

	private EState _state;

	private SafeHaven _safeHaven;

	private CharacterBase _zombie;

	private float _runTimer;

	public override EBehaviour _pBehaviour
	{
		get
		{
			return EBehaviour.HELPER_LEFT_FOR_DEAD;
		}
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_safeHaven = GameManager._pCurrentSafeHaven;
		_emoji = _character.GetComponentInChildren<Emoji>();
		if (_emoji != null)
			_emoji.ShowEmoji(Emoji.EEmoji.SCARED);
		// The close-up is shown the first time only.
		if (!GameManager._pHasSeenLeftForDeadCutscene)
		{
			GameManager._pInstance.SetLeftForDeadCameraTarget(_character._pTransform);
			GameManager._pInstance.SetLeftForDeadCameraPriority(LEFT_FOR_DEAD_CAMERA_PRIORITY);
		}
		SwitchState(EState.WAIT_FOR_SAFE_HAVEN_DESTROY);
	}

	public override void OnUpdate(float deltaTime)
	{
		switch (_state)
		{
			case EState.WAIT_FOR_SAFE_HAVEN_DESTROY:
				// Left behind, it runs as the raft sets off (a haven left behind is removed with whoever is on it).
				if (_safeHaven == null || _safeHaven._pState == SafeHaven.EState.DESTROYED || _safeHaven._pState == SafeHaven.EState.ABANDON)
					SwitchState(EState.RUN_FROM_ZOMBIE);
				break;
			case EState.RUN_FROM_ZOMBIE:
				// Runs away from the zombie until caught or worn out.
				_runTimer += deltaTime;
				// With no zombie the reference point is one forward step behind, so away equals
				// forward; for example, position (0,0,0) facing +z gives away (0,0,1).
				Vector3 away = _character._pPosition - (_zombie != null ? _zombie._pPosition : _character._pPosition - _character._pTransform.forward);
				// Re-paths every frame to a point 10 units along the away direction, at run speed
				// 10.
				_character.UpdatePath(_character._pPosition + away.normalized * RUN_SPEED, RUN_SPEED);
				// Comparing squared lengths against 1.5 × 1.5 = 2.25 avoids a square root.
				if (_runTimer >= RUN_TIME_OUT || _zombie == null || (_zombie._pPosition - _character._pPosition).sqrMagnitude < CAUGHT_DISTANCE * CAUGHT_DISTANCE)
					SwitchState(EState.EATEN);
				break;
		}
	}

	public override void Finish()
	{
		OnFinishOrAbort();
	}

	public override void Abort()
	{
		OnFinishOrAbort();
	}

	private void SwitchState(EState state)
	{
		_state = state;
		switch (state)
		{
			case EState.RUN_FROM_ZOMBIE:
				_runTimer = 0f;
				((Helper)_character).WalkFastSpeed();
				// The zombie appears 8 units behind the helper, so it starts by chasing from the
				// rear.
				GameObject zombie = ObjectPool.AllocateZombieFromPool(_character._pPosition - _character._pTransform.forward * ZOMBIE_SPAWN_DISTANCE);
				_zombie = (zombie != null) ? zombie.GetComponent<Zombie>() : null;
				if (_zombie != null)
					((Zombie)_zombie).Initialise(EBehaviour.ZOMBIE_CHASE_HELPER, false, _character);
				break;
			case EState.EATEN:
				_character.ToggleNavAgent(false);
				_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_CRYING, true);
				if (_zombie != null)
					_zombie._pAnimator.SetTrigger(GlobalDefines.ANIM_NECK_BITE);
				// Setting this flag is what keeps later helpers from getting the close-up camera
				// in Start.
				GameManager.OnSeenLeftForDeadCutscene();
				_character.Kill();
				break;
		}
	}

	private void OnFinishOrAbort()
	{
		// If the flag is still unset, the camera raised in Start is still up. After EATEN the flag
		// is set, so the state check still lowers it for that run.
		if (!GameManager._pHasSeenLeftForDeadCutscene || _state == EState.EATEN)
			GameManager._pInstance.SetLeftForDeadCameraPriority(0);
		if (_emoji != null)
			_emoji.RemoveEmoji();
	}
}
