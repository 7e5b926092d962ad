/// <summary>
/// HELPER_WORK_WHEEL: a helper runs in the wheel on its work tile, powering the raft like the
/// player does.
/// </summary>
public class BehaviourHelperWorkWheel : BehaviourPlayerPoweringWheel
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkWheel] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.HELPER_WORK_WHEEL; }
	}

	public override void Start(params object[] parameters)
	{
		RaftWheel wheel = (_character._pWorkTile != null) ? _character._pWorkTile.GetComponentInChildren<RaftWheel>() : null;
		if (wheel != null)
		{
			_character.ToggleNavAgent(false);
			_character._pTransform.position = wheel.transform.position;
		}
		base.Start(wheel);
	}
}
