using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

public class ScalePopper : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Update()
	{
	}

	public static void Pop(GameObject obj, float popScale, float popTime, float unpopTime, Easing.EaseType popEasing, Easing.EaseType unpopEasing, Action onEndPop)
	{
	}

	public void TriggerPop([Optional] Action onEnd)
	{
	}

	private void UpdatePop(float dt)
	{
	}

	private const string LOG_TAG = "[ScalePopper] ";

	[SerializeField]
	private float _popScale;

	[SerializeField]
	private float _popTime;

	[SerializeField]
	private float _unpopTime;

	[SerializeField]
	private Easing.EaseType _popEasing;

	[SerializeField]
	private Easing.EaseType _unpopEasing;

	private Vector3 _baseScale;

	private float _currentScale;

	private float _popClock;

	private bool _isPopping;

	/// <summary>
	/// Public field: assigning with = replaces any callback already stored, while += chains them.
	/// </summary>
	public Action _onNextPopEnd;
}
