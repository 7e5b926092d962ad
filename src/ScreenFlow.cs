using System;
using System.Collections.Generic;

public class ScreenFlow
{
	private const string LOG_TAG = "[ScreenFlow] ";
	private ScreenBase _currentScreen;
	private List<ScreenBase> _screenHistory;
	private ScreenTransition _screenTransition;

	public event Action _pOnScreenChanged;

	public event Action _pOnEnd;

	public ScreenBase _pCurrentScreen  { get {return default(ScreenBase);} }

	public bool _pIsTransitioning  { get {return default(bool);} }

	public bool _pIsTransitioningIn  { get {return default(bool);} }

	public bool _pIsTransitioningOut  { get {return default(bool);} }

	public IScreenTransitionManager _pTransitionManager  { get {return default(IScreenTransitionManager);} }

	public void Reset () { }

	/// <summary>
	/// Defaults keep the history and ask for the current screen to be added to it; onComplete
	/// defaults to null.
	/// </summary>
	public void ShowScreen (ScreenBase nextScreen, bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = default(Action)) { }

	public void ShowPreviousScreen (Action onComplete = default(Action)) { }

	/// <summary>
	/// Takes the same history flags as ShowScreen, but no target screen.
	/// </summary>
	public void ShowNoScreen (bool doClearHistory = false, bool doAddCurrentScreenToHistory = true, Action onComplete = default(Action)) { }

	public void End (Action onComplete = default(Action)) { }

	public void DebugRender(int leftX, int topY, int columnWidth, int lineHeight) { }

	/// <summary>
	/// The flags come before the screen here, unlike in ShowScreen, so the two adjacent bools must
	/// not be swapped.
	/// </summary>
	private void DoScreenTransition (bool doClearHistory, bool doAddCurrScreenToHistory, ScreenBase nextScreen, Action onComplete) { }
}
