/// <summary>
/// The game's sound switches: all sound, and music alone, are muted while a full-screen ad shows.
/// </summary>
public static class SoundManager
{
	private const string LOG_TAG = "[SoundManager] ";

	public static bool Mute { get; set; }

	public static bool _pIsMusicMuted { get; private set; }

	public static void SetMusicMute(bool mute)
	{
		_pIsMusicMuted = mute;
	}
}
