using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class SceneObjectReference : MonoBehaviour
{
	private string _pName
	{
		get
		{
			return null;
		}
	}

	public static GameObject FindGameObject(string name)
	{
		return null;
	}

	public static T FindComponent<T>(string name) where T : Component
	{
		return default(T);
	}

	private static void RegisterReference(SceneObjectReference @ref)
	{
	}

	private static void UnregisterReference(SceneObjectReference @ref)
	{
	}

	private static bool DoesReferenceMatchType(SceneObjectReference @ref, Type type)
	{
		return false;
	}

	private static bool DoesReferenceExactlyMatchType(SceneObjectReference @ref, Type type)
	{
		return false;
	}

	/// <summary>
	/// Unity calls Awake only once the GameObject is first active, not while it starts inactive.
	/// </summary>
	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}

	private void Initialize()
	{
	}

	private void SetType()
	{
	}

	/// <summary>
	/// Runs once, before the first use of the type.
	/// </summary>
	static SceneObjectReference()
	{
	}

	private const string LOG_TAG = "[SceneObjectReference] ";

	/// <summary>
	/// Static, so it is shared by every instance and outlives scene loads; Add throws on a
	/// duplicate key, while the indexer replaces the entry.
	/// </summary>
	private static Dictionary<string, SceneObjectReference> _sReferencesDict;

	[SerializeField]
	private string _nameOverride;

	[SerializeField]
	private Component _component;

	private Type _type;
}
