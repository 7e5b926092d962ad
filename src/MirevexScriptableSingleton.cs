using UnityEngine;

public class MirevexScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
{
	private static T _instance;

	public static bool _pExists
	{
		get
		{
			// Uses Unity's null check, so a destroyed instance reads as absent.
			return MirevexScriptableSingleton<T>._instance != null;
		}
	}

	public static T _pInstance
	{
		get
		{
			return MirevexScriptableSingleton<T>._instance;
		}
	}

	protected virtual void Initialise()
	{
	}
}
