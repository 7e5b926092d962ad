using DG.Tweening;
using UnityEngine;

/// <summary>
/// Juice on its own transform's scale: bounce, pop, plop and shake, each ending at the scale the
/// object woke with. A new reaction replaces the one still running.
/// </summary>
public class ReactBounce : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[ReactBounce] ";

	[SerializeField]
	private float _scale = 1.2f;

	[SerializeField]
	private float _duration = 0.1f;

	private Vector3 _restScale;

	private Sequence _sequence;

	private void Awake()
	{
		_restScale = transform.localScale;
	}

	private void OnDisable()
	{
		Stop();
	}

	/// <summary> The inspector's reaction: one bounce. </summary>
	public void Go()
	{
		Bounce();
	}

	public Tween Bounce()
	{
		return Bounce(0f, _scale, 1);
	}

	/// <summary> After delay, swells to scale times the rest scale and back, count times. </summary>
	public Tween Bounce(float delay, float scale, int count)
	{
		Sequence sequence = Begin();
		sequence.AppendInterval(delay);
		for (int i = 0; i < count; ++i)
		{
			sequence.Append(transform.DOScale(_restScale * scale, _duration).SetEase(Ease.OutSine));
			sequence.Append(transform.DOScale(_restScale, _duration).SetEase(Ease.OutSine));
		}
		return sequence;
	}

	/// <summary> Grows by amount over upTime, then settles over downTime. </summary>
	public Tween Pop(float amount, float upTime, float downTime)
	{
		Sequence sequence = Begin();
		sequence.Append(transform.DOScale(_restScale * (1f + amount), upTime).SetEase(Ease.OutBack));
		sequence.Append(transform.DOScale(_restScale, downTime).SetEase(Ease.OutSine));
		return sequence;
	}

	/// <summary> Appears from nothing after delay: overshoots to scale over upTime, settles over downTime. </summary>
	public Tween Plop(float scale, float upTime, float downTime, float delay)
	{
		Sequence sequence = Begin();
		transform.localScale = Vector3.zero;
		sequence.AppendInterval(delay);
		sequence.Append(transform.DOScale(_restScale * scale, upTime).SetEase(Ease.OutBack));
		sequence.Append(transform.DOScale(_restScale, downTime).SetEase(Ease.OutSine));
		return sequence;
	}

	/// <summary> Quick squashes for the given time. </summary>
	public Tween Shake(float duration)
	{
		return Bounce(0f, _scale, Mathf.Max(1, Mathf.RoundToInt(duration / (2f * _duration))));
	}

	private void Stop()
	{
		if (_sequence != null)
			_sequence.Kill();

		_sequence = null;
		transform.localScale = _restScale;
	}

	private Sequence Begin()
	{
		Stop();
		_sequence = DOTween.Sequence();
		return _sequence;
	}
}
