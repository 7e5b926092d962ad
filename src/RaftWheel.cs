using UnityEngine;

/// <summary>
/// The wheel building a character runs in to power the raft. The raft moves while any of its
/// wheels has someone in it.
/// </summary>
public class RaftWheel : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[RaftWheel] ";

	[SerializeField]
	private WheelSpinner _spinner;

	private int _numRunners;

	public bool _pIsPowered => _numRunners > 0;

	private void Awake()
	{
		if (_spinner != null)
			_spinner.enabled = false;
	}

	/// <summary> A character has entered the wheel and runs in it. </summary>
	public void _AddPlayer()
	{
		++_numRunners;
		if (_spinner != null)
			_spinner.enabled = true;
		GameManager.OnRaftMove();
	}

	/// <summary> A character has left the wheel. </summary>
	public void _RemovePlayer()
	{
		_numRunners = Mathf.Max(0, _numRunners - 1);
		if (_pIsPowered)
			return;

		if (_spinner != null)
			_spinner.enabled = false;
		GameManager.OnRaftStop();
	}
}
