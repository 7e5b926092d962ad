using System;
using UnityEngine;

/// <summary>
/// Sits on a character's animated model and receives its clips' animation events, raising them
/// for the character.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[AnimationEvents] ";

	public event Action _OnAttack;

	/// <summary>
	/// The hit frame of an attack swing.
	/// </summary>
	public void OnAttack()
	{
		if (_OnAttack != null)
			_OnAttack();
	}
}
