/*
 * Keeps a static registry from names to instances, so code can find a scene object, or a chosen
 * component on it, by name. Each instance registers in Awake under its override or object name,
 * records its component's type, and unregisters when destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class SceneObjectReference : MonoBehaviour
{
	/// <summary>
	/// The name the object is found by: the override when set, else the object's own name.
	/// </summary>
	private string _pName
	{
		get
		{
			return string.IsNullOrEmpty(_nameOverride) ? gameObject.name : _nameOverride;
		}
	}

	public static GameObject FindGameObject(string name)
	{
		SceneObjectReference @ref;
		return _sReferencesDict.TryGetValue(name, out @ref) ? @ref.gameObject : null;
	}

	/// <summary>
	/// The referenced component of type T, or the object's own T when the reference names none.
	/// </summary>
	public static T FindComponent<T>(string name) where T : Component
	{
		SceneObjectReference @ref;
		if (!_sReferencesDict.TryGetValue(name, out @ref))
		{
			return null;
		}

		// With no stored component, _type is GameObject, which no Component type is assignable
		// from, so the lookup falls back to GetComponent<T>.
		return DoesReferenceMatchType(@ref, typeof(T)) ? @ref._component as T : @ref.GetComponent<T>();
	}

	private static void RegisterReference(SceneObjectReference @ref)
	{
		// Assigning through the indexer lets a later instance with the same name replace the
		// earlier one without throwing.
		_sReferencesDict[@ref._pName] = @ref;
	}

	private static void UnregisterReference(SceneObjectReference @ref)
	{
		SceneObjectReference registered;
		// The entry is removed only while this instance is still the registered one, so destroying
		// a replaced duplicate keeps its replacement.
		if (_sReferencesDict.TryGetValue(@ref._pName, out registered) && registered == @ref)
		{
			_sReferencesDict.Remove(@ref._pName);
		}
	}

	private static bool DoesReferenceMatchType(SceneObjectReference @ref, Type type)
	{
		return type.IsAssignableFrom(@ref._type);
	}

	private static bool DoesReferenceExactlyMatchType(SceneObjectReference @ref, Type type)
	{
		return @ref._type == type;
	}

	private void Awake()
	{
		Initialize();
	}

	private void OnDestroy()
	{
		UnregisterReference(this);
	}

	private void Initialize()
	{
		SetType();
		RegisterReference(this);
	}

	private void SetType()
	{
		_type = _component != null ? _component.GetType() : typeof(GameObject);
	}

	static SceneObjectReference()
	{
		_sReferencesDict = new Dictionary<string, SceneObjectReference>();
	}

	private const string LOG_TAG = "[SceneObjectReference] ";

	private static Dictionary<string, SceneObjectReference> _sReferencesDict;

	[SerializeField]
	private string _nameOverride;

	[SerializeField]
	private Component _component;

	private Type _type;
}
