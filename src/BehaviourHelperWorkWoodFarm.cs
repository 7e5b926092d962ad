/// <summary>
/// HELPER_WORK_WOOD_FARM: a helper chops at the wood farm on its work tile, as the farm job does.
/// </summary>
public class BehaviourHelperWorkWoodFarm : BehaviourHelperWorkRopeFarm
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWorkWoodFarm] ";

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.HELPER_WORK_WOOD_FARM; }
	}
}
