/// <summary>
/// Sets the cheering animation and sends a Helper on to the next level through the game manager.
/// Each frame it parents the character under the helicopter's visual when a helicopter exists and
/// the character is not already there.
/// </summary>
public class BehaviourRescued : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.RESCUED; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_isHelper = _character is Helper;
		_character._pAnimator.SetBool(GlobalDefines.ANIM_IS_CHEERING, true);
		if (_isHelper)
			GameManager.TakeHelperToNextLevel();
	}

	public override void OnUpdate(float deltaTime)
	{
		// Rides with the helicopter as it flies out.
		Helicopter helicopter = GameManager._pInstance._pHelicopter;
		if (helicopter != null && _character._pTransform.parent != helicopter._pVisual)
			_character._pTransform.SetParent(helicopter._pVisual);
	}

	public BehaviourRescued()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourRescued] ";

	private bool _isHelper;
}
