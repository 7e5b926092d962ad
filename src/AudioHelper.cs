using System.Collections.Generic;
using UnityEngine;

public static class AudioHelper
{
	private const string DEBUG_LOG_PREFIX = "[AudioHelper] ";

	/// <summary>
	/// A pitch-increasing sound within this many seconds of the last one plays a step higher.
	/// </summary>
	private const float PITCH_INCREASE_WINDOW_SECS = 0.5f;

	private const float PITCH_INCREASE_STEP = 0.05f;

	private const float PITCH_MAX = 2f;

	/// <summary>
	/// Static, so one pitch value is shared by every audio group and every caller.
	/// </summary>
	private static float _currentPitch;

	/// <summary>
	/// Static like the pitch, so a single timestamp covers all audio groups.
	/// </summary>
	private static float _lastPitchIncreaseTime;

	/// <summary>
	/// The last one-shot of each group played with PlaySfxRetrigger.
	/// </summary>
	private static readonly Dictionary<string, AudioSource> _retriggerSources = new Dictionary<string, AudioSource>();

	/// <summary>
	/// Each looping source and the group it plays.
	/// </summary>
	private static readonly Dictionary<AudioSource, string> _loopingSources = new Dictionary<AudioSource, string>();

	static AudioHelper()
	{
		_currentPitch = 1f;
		_lastPitchIncreaseTime = float.NegativeInfinity;
	}

	public static AudioSource PlaySfxAtPosition(string audioGroup, Vector3 position)
	{
		return Play(audioGroup, position, null, true, false, 0f, 1f);
	}

	public static AudioSource PlaySfxFollowTarget(string audioGroup, Transform target)
	{
		return Play(audioGroup, target.position, target, true, false, 0f, 1f);
	}

	public static AudioSource PlaySfx(string audioGroup)
	{
		return Play(audioGroup, Vector3.zero, null, false, false, 0f, 1f);
	}

	public static AudioSource PlaySfxRetrigger(string audioGroup)
	{
		if (_retriggerSources.TryGetValue(audioGroup, out AudioSource playing))
		{
			Release(playing);
		}
		return _retriggerSources[audioGroup] = PlaySfx(audioGroup);
	}

	public static AudioSource PlaySfxAtPositionIncreasePitch(string audioGroup, Vector3 position)
	{
		return Play(audioGroup, position, null, true, false, 0f, IncreasePitch());
	}

	public static AudioSource PlaySfxIncreasePitch(string audioGroup)
	{
		return Play(audioGroup, Vector3.zero, null, false, false, 0f, IncreasePitch());
	}

	public static AudioSource PlayLoopingSfxFollowTarget(string audioGroup, Transform target, float delay = 0f)
	{
		return Play(audioGroup, target.position, target, true, true, delay, 1f);
	}

	public static AudioSource PlayLoopingSfx(string audioGroup, float delay = 0f)
	{
		return Play(audioGroup, Vector3.zero, null, false, true, delay, 1f);
	}

	public static void StopLoopingSfx(string audioGroup)
	{
		foreach (KeyValuePair<AudioSource, string> looping in new List<KeyValuePair<AudioSource, string>>(_loopingSources))
		{
			if (looping.Value == audioGroup)
			{
				StopLoopingSfxByAudioSource(looping.Key);
			}
		}
	}

	public static void StopLoopingSfxByAudioSource(AudioSource audioSource)
	{
		if (audioSource != null) _loopingSources.Remove(audioSource);
		Release(audioSource);
	}

	/// <summary>
	/// Plays a random clip of the group, whose clips sit in Resources under the group's name, from a
	/// new source: 3D at the position (and following the target) or 2D. A one-shot is destroyed when
	/// it ends; a looping one is kept until stopped. Null when the group has no clips.
	/// </summary>
	private static AudioSource Play(string audioGroup, Vector3 position, Transform target, bool is3D, bool isLooping, float delay, float pitch)
	{
		AudioClip[] clips = Resources.LoadAll<AudioClip>(audioGroup);
		if (clips.Length == 0)
		{
			Debug.LogWarning(DEBUG_LOG_PREFIX + "No clips in audio group: " + audioGroup);
			return null;
		}
		AudioSource source = new GameObject(DEBUG_LOG_PREFIX + audioGroup).AddComponent<AudioSource>();
		source.transform.position = position;
		source.transform.SetParent(target, true);
		source.clip = clips[Random.Range(0, clips.Length)];
		source.spatialBlend = is3D ? 1f : 0f;
		source.loop = isLooping;
		source.pitch = pitch;
		source.PlayDelayed(delay);
		if (isLooping)
		{
			_loopingSources[source] = audioGroup;
		}
		else
		{
			Object.Destroy(source.gameObject, delay + source.clip.length / pitch);
		}
		return source;
	}

	/// <summary>
	/// A step higher than the last pitch within the window, else back to 1.
	/// </summary>
	private static float IncreasePitch()
	{
		float now = Time.time;
		_currentPitch = now - _lastPitchIncreaseTime <= PITCH_INCREASE_WINDOW_SECS ? Mathf.Min(_currentPitch + PITCH_INCREASE_STEP, PITCH_MAX) : 1f;
		_lastPitchIncreaseTime = now;
		return _currentPitch;
	}

	private static void Release(AudioSource audioSource)
	{
		if (audioSource != null)
		{
			audioSource.Stop();
			Object.Destroy(audioSource.gameObject);
		}
	}
}
