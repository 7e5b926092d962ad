using UnityEngine;

namespace PrinoLix
{
	/// <summary>
	/// Base of the attributes that give a string field a choice from a set of strings in the
	/// inspector. It does nothing at run time.
	/// </summary>
	public class StringSetAttribute : PropertyAttribute
	{
	}
}
