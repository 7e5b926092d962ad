using System;
using System.Collections.Generic;
using PrinoLix;

public class ScreenTransition : IScreenTransitionManager
{
	/// <summary>
	/// NULL is the first member, so an unset _currStage reads as NULL.
	/// </summary>
	public enum EStage
	{
		NULL,
		OUT,
		IN
	}

	private const string LOG_TAG = "[ScreenTransition] ";
	private ScreenFlow _screenFlow;
	private ScreenBase _screenOut;
	private ScreenBase _screenIn;
	private List<ScreenBase> _keepLayers;
	private Action _onComplete;
	private EStage _currStage;
	private JobCounter _currJobs;

	public EStage _pCurrentStage  { get {return default(EStage);} }

	public ScreenBase _pCurrentScreen  { get {return default(ScreenBase);} }

	public ScreenBase _pScreenOut  { get {return default(ScreenBase);} }

	public ScreenBase _pScreenIn  { get {return default(ScreenBase);} }

	public void Reset () { }

	public void Init (ScreenFlow screenFlow, ScreenBase screenIn, Action onComplete) { }

	/// <summary>
	/// Unlike the other overload, this one takes the outgoing screen directly instead of a
	/// ScreenFlow.
	/// </summary>
	public void Init (ScreenBase screenOut, ScreenBase screenIn, Action onComplete) { }

	public void Modify (ScreenBase screenIn, Action onComplete) { }

	public void Modify (ScreenBase screenIn) { }

	public void Modify (Action onComplete) { }

	public void Cancel () { }

	private void BeginStageOut () { }

	private void EndStageOut () { }

	private void BeginStageIn () { }

	private void EndStageIn () { }

	private void CancelStageIn () { }

	private void ModifyScreenIn (ScreenBase screenIn) { }

	private void ModifyOnComplete (Action onComplete) { }

	private void FindPersistantLayers () { }

	/// <summary>
	/// These members are implemented explicitly, so they can only be called through an
	/// IScreenTransitionManager reference.
	/// </summary>
	void IScreenTransitionManager.StartJob () { }

	void IScreenTransitionManager.EndJob () { }

	void IScreenTransitionManager.OnScreenOutComplete () { }

	void IScreenTransitionManager.OnScreenInComplete () { }
}
