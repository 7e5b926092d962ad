using UnityEngine;

/// <summary>
/// Marks the string field that shows a FunctionOfX's description in the inspector.
/// </summary>
public class FunctionOfXDescriptionAttribute : PropertyAttribute
{
}
