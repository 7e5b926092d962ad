/*
 * Fills the system-info debug menu with device model, OS, CPU and RAM on the left, and GPU,
 * screen, quality level, low-fidelity flag and DeviceAnalyser scores on the right.
 */
using UnityEngine;

public class MirevexDebugMenu_SystemInfo : MirevexDebugMenu_TwoInfoColumns
{
	private DeviceAnalyser analyser;

	protected override string GetLeftDebugText()
	{
		return SystemInfo.deviceModel + "\n" + SystemInfo.operatingSystem + "\nCPU: " + SystemInfo.processorType + " x" + SystemInfo.processorCount
			+ " @ " + SystemInfo.processorFrequency + " MHz\nRAM: " + SystemInfo.systemMemorySize + " MB";
	}
	protected override string GetRightDebugText()
	{
		return "GPU: " + SystemInfo.graphicsDeviceName + " (" + SystemInfo.graphicsMemorySize + " MB)\nScreen: " + Screen.width + "x" + Screen.height
			+ " @ " + Screen.dpi + " dpi\n" + GetQualityOutput() + "\n" + GetDeviceAnalyserOutput();
	}
	private string GetQualityOutput()
	{
		// Prints False when there is no FidelityFacade instance.
		bool isLowFidelity = FidelityFacade._pInstance != null && FidelityFacade._pInstance._pIsLowFidelity;
		return "Quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()] + "\nLow fidelity: " + isLowFidelity;
	}

	private string GetDeviceAnalyserOutput()
	{
		// The analyser is created and scored on first display only, so later refreshes reuse the
		// same scores.
		if (analyser == null)
		{
			analyser = new DeviceAnalyser();
			analyser.CalculateScores();
		}
		return "Score: " + analyser._pOverallScore + " (CPU " + analyser._pProcessorScore + ", RAM " + analyser._pRAMScore + ", GPU RAM " + analyser._pGraphicsRAMScore + ")";
	}
}
