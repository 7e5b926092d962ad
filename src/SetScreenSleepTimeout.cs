/*
 * Applies the sleep timeout chosen in the Inspector once in Awake and logs it.
 */
using UnityEngine;

public class SetScreenSleepTimeout : MonoBehaviour
{
	private void Awake()
	{
		// The enum values match Unity's SleepTimeout constants, so the int cast passes them
		// straight through.
		Screen.sleepTimeout = (int)_sleepTimeout;
		Debug.Log(LOG_TAG + "Screen sleep timeout set to " + _sleepTimeout);
	}

	private const string LOG_TAG = "[SetScreenSleepTimeout] ";

	[SerializeField]
	private SetScreenSleepTimeout.ESleepTimeout _sleepTimeout;

	public enum ESleepTimeout
	{
		NEVER_SLEEP = -1,
		SYSTEM_SETTING = -2
	}
}
