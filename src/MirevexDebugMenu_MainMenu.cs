/// <summary>
/// Main page of the debug menu, laid out as two info columns.
/// </summary>
public class MirevexDebugMenu_MainMenu : MirevexDebugMenu_TwoInfoColumns
{
	private string GetLeftDebugText()
	{
		return null;
	}

	private string GetRightDebugText()
	{
		return null;
	}
}
