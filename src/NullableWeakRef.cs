using System;

public class NullableWeakRef<T> where T : class
{
	public T _pTarget
	{
		get
		{
			// A destroyed engine object is still referenced until collected, but reads as gone.
			T target = _ref?.Target as T;
			return target is UnityEngine.Object unityObj && unityObj == null ? null : target;
		}
		set
		{
			_ref = value == null ? null : new WeakReference(value);
		}
	}

	private const string LOG_TAG = "[NullableWeakRef] ";

	/// <summary>
	/// WeakReference does not keep the target alive, so the target can be collected and read back
	/// as null.
	/// </summary>
	private WeakReference _ref;
}
