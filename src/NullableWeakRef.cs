using System;

public class NullableWeakRef<T> where T : class
{
	public T _pTarget
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	private const string LOG_TAG = "[NullableWeakRef] ";

	/// <summary>
	/// WeakReference does not keep the target alive, so the target can be collected and read back
	/// as null.
	/// </summary>
	private WeakReference _ref;
}
