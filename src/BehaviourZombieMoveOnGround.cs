using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Walks the target character toward random walkable tiles, picking a new one on arrival and when a
/// world reset ends.
/// </summary>
public class BehaviourZombieMoveOnGround : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_MOVE_ON_GROUND; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		Zombie component = base.GetComponent<Zombie>();
		if (component != null)
		{
			component._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		}
		// The zombie walks by its transform, so the agent stays off.
		component.ToggleNavAgent(false);
		this._moveSpeed = component._pMoveSpeed;
		this._destination = component._pPosition;
		this.SetDestination();
		// Abort and Finish stop listening.
		WorldResetManager._OnWorldResetEnd += this.OnWorldResetEnd;
		UnityEngine.Debug.Log(DEBUG_LOG_PREFIX + "Start - " + base.name);
	}

	public override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
		CharacterBase characterBase = base.GetTargetCharacter();
		if (characterBase != null)
		{
			// Turns at most 360 degrees per second; at 0.02 s per frame that is 7.2 degrees.
			characterBase.transform.rotation = Quaternion.RotateTowards(characterBase.transform.rotation, this._targetRotation, deltaTime * 360f);
			// Uses Time.deltaTime, not the deltaTime argument.
			characterBase.transform.position += (this._destination - characterBase.transform.position).normalized * Time.deltaTime * this._moveSpeed;
			// Arrival means within 1 unit; the squared distance is compared against 1.
			if (this.HasReachedDestination())
			{
				this.SetDestination();
			}
			// A player in reach is bitten.
			CharacterBase player = GameManager._pPlayer;
			if (player != null && !player._pIsDead && (player._pPosition - characterBase._pPosition).sqrMagnitude <= ATTACK_RANGE * ATTACK_RANGE)
			{
				characterBase.SetEnemy(player);
				characterBase.FinishCurrentBehaviour();
			}
		}
	}

	public override void Abort()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Abort - " + base.name);
		if (this._worldResetCoroutine != null)
		{
			base.StopCoroutine(this._worldResetCoroutine);
		}
		WorldResetManager._OnWorldResetEnd -= this.OnWorldResetEnd;
		base.Abort();
	}

	public override void Finish()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Finish - " + base.name);
		if (this._worldResetCoroutine != null)
		{
			base.StopCoroutine(this._worldResetCoroutine);
		}
		WorldResetManager._OnWorldResetEnd -= this.OnWorldResetEnd;
		base.Finish();
	}

	private void SetDestination()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "SetDestination - " + base.name);
		Vector3 destination = this._destination;
		// The player on the same safe haven is chased. Otherwise points are drawn around the zombie
		// until one is at least 1 unit from the previous destination.
		CharacterBase player = GameManager._pPlayer;
		if (player != null && player._pSafeHaven != null && player._pSafeHaven == GameManager._pCurrentSafeHaven)
		{
			this._destination = player._pPosition;
		}
		else
		{
			while ((destination - this._destination).sqrMagnitude < 1.0)
			{
				this._destination = destination + new Vector3(UnityEngine.Random.Range(-ROAM_DISTANCE, ROAM_DISTANCE), 0f, UnityEngine.Random.Range(-ROAM_DISTANCE, ROAM_DISTANCE));
			}
		}
		Vector3 direction = this._destination - base.GetTargetCharacter()._pPosition;
		direction.y = 0f;
		if (direction.sqrMagnitude > 0.0001f)
		{
			this._targetRotation = Quaternion.LookRotation(direction);
		}
	}

	private bool HasReachedDestination()
	{
		return (this._destination - base.GetTargetCharacter().transform.position).sqrMagnitude <= 1.0;
	}

	private void OnWorldResetEnd()
	{
		// A zombie gone with its level stops listening.
		if (base.GetTargetCharacter() == null)
		{
			WorldResetManager._OnWorldResetEnd -= this.OnWorldResetEnd;
			return;
		}
		Zombie component = base.GetComponent<Zombie>();
		if (component != null)
		{
			component._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		}
		if (this._worldResetCoroutine != null)
		{
			base.StopCoroutine(this._worldResetCoroutine);
		}
		// Retargets a frame after the shift, once the world has settled.
		if (base.GetTargetCharacter() != null)
		{
			this._worldResetCoroutine = base.StartCoroutine(this.WaitForTileGeneration());
		}
	}

	public BehaviourZombieMoveOnGround()
	{
	}

	/// <summary>
	/// Waits one frame after a world reset, then picks a new destination around the zombie, as the
	/// old one lies where the world was.
	/// </summary>
	private IEnumerator WaitForTileGeneration()
	{
		yield return null;
		this._destination = base.GetTargetCharacter()._pPosition;
		this.SetDestination();
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieMoveOnGround] ";

	private const float ATTACK_RANGE = 1.5f;

	private const float ROAM_DISTANCE = 5f;

	private Vector3 _destination;

	private Quaternion _targetRotation;

	private float _moveSpeed;

	private Coroutine _worldResetCoroutine;
}
