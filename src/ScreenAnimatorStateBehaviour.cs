/*
 * Set on an Animator state, it tells the ScreenAnimator on the same object, when that state is
 * left, that its in or out animation has ended.
 */
using UnityEngine;

public class ScreenAnimatorStateBehaviour : StateMachineBehaviour
{
	private const string LOG_TAG = "[ScreenAnimatorStateBehaviour] ";

	[SerializeField] private EAnimationType _animationType;


	#region POST-TWEEN BEHAVIOURS

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// With NULL, or with no ScreenAnimator present, leaving the state does nothing.
		switch (_animationType)
		{
			case EAnimationType.TWEEN_IN:
				animator.GetComponent<ScreenAnimator> ()?.ANIM_EVENT_EndTweenIn ();
				break;
			case EAnimationType.TWEEN_OUT:
				animator.GetComponent<ScreenAnimator> ()?.ANIM_EVENT_EndTweenOut ();
				break;
		}
	}

	#endregion


	public enum EAnimationType
	{
		NULL,
		TWEEN_IN,
		TWEEN_OUT
	}
}
