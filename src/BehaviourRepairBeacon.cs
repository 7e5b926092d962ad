/// <summary>
/// Fills a progress dial over three seconds while the character stands still. It finishes when the
/// dial is full or when input longer than 0.5 appears, and hides the dial in both cases.
/// </summary>
public class BehaviourRepairBeacon : BehaviourBase
{
	public override BehaviourBase.EBehaviour _pBehaviour
	{
		get { return EBehaviour.REPAIR_SOS_BEACON; }
	}

	public override void OnUpdate(float deltaTime)
	{
		// Standing at the beacon fills the dial; walking off stops the repair.
		if (_character.GetPlayerInputVector().sqrMagnitude > 0.25f)
		{
			_character.ToggleProgressDial(false);
			_character.FinishCurrentBehaviour();
			return;
		}
		_character.ToggleProgressDial(true);
		// While progress is zero, the first parameter, if given, seeds it. For example, 0.5 starts
		// the dial halfway and leaves 1.5 seconds of repair.
		_progress = (_parameters != null && _parameters.Length > 0 && _progress == 0f) ? (float)_parameters[0] : _progress;
		// Each frame adds deltaTime/3, so 3 seconds of frames reach 1.
		_progress = UnityEngine.Mathf.Clamp01(_progress + deltaTime / REPAIR_TIME);
		_character.UpdateProgressDial(_progress);
		if (_progress >= 1f)
		{
			_progress = 0f;
			_character.ToggleProgressDial(false);
			_character.FinishCurrentBehaviour();
		}
	}

	public BehaviourRepairBeacon()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourRepairBeacon] ";

	private const float REPAIR_TIME = 3f;

	private float _progress;
}
