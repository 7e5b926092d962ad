using System;
using System.Collections.Generic;

public class ScreenFlow
{
	private const string LOG_TAG = "[ScreenFlow] ";
	private ScreenBase _currentScreen;
	private List<ScreenBase> _screenHistory = new List<ScreenBase>();
	private ScreenTransition _screenTransition;
	private ScreenFacade _screenFacade;
	private bool _isOverlay;

	public event Action _pOnScreenChanged;

	public event Action _pOnEnd;

	public ScreenBase _pCurrentScreen  { get {return _currentScreen;} }

	public bool _pIsTransitioning  { get {return _screenTransition != null && _screenTransition._pCurrentStage != ScreenTransition.EStage.NULL;} }

	public bool _pIsTransitioningIn  { get {return _screenTransition != null && _screenTransition._pCurrentStage == ScreenTransition.EStage.IN;} }

	public bool _pIsTransitioningOut  { get {return _screenTransition != null && _screenTransition._pCurrentStage == ScreenTransition.EStage.OUT;} }

	public IScreenTransitionManager _pTransitionManager  { get {return _screenTransition;} }

	/// <summary>
	/// True for a flow made to show a popup overlay over the other flows.
	/// </summary>
	public bool _pIsOverlay  { get {return _isOverlay;} }

	public ScreenFlow () { }

	/// <summary>
	/// A flow that holds the given screen as its current one.
	/// </summary>
	public ScreenFlow (ScreenBase screen)
	{
		_currentScreen = screen;
	}

	public void Init (ScreenFacade screenFacade, Action onFlowEnd)
	{
		_screenFacade = screenFacade;
		_pOnEnd += onFlowEnd;
	}

	/// <summary>
	/// Readies a pooled flow for another use: no screen, no history, no listeners.
	/// </summary>
	public void Activate ()
	{
		Reset();
		_pOnScreenChanged = null;
		_pOnEnd = null;
	}

	public void OnDestroy ()
	{
		Reset();
	}

	public void ShowPopupOverlay (ScreenBase popupOverlay, Action onShowComplete, Action onFlowEnd)
	{
		_isOverlay = true;
		ShowScreen(popupOverlay, false, true, onShowComplete);
	}

	public void Reset ()
	{
		_screenTransition?.Cancel();
		_currentScreen = null;
		_screenHistory.Clear();
		_isOverlay = false;
	}

	/// <summary>
	/// Defaults keep the history and ask for the current screen to be added to it; onComplete
	/// defaults to null.
	/// </summary>
	public void ShowScreen (ScreenBase nextScreen, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = default(Action))
	{
		DoScreenTransition(doClearHistory, doAddCurrentScreenToHistory, nextScreen, onComplete);
	}

	/// <summary>
	/// Goes back to the last screen in the history; with none, only onComplete is called.
	/// </summary>
	public void ShowPreviousScreen (Action onComplete = default(Action))
	{
		if (_screenHistory.Count == 0)
		{
			onComplete?.Invoke();
			return;
		}

		ScreenBase previousScreen = _screenHistory[_screenHistory.Count - 1];
		_screenHistory.RemoveAt(_screenHistory.Count - 1);
		DoScreenTransition(false, false, previousScreen, onComplete);
	}

	/// <summary>
	/// Takes the same history flags as ShowScreen, but no target screen.
	/// </summary>
	public void ShowNoScreen (bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = default(Action))
	{
		DoScreenTransition(doClearHistory, doAddCurrentScreenToHistory, null, onComplete);
	}

	/// <summary>
	/// Exits the current screen and forgets the history; the flow then reports its end.
	/// </summary>
	public void End (Action onComplete = default(Action))
	{
		DoScreenTransition(true, false, null, () =>
		{
			onComplete?.Invoke();
			_pOnEnd?.Invoke();
		});
	}

	public void DebugRender(int leftX, int topY, int columnWidth, int lineHeight) { }

	/// <summary>
	/// The flags come before the screen here, unlike in ShowScreen, so the two adjacent bools must
	/// not be swapped.
	/// </summary>
	private void DoScreenTransition (bool doClearHistory, bool doAddCurrScreenToHistory, ScreenBase nextScreen, Action onComplete)
	{
		if (doClearHistory)
		{
			_screenHistory.Clear();
		}
		else if (doAddCurrScreenToHistory && _currentScreen != null)
		{
			_screenHistory.Add(_currentScreen);
		}

		if (_screenTransition == null)
		{
			_screenTransition = new ScreenTransition();
		}

		// A transition still running is turned towards the new screen.
		if (_pIsTransitioning)
		{
			_screenTransition.Modify(nextScreen, onComplete);
		}
		else
		{
			_screenTransition.Init(this, nextScreen, onComplete);
		}

		_currentScreen = nextScreen;
		_pOnScreenChanged?.Invoke();
	}
}
