using UnityEngine;

/// <summary>
/// A zombie chases one helper (parameter 0) wherever it runs, and bites it once in reach.
/// </summary>
public class BehaviourZombieChaseHelper : BehaviourZombieMoveOnRaft
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieChaseHelper] ";

	private CharacterBase _helper;

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_CHASE_HELPER; }
	}

	public override void Start(params object[] parameters)
	{
		_helper = (parameters.Length > 0) ? (CharacterBase)parameters[0] : null;
		_character.ToggleNavAgent(true);
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		Debug.Log(DEBUG_LOG_PREFIX + "Start - " + name);
	}

	protected override CharacterBase FindPrey()
	{
		return (_helper != null && !_helper._pIsDead) ? _helper : null;
	}
}
