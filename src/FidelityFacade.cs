/*
 * Singleton that decides, when it is created, whether the device counts as low fidelity, and
 * applies that decision when the start-up proxy runs it. OnInitialise builds a DeviceAnalyser and
 * stores its overall score truncated to an int. _pIsLowFidelity compares that score with the
 * threshold or honours the force flag. OnStartInitialising sets the target frame rate and, on low
 * fidelity, switches the quality level and shortens the main camera's far clip. It finishes
 * synchronously, so OnUpdateInitialising reports FINISHED straight away.
 */
using UnityEngine;

public class FidelityFacade : MirevexMonoSingleton<FidelityFacade>, InitialisationProxy.ITarget
{
	#region Constants

	private const string LOG_TAG = "[FidelityFacade] ";

	private const int LOW_FIDELITY_THRESHOLD_DEFAULT = 750;
	private const int TARGET_FRAME_RATE_DEFAULT = 300;

	#endregion

	#region Serialized Fields

	[SerializeField] private int _lowFidelityThreshold = LOW_FIDELITY_THRESHOLD_DEFAULT;
	[SerializeField] private string _lowFidelityQuality = null;
	[SerializeField] private bool _isApplyFullLoFiQualitySettings = false;
	[SerializeField] private float _lowFidelityCameraFarClip = 150;
	[SerializeField] private bool _isForceLowFidelity = false;
	[SerializeField] private int _targetFrameRate = TARGET_FRAME_RATE_DEFAULT;

	#endregion

	#region Private Fields

	private DeviceAnalyser _deviceAnalyser = null;
	private int _deviceScore = 0;
	private InitialisationState _initState = InitialisationState.WAITING_TO_START;

	#endregion

	#region Properties

	/// <summary>
	/// With a threshold of 750, a score of 600 counts as low fidelity and a score of 751 does not.
	/// A threshold of zero or less turns off the score test and leaves only the force flag.
	/// </summary>
	public bool _pIsLowFidelity { get { return _isForceLowFidelity || ( _lowFidelityThreshold > 0 && _deviceScore <= _lowFidelityThreshold ); } }

	InitialisationState InitialisationProxy.ITarget._pInitialisationState
	{
		get { return _initState; }
		set { _initState = value; }
	}

	#endregion

	#region Public Functions

	public void ApplyCameraSettings( Camera camera )
	{
		if( _lowFidelityCameraFarClip > 0 && ( _isForceLowFidelity || _pIsLowFidelity ) )
		{
			camera.farClipPlane = _lowFidelityCameraFarClip;
		}
	}
	#endregion

	#region MirevexMonoSingleton Functions

	/// <summary>
	/// The low-fidelity users read _pIsLowFidelity in their Awake, before the start-up reaches
	/// DoInit, so the score is known as soon as the instance is.
	/// </summary>
	protected override void OnInitialise()
	{
		_deviceAnalyser = new DeviceAnalyser();
		_deviceAnalyser.CalculateScores();
		_deviceScore = (int)_deviceAnalyser._pOverallScore;
	}

	#endregion

	#region InitialisationProxy.ITarget Functions

	void InitialisationProxy.ITarget.OnStartInitialising()
	{
		DoInit();
		_initState = InitialisationState.FINISHED;
	}

	InitialisationState InitialisationProxy.ITarget.OnUpdateInitialising()
	{
		return _initState;
	}

	#endregion

	#region Private Functions

	private void DoInit()
	{
		Debug.Log( LOG_TAG + "Device score " + _deviceScore + ( _pIsLowFidelity ? ": low fidelity" : ": high fidelity" ) );
		Application.targetFrameRate = _targetFrameRate;
		if( _pIsLowFidelity )
		{
			// IndexOf returns -1 when the name is null or is not one of the project's quality
			// levels, and then the quality level is left as it is.
			int qualityLevel = System.Array.IndexOf( QualitySettings.names, _lowFidelityQuality );
			if( qualityLevel >= 0 )
			{
				QualitySettings.SetQualityLevel( qualityLevel, _isApplyFullLoFiQualitySettings );
			}
			if( Camera.main != null )
			{
				ApplyCameraSettings( Camera.main );
			}
		}
	}

	#endregion
}
