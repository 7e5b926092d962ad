using UnityEngine;

public class ScreenFlowInit : InitialisationObject
{
	private const string LOG_TAG = "[ScreenFlowInit] ";
	/// <summary>
	/// This is static, so the disable state is shared by every ScreenFlowInit instance.
	/// </summary>
	private static bool _isDisableAll;
	private static BooleanStateRequests _disableAddRequests;
	[SerializeField] private string _screenName;
	[SerializeField] private ScreenBase _screenPrefabEditorOnly;
	[SerializeField] private bool _doClearHistory;

	public override void startInitialising () { }

	public static void DisableAll (object requester) { }

	public static void ReenableAll (object requester) { }
}
