using UnityEngine;

public static class AudioHelper
{
	private const string DEBUG_LOG_PREFIX = "[AudioHelper] ";

	/// <summary>
	/// Static, so one pitch value is shared by every audio group and every caller.
	/// </summary>
	private static float _currentPitch;

	/// <summary>
	/// Static like the pitch, so a single timestamp covers all audio groups.
	/// </summary>
	private static float _lastPitchIncreaseTime;

	static AudioHelper()
	{
	}

	public static AudioSource PlaySfxAtPosition(string audioGroup, Vector3 position)
	{
		return null;
	}

	public static AudioSource PlaySfxFollowTarget(string audioGroup, Transform target)
	{
		return null;
	}

	public static AudioSource PlaySfx(string audioGroup)
	{
		return null;
	}

	public static AudioSource PlaySfxRetrigger(string audioGroup)
	{
		return null;
	}

	public static AudioSource PlaySfxAtPositionIncreasePitch(string audioGroup, Vector3 position)
	{
		return null;
	}

	public static AudioSource PlaySfxIncreasePitch(string audioGroup)
	{
		return null;
	}

	public static AudioSource PlayLoopingSfxFollowTarget(string audioGroup, Transform target, float delay = 0f)
	{
		return null;
	}

	public static AudioSource PlayLoopingSfx(string audioGroup, float delay = 0f)
	{
		return null;
	}

	public static void StopLoopingSfx(string audioGroup)
	{
	}

	public static void StopLoopingSfxByAudioSource(AudioSource audioSource)
	{
	}
}
