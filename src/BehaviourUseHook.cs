using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// USE_HOOK: the player stands at the raft's edge (parameter 0) and casts a hook, reeling in the
/// floating resources near it, until the joystick is pushed or the stop button finishes it.
/// </summary>
public class BehaviourUseHook : BehaviourBase
{
	private const string DEBUG_LOG_PREFIX = "[BehaviourUseHook] ";

	private const float CAST_TIME = 1.5f;

	private const float REEL_TIME = 1f;

	private const float HOOK_RADIUS = 10f;

	private Vector3 _edgePosition;

	private Coroutine _coroutine;

	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.USE_HOOK; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		_edgePosition = (parameters.Length > 0) ? (Vector3)parameters[0] : _character._pPosition;
		_character.SetNavAgentSpeed(0f);
		_character._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
		ScreenOverlayStopHooking.Instance.ShowScreen();
		_coroutine = StartCoroutine(HookRoutine());
	}

	public override void OnUpdate(float deltaTime)
	{
		if (_character.GetPlayerInputVector().sqrMagnitude > 0.25f)
			_character.FinishCurrentBehaviour();
	}

	public override void Finish()
	{
		CleanUp();
	}

	public override void Abort()
	{
		CleanUp();
	}

	private void CleanUp()
	{
		StopCoroutine(_coroutine);
		_coroutine = null;
		ScreenOverlayStopHooking.Instance.HideScreen();
	}

	/// <summary>
	/// Each cast hooks the nearest floating resource in reach and reels it to the player, who
	/// collects it.
	/// </summary>
	private IEnumerator HookRoutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(CAST_TIME);
			GameObject nearest = null;
			for (int i = 0; i < (int)GlobalDefines.EResourceType.NUM_RESOURCES; ++i)
			{
				List<GameObject> resources = GameManager.FindResourcesOnBiomeFloor((GlobalDefines.EResourceType)i, _edgePosition, HOOK_RADIUS);
				if (resources == null)
					continue;
				foreach (GameObject resource in resources)
				{
					if (resource != null && (nearest == null || (resource.transform.position - _edgePosition).sqrMagnitude < (nearest.transform.position - _edgePosition).sqrMagnitude))
						nearest = resource;
				}
			}
			ResourcePickup pickup = (nearest != null) ? nearest.GetComponent<ResourcePickup>() : null;
			if (pickup == null)
				continue;
			_character.FaceTowards(nearest.transform.position, 100f);
			nearest.transform.DOMove(_character._pPosition, REEL_TIME);
			yield return new WaitForSeconds(REEL_TIME);
			pickup.Collect();
		}
	}
}
