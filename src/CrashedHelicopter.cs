/*
 * Plays a helicopter crash as a coroutine. It starts the body and blade animations, turns on the
 * crash and dust effects, and turns only the effects off again after ten seconds. The public
 * property exposes the point where a character is placed.
 */
using System.Collections;
using UnityEngine;

public class CrashedHelicopter : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[CrashedHelicopter] ";

	[SerializeField] private Animation _animation;
	[SerializeField] private Animation[] _bladeAnimations;
	[SerializeField] private GameObject[] _crashedPfx;
	[SerializeField] private ParticleSystem _impactDustPfx;
	[SerializeField] private Transform _characterPoint;

	public Transform _pCharacterPoint
	{
		get { return _characterPoint; }
	}

	private void Update()
	{
		return;
	}

	public IEnumerator CrashSequence()
	{
		if (_animation != null)
			_animation.Play();
		if (_bladeAnimations != null)
		{
			foreach (var anim in _bladeAnimations)
				if (anim != null)
					anim.Play();
		}

		if (_crashedPfx != null)
			foreach (var pfx in _crashedPfx)
				if (pfx != null)
					pfx.SetActive(true);
		if (_impactDustPfx != null)
			_impactDustPfx.gameObject.SetActive(true);

		// A real-time wait, so a paused or slowed time scale does not stretch or freeze the ten
		// seconds before the effects switch off.
		yield return new WaitForSecondsRealtime(10f);

		if (_crashedPfx != null)
			foreach (var pfx in _crashedPfx)
				if (pfx != null)
					pfx.SetActive(false);
		if (_impactDustPfx != null)
			_impactDustPfx.gameObject.SetActive(false);
	}
}
