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

	public EStage _pCurrentStage  { get {return _currStage;} }

	public ScreenBase _pCurrentScreen  { get {return _currStage == EStage.OUT ? _screenOut : _screenIn;} }

	public ScreenBase _pScreenOut  { get {return _screenOut;} }

	public ScreenBase _pScreenIn  { get {return _screenIn;} }

	public void Reset ()
	{
		_screenFlow = null;
		_screenOut = null;
		_screenIn = null;
		_keepLayers = null;
		_onComplete = null;
		_currStage = EStage.NULL;
		_currJobs = null;
	}

	/// <summary>
	/// Moves the flow from its current screen to screenIn.
	/// </summary>
	public void Init (ScreenFlow screenFlow, ScreenBase screenIn, Action onComplete)
	{
		_screenFlow = screenFlow;
		Init(screenFlow._pCurrentScreen, screenIn, onComplete);
	}

	/// <summary>
	/// Unlike the other overload, this one takes the outgoing screen directly instead of a
	/// ScreenFlow.
	/// </summary>
	public void Init (ScreenBase screenOut, ScreenBase screenIn, Action onComplete)
	{
		_screenOut = screenOut;
		_screenIn = screenIn;
		_onComplete = onComplete;
		FindPersistentLayers();
		BeginStageOut();
	}

	public void Modify (ScreenBase screenIn, Action onComplete)
	{
		ModifyScreenIn(screenIn);
		ModifyOnComplete(onComplete);
	}

	public void Modify (ScreenBase screenIn)
	{
		ModifyScreenIn(screenIn);
	}

	public void Modify (Action onComplete)
	{
		ModifyOnComplete(onComplete);
	}

	/// <summary>
	/// Stops the transition where it is; onComplete is not called.
	/// </summary>
	public void Cancel ()
	{
		if (_currStage == EStage.IN)
		{
			CancelStageIn();
		}

		_currStage = EStage.NULL;
		_currJobs = null;
		_onComplete = null;
	}

	/// <summary>
	/// The out screen and its layers exit, except the layers that the in screen keeps.
	/// </summary>
	private void BeginStageOut ()
	{
		_currStage = EStage.OUT;
		JobCounter jobs = _currJobs = new JobCounter();

		if (_screenOut != null)
		{
			_screenOut.ForEachLayer(true, s =>
			{
				if (s._pIsShowing == false || _keepLayers.Contains(s))
				{
					return;
				}

				jobs.addNewJob();
				s.ExitScreen(true, false, jobs.markJobAsComplete);
			});
		}

		jobs.setResponseIfNoJobsActive(() => { if (jobs == _currJobs) EndStageOut(); });
	}

	private void EndStageOut ()
	{
		BeginStageIn();
	}

	/// <summary>
	/// The in screen and its layers show; the layers kept from the out screen are showing already.
	/// </summary>
	private void BeginStageIn ()
	{
		_currStage = EStage.IN;
		JobCounter jobs = _currJobs = new JobCounter();

		if (_screenIn != null)
		{
			_screenIn.ForEachLayer(true, s =>
			{
				if (s != _screenIn && _keepLayers.Contains(s))
				{
					return;
				}

				jobs.addNewJob();
				s.ShowScreen(_screenFlow, true, jobs.markJobAsComplete);
			});
		}

		jobs.setResponseIfNoJobsActive(() => { if (jobs == _currJobs) EndStageIn(); });
	}

	private void EndStageIn ()
	{
		_currStage = EStage.NULL;
		_currJobs = null;
		Action onComplete = _onComplete;
		_onComplete = null;
		onComplete?.Invoke();
	}

	private void CancelStageIn ()
	{
		if (_screenIn != null)
		{
			_screenIn.CancelShowScreen();
		}
	}

	/// <summary>
	/// Before the in stage the new screen simply takes the old one's place; once the old one is
	/// showing, it exits again and the new one follows.
	/// </summary>
	private void ModifyScreenIn (ScreenBase screenIn)
	{
		if (_currStage == EStage.IN)
		{
			CancelStageIn();
			Init(_screenIn, screenIn, _onComplete);
		}
		else
		{
			_screenIn = screenIn;
			FindPersistentLayers();
		}
	}

	private void ModifyOnComplete (Action onComplete)
	{
		_onComplete += onComplete;
	}

	/// <summary>
	/// The layers that both screens have stay shown through the transition.
	/// </summary>
	private void FindPersistentLayers ()
	{
		_keepLayers = new List<ScreenBase>();

		if (_screenOut == null || _screenIn == null)
		{
			return;
		}

		foreach (ScreenBase layer in _screenOut._pLayers)
		{
			if (_screenIn._pLayers.Contains(layer))
			{
				_keepLayers.Add(layer);
			}
		}
	}

	/// <summary>
	/// These members are implemented explicitly, so they can only be called through an
	/// IScreenTransitionManager reference.
	/// </summary>
	void IScreenTransitionManager.StartJob ()
	{
		_currJobs?.addNewJob();
	}

	void IScreenTransitionManager.EndJob ()
	{
		_currJobs?.markJobAsComplete();
	}

	void IScreenTransitionManager.OnScreenOutComplete ()
	{
		((IScreenTransitionManager)this).EndJob();
	}

	void IScreenTransitionManager.OnScreenInComplete ()
	{
		((IScreenTransitionManager)this).EndJob();
	}
}
