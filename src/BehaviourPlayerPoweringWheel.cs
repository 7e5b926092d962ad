/// <summary>
/// Keeps a character running inside a raft wheel. Start enters the wheel passed as the first
/// parameter, or the one already held, subscribes to damage and tells the game manager the raft
/// moves. For characters that are not Helpers, held input finishes the behaviour. Finish and Abort
/// both leave the wheel and unsubscribe from damage. They stop the raft only when no other
/// character powers it.
/// </summary>
public class BehaviourPlayerPoweringWheel : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.POWERING_WHEEL; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		RaftWheel wheel = (parameters.Length > 0 && parameters[0] is RaftWheel) ? (RaftWheel)parameters[0] : _character._pRaftWheel;
		if (wheel != null && _character._pRaftWheel != wheel)
			_character.OnEnterRaftWheel(wheel);
		_exitTimer = 0f;
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		_character._OnTakeDamage += OnTakeDamage;
		GameManager.OnRaftMove();
	}

	public override void OnUpdate(float deltaTime)
	{
		// Keeps running; the player leaves by pushing the joystick for a moment.
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		if (_character is Helper)
			return;
		// A squared length above 0.25 means input longer than 0.5. With 0.1-second frames, three
		// held frames reach 0.3, and one released frame resets the timer to zero.
		_exitTimer = (_character.GetPlayerInputVector().sqrMagnitude > 0.25f) ? _exitTimer + deltaTime : 0f;
		if (_exitTimer >= EXIT_TIME)
			_character.FinishCurrentBehaviour();
	}

	public override void Finish()
	{
		OnLeaveWheel();
	}

	public override void Abort()
	{
		OnLeaveWheel();
	}

	private void OnTakeDamage()
	{
		// A hit throws the character out of the wheel.
		_character.AbortCurrentBehaviour();
		// The abort above has already run OnLeaveWheel, so the damage handler is removed before
		// eject starts.
		_character.TryStartBehaviour(EBehaviour.EJECT_FROM_WHEEL);
	}

	private void OnLeaveWheel()
	{
		_character._OnTakeDamage -= OnTakeDamage;
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
		_character.OnExitRaftWheel();
		if (!GameManager.IsAnyOtherCharacterPoweringRaft(_character))
			GameManager.OnRaftStop();
	}

	public BehaviourPlayerPoweringWheel()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourPoweringWheel] ";

	private float _exitTimer;

	private const float EXIT_TIME = 0.3f;
}
