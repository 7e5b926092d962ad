/*
 * Plays a rescue helicopter's animator triggers and keeps its rotor dust on the ground under it.
 * Animate switches the object on before each trigger, so a helicopter hidden by Reset shows again
 * first.
 */
using UnityEngine;

public class Helicopter : MonoBehaviour
{
	public Transform _pJumpToPoint
	{
		get
		{
			return _jumpToPoint;
		}
	}

	public Transform _pVisual
	{
		get
		{
			return _visual;
		}
	}

	private void Update()
	{
		_dust.position = new Vector3(_visual.position.x, GlobalDefines.GROUND_LEVEL, _visual.position.z);
		// Height is measured from ground level: a visual 10 above it shows the dust, one at 20
		// hides it.
		_dust.gameObject.SetActive(_visual.position.y - GlobalDefines.GROUND_LEVEL < DUST_HEIGHT);
	}

	public void AnimateIn()
	{
		Animate("AnimateIn");
	}

	public void AnimateInShort()
	{
		Animate("AnimateInShort");
	}

	public void AnimateOut()
	{
		Animate("AnimateOut");
	}

	public void Reset(bool active = false)
	{
		// Clears the animated visual's local pose so the next animation starts from the parent's
		// origin; by default the whole helicopter is also hidden.
		_visual.localPosition = Vector3.zero;
		_visual.localRotation = Quaternion.identity;
		gameObject.SetActive(active);
	}

	public bool IsVisible()
	{
		return _visual.gameObject.activeInHierarchy;
	}

	/// <summary> Shows the helicopter and starts the animator's trigger, with the rotor sound. </summary>
	private void Animate(string trigger)
	{
		gameObject.SetActive(true);
		_animator.SetTrigger(trigger);
		AudioHelper.PlaySfxFollowTarget(GlobalDefines.AUDIO_SFX_HELICOPTER, _visual);
	}

	private const string DEBUG_LOG_PREFIX = "[Helicopter] ";

	/// <summary> The rotor dust shows while the helicopter is lower than this above the ground. </summary>
	private const float DUST_HEIGHT = 15f;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Transform _visual;

	[SerializeField]
	private Transform _dust;

	[SerializeField]
	private Transform _jumpToPoint;
}
