public class MirevexDebugMenu_SystemInfo : MirevexDebugMenu_TwoInfoColumns
{
	private DeviceAnalyser analyser;

	private string GetLeftDebugText()
	{
		return null;
	}
	private string GetRightDebugText()
	{
		return null;
	}
	private string GetQualityOutput()
	{
		return null;
	}

	private string GetDeviceAnalyserOutput()
	{
		return null;
	}
}
