/*
 * Generic base class that exposes the most recently awakened T as a static instance. On destroy,
 * only the current instance clears that instance and unloads unused assets.
 */
using UnityEngine;

namespace DestructionEngine
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T _pInstance
		{
			get
			{
				return Singleton<T>._instance;
			}
		}

		public virtual void Awake()
		{
			Singleton<T>._instance = this as T;
		}

		public virtual void OnDestroy()
		{
			if (this == Singleton<T>._instance)
			{
				Singleton<T>._instance = null;
				Resources.UnloadUnusedAssets();
			}
		}

		private static T _instance;

		private static bool isQuitting;
	}
}
