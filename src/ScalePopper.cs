/*
 * Plays a pop on a GameObject: its scale eases from the scale held at Awake up to _popScale times
 * that scale and back, stepped each frame while a pop runs. Pop adds the component when it is
 * missing, copies the settings and starts the pop, and end callbacks gather in _onNextPopEnd.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

public class ScalePopper : MonoBehaviour
{
	private void Awake()
	{
		_baseScale = transform.localScale;
	}

	private void Update()
	{
		if (_isPopping)
		{
			UpdatePop(Time.deltaTime);
		}
	}

	/// <summary>
	/// Pops the object with these settings, giving it a ScalePopper if it has none.
	/// </summary>
	public static void Pop(GameObject obj, float popScale, float popTime, float unpopTime, Easing.EaseType popEasing, Easing.EaseType unpopEasing, Action onEndPop)
	{
		ScalePopper popper = obj.GetComponent<ScalePopper>();
		if (popper == null)
		{
			popper = obj.AddComponent<ScalePopper>();
		}

		popper._popScale = popScale;
		popper._popTime = popTime;
		popper._unpopTime = unpopTime;
		popper._popEasing = popEasing;
		popper._unpopEasing = unpopEasing;
		popper.TriggerPop(onEndPop);
	}

	public void TriggerPop([Optional] Action onEnd)
	{
		// A pop started mid-pop restarts the grow phase, and its callback joins those not yet run,
		// so all of them fire when this single pop ends.
		_popClock = 0f;
		_isPopping = true;
		_onNextPopEnd += onEnd;
	}

	/// <summary>
	/// Scales up to _popScale over _popTime, then back over _unpopTime, then calls the pop's end.
	/// </summary>
	private void UpdatePop(float dt)
	{
		_popClock += dt;

		if (_popClock < _popTime)
		{
			_currentScale = Mathf.LerpUnclamped(1f, _popScale, Easing.Ease(_popEasing, _popClock / _popTime));
		}
		else if (_popClock < _popTime + _unpopTime)
		{
			// With _popTime 0.1 and _unpopTime 0.2, at 0.2 s the shrink progress is (0.2 - 0.1) /
			// 0.2 = 0.5.
			_currentScale = Mathf.LerpUnclamped(_popScale, 1f, Easing.Ease(_unpopEasing, (_popClock - _popTime) / _unpopTime));
		}
		else
		{
			_currentScale = 1f;
			_isPopping = false;
		}

		transform.localScale = _baseScale * _currentScale;

		if (_isPopping == false)
		{
			// The callbacks are taken and cleared before they run, so a callback that starts a new
			// pop keeps its own callback for that pop.
			Action onEnd = _onNextPopEnd;
			_onNextPopEnd = null;
			onEnd?.Invoke();
		}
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

	public Action _onNextPopEnd;
}
