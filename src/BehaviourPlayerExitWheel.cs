using UnityEngine;

/// <summary>
/// PLAYER_EXIT_WHEEL: the player hops out of the wheel onto a free tile away from the wheels.
/// </summary>
public class BehaviourPlayerExitWheel : BehaviourJumpToSafeHaven
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerExitWheel] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.PLAYER_EXIT_WHEEL; }
	}

	protected override Vector3 GetLandingPosition()
	{
		Tile tile = GameManager.GetRandomUnlockedTile(true);
		return (tile != null) ? tile.transform.position : _character._pPosition;
	}

	protected override void OnJump()
	{
		if (_character.IsInWheel())
			_character.OnExitRaftWheel();
		_character.ToggleNavAgent(false);
	}
}
