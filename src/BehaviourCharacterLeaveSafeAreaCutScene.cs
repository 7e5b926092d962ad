/// <summary>
/// CHARACTER_LEAVE_SAFE_AREA_CUT_SCENE: as the raft leaves the safe area, the character jumps back
/// aboard.
/// </summary>
public class BehaviourCharacterLeaveSafeAreaCutScene : BehaviourJumpToRaft
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourCharacterLeaveSafeAreaCutScene] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.CHARACTER_LEAVE_SAFE_AREA_CUT_SCENE; }
	}
}
