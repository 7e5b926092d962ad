/// <summary>
/// PLAYER_RESCUE: the player rides out in the rescue helicopter, as RESCUED.
/// </summary>
public class BehaviourPlayerRescue : BehaviourRescued
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourPlayerRescue] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.PLAYER_RESCUE; }
	}
}
