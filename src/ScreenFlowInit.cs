/*
 * Shows a named screen through the ScreenFacade singleton when initialisation starts, unless a
 * static switch shared by every instance disables it. Any requester can ask to disable or
 * re-enable it, and the switch takes whatever state BooleanStateRequests reports after each
 * request.
 */
using UnityEngine;

public class ScreenFlowInit : InitialisationObject
{
	private const string LOG_TAG = "[ScreenFlowInit] ";
	private static bool _isDisableAll;
	private static BooleanStateRequests _disableAddRequests;
	[SerializeField] private string _screenName;
	[SerializeField] private ScreenBase _screenPrefabEditorOnly;
	[SerializeField] private bool _doClearHistory;

	/// <summary>
	/// Shows the first screen, unless showing screens at start-up is disabled.
	/// </summary>
	public override void startInitialising ()
	{
		if (_isDisableAll == false)
		{
			ScreenFacade._pInstance.ShowScreen(_screenName, _doClearHistory);
		}
	}

	public static void DisableAll (object requester)
	{
		RequestDisableAll(requester, true);
	}

	public static void ReenableAll (object requester)
	{
		RequestDisableAll(requester, false);
	}

	private static void RequestDisableAll (object requester, bool isDisabled)
	{
		if (_disableAddRequests == null)
		{
			_disableAddRequests = new BooleanStateRequests();
		}

		_disableAddRequests.RequestBooleanState(requester, isDisabled);
		// The flag is read only when startInitialising runs, so a request made later does not undo
		// a screen already shown.
		_isDisableAll = _disableAddRequests._pCurrentState;
	}
}
