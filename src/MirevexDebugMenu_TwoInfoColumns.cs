/// <summary>
/// A debug menu page of two text columns, "left" and "right", which the subclass fills each time the
/// page is shown.
/// </summary>
public abstract class MirevexDebugMenu_TwoInfoColumns : MirevexDebugMenu
{
	private const string LOG_TAG = "[MirevexDebugMenu_TwoInfoColumns] ";

	protected override void OnPreShow()
	{
		GetText( "left" ).text = GetLeftDebugText();
		GetText( "right" ).text = GetRightDebugText();
	}

	protected abstract string GetLeftDebugText();

	protected abstract string GetRightDebugText();
}
