/*
 * Extension methods that walk an IDataPathReadOnly one element at a time. They read the last
 * element or its index, find the type at the end of the path by reflection over public and
 * non-public instance members, or read and write the value the path reaches on an object.
 */
using System.Reflection;

namespace PrinoLix
{
	public static class DataPathExtensions
	{
		public static string GetLastElement(this IDataPathReadOnly dataPath)
		{
			if (dataPath == null)
			{
				return null;
			}

			var numElements = dataPath._pNumElements;
			// With 3 elements this returns the element at position 2. An empty path returns null.
			return numElements < 1 ? null : dataPath.GetElement(numElements - 1);
		}

		public static int? GetLastIndex(this IDataPathReadOnly dataPath)
		{
			if (dataPath == null)
			{
				// Data path is undefined and therefore has no index
				return null;
			}

			int numElements = dataPath._pNumElements;
			if (numElements < 1)
			{
				// No elements in the data path and therefore no index, indicating that the root path element is selected
				return null;
			}

			var lastElement = dataPath.GetElement(numElements - 1);
			return DataPathParser.GetIndex(lastElement);
		}

		/// <summary>
		/// An empty path returns rootType unchanged. The walk returns null as soon as any element
		/// names no member of the current type.
		/// </summary>
		public static System.Type GetType(this IDataPathReadOnly dataPath, System.Type rootType)
		{
			var currentType = rootType;
			for (int i = 0; i < dataPath._pNumElements && currentType != null; i++)
			{
				var token = dataPath.GetElement(i);
				const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				var memberInfo = ObjectPath.GetMemberAtElement(token, currentType, bindingFlags);
				if (memberInfo == null)
				{
					return null;
				}

				currentType = ObjectPath.GetMemberValueType(memberInfo);
			}

			return currentType;
		}

		/// <summary>
		/// An empty path returns rootObject itself. If a step yields null, the loop ends and null
		/// is returned.
		/// </summary>
		public static object GetValue(this IDataPathReadOnly dataPath, object rootObject)
		{
			var currentObject = rootObject;
			for (var i = 0; i < dataPath._pNumElements && currentObject != null; i++)
			{
				var dataPathElement = dataPath.GetElement(i);
				currentObject = ObjectPath.GetElementValue(currentObject, dataPathElement);
			}

			return currentObject;
		}

		/// <summary>
		/// The walk is left to ObjectPath.SetObjectPathValue, using the same binding flags that
		/// GetType uses.
		/// </summary>
		public static void SetValue(this IDataPathReadOnly dataPath, object rootObject, object newValue)
		{
			const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			ObjectPath.SetObjectPathValue(rootObject, dataPath, newValue, bindingFlags);
		}
	}
}
