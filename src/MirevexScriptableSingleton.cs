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
			// On first use the asset is loaded from Resources under the type's name and initialised.
			if (MirevexScriptableSingleton<T>._instance == null)
			{
				MirevexScriptableSingleton<T>._instance = Resources.Load<T>(typeof(T).Name);
				(MirevexScriptableSingleton<T>._instance as MirevexScriptableSingleton<T>)?.Initialise();
			}
			return MirevexScriptableSingleton<T>._instance;
		}
	}

	protected virtual void Initialise()
	{
	}
}
