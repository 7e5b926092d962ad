using System;
using System.Collections;
using System.Reflection;

namespace PrinoLix
{
	/// <summary>
	/// Reflection along data path elements: a field or property by name, or a list or array element
	/// by index.
	/// </summary>
	public static class ObjectPath
	{
		private const BindingFlags ALL_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// The field or property named by the element, or for an index the list's indexer (an array's
		/// Get method); null if the type has none.
		/// </summary>
		public static MemberInfo GetMemberAtElement(string token, Type type, BindingFlags bindingFlags)
		{
			if (DataPathParser.GetIndex(token).HasValue)
			{
				return (MemberInfo)type.GetProperty("Item", bindingFlags) ?? type.GetMethod("Get", bindingFlags);
			}
			return (MemberInfo)type.GetField(token, bindingFlags) ?? type.GetProperty(token, bindingFlags);
		}

		public static Type GetMemberValueType(MemberInfo memberInfo)
		{
			switch (memberInfo)
			{
				case FieldInfo field: return field.FieldType;
				case PropertyInfo property: return property.PropertyType;
				case MethodInfo method: return method.ReturnType;
				default: return null;
			}
		}

		/// <summary>
		/// The element's value on obj; null when obj has no such member.
		/// </summary>
		public static object GetElementValue(object obj, string element)
		{
			return GetElementValue(obj, element, ALL_INSTANCE);
		}

		/// <summary>
		/// Sets the value at the end of the path. Struct values along the way are written back to
		/// their owners, so the change reaches the root.
		/// </summary>
		public static void SetObjectPathValue(object root, IDataPathReadOnly path, object value, BindingFlags bindingFlags)
		{
			SetValueFrom(root, path, 0, value, bindingFlags);
		}

		private static void SetValueFrom(object obj, IDataPathReadOnly path, int elementIndex, object value, BindingFlags bindingFlags)
		{
			string element = path.GetElement(elementIndex);
			if (elementIndex < path._pNumElements - 1)
			{
				object child = GetElementValue(obj, element, bindingFlags);
				SetValueFrom(child, path, elementIndex + 1, value, bindingFlags);
				if (child == null || !child.GetType().IsValueType)
				{
					return;
				}
				value = child;
			}

			int? index = DataPathParser.GetIndex(element);
			if (index.HasValue)
			{
				((IList)obj)[index.Value] = value;
			}
			else if (obj.GetType().GetField(element, bindingFlags) is FieldInfo field)
			{
				field.SetValue(obj, value);
			}
			else
			{
				obj.GetType().GetProperty(element, bindingFlags)?.SetValue(obj, value);
			}
		}

		private static object GetElementValue(object obj, string element, BindingFlags bindingFlags)
		{
			int? index = DataPathParser.GetIndex(element);
			if (index.HasValue)
			{
				return ((IList)obj)[index.Value];
			}
			FieldInfo field = obj.GetType().GetField(element, bindingFlags);
			return field != null ? field.GetValue(obj) : obj.GetType().GetProperty(element, bindingFlags)?.GetValue(obj);
		}
	}
}
