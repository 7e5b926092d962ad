/*
 * Fills the main debug menu's two text columns: build name, version, platform and engine version
 * on the left, and live scene, frame and time data on the right.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MirevexDebugMenu_MainMenu : MirevexDebugMenu_TwoInfoColumns
{
	protected override string GetLeftDebugText()
	{
		return Application.productName + " " + Application.version + "\n" + Application.platform + "\nUnity " + Application.unityVersion;
	}

	protected override string GetRightDebugText()
	{
		// Time.time is printed with one decimal place, so 12.345 shows as "Time: 12.3s".
		return "Scene: " + SceneManager.GetActiveScene().name + "\nFrame: " + Time.frameCount + "\nTime: " + Time.time.ToString("0.0") + "s";
	}
}
