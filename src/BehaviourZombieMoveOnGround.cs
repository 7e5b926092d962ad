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
		get { return default; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		Zombie component = base.GetComponent<Zombie>();
		if (component != null)
		{
			component.animator.SetTrigger("d_loop");
		}
		OnlineMapsWorldMgr instance = OnlineMapsWorldMgr._instance;
		// Abort and Finish remove a new delegate for the same method, which Delegate.Remove
		// matches by target and method.
		instance.onWorldResetEnd = (Action)Delegate.Combine(instance.onWorldResetEnd, new Action(this.OnWorldResetEnd));
		UnityEngine.Debug.Log(DEBUG_LOG_PREFIX + "Start - " + base.name);
	}

	public override void OnUpdate(float deltaTime)
	{
		base.OnUpdate(deltaTime);
		CharacterBase characterBase = CharacterMgr._instance.FindCharacterByID(this._TargetCharacterID);
		if (characterBase != null)
		{
			// Turns at most 360 degrees per second; at 0.02 s per frame that is 7.2 degrees.
			characterBase.transform.rotation = Quaternion.RotateTowards(characterBase.transform.rotation, this._targetRotation, deltaTime * 360f);
			Vector3 vector = this._destination - characterBase.transform.position;
			Vector3 normalized = vector.normalized;
			// Uses Time.deltaTime, not the deltaTime argument.
			characterBase.transform.position += normalized * Time.deltaTime * this._moveSpeed;
			// Arrival means within 1 unit; the squared distance is compared against 1.
			if (this.HasReachedDestination())
			{
				this.SetDestination();
			}
		}
	}

	public override void Abort()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Abort - " + base.name);
		if (this._worldresetCorountine != null)
		{
			base.StopCoroutine(this._worldresetCorountine);
		}
		OnlineMapsWorldMgr instance = OnlineMapsWorldMgr._instance;
		instance.onWorldResetEnd = (Action)Delegate.Remove(instance.onWorldResetEnd, new Action(this.OnWorldResetEnd));
		base.Abort();
	}

	public override void Finish()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Finish - " + base.name);
		if (this._worldresetCorountine != null)
		{
			base.StopCoroutine(this._worldresetCorountine);
		}
		OnlineMapsWorldMgr instance = OnlineMapsWorldMgr._instance;
		instance.onWorldResetEnd = (Action)Delegate.Remove(instance.onWorldResetEnd, new Action(this.OnWorldResetEnd));
		base.Finish();
	}

	private void SetDestination()
	{
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "SetDestination - " + base.name);
		Vector3 destination = this._destination;
		// On ground or paper, one new tile is taken. Otherwise tiles are drawn until one is at
		// least 1 unit from the previous destination.
		if (CharacterBase.GetTileType(ECharacterTileType.GROUND, this._destination) || CharacterBase.GetTileType(ECharacterTileType.PAPER, this._destination))
		{
			this._destination = OnlineMapsWorldMgr._instance.FindRandomWalkableTile(this._destination).position;
		}
		else
		{
			while ((destination - this._destination).sqrMagnitude < 1.0)
			{
				this._destination = OnlineMapsWorldMgr._instance.FindRandomWalkableTile(this._destination).position;
			}
		}
		if (this._worldresetCorountine != null)
		{
			base.StopCoroutine(this._worldresetCorountine);
		}
		// Any earlier wait is stopped first, so only one tile-generation wait runs at a time.
		this._worldresetCorountine = base.StartCoroutine(this.WaitForTileGeneration());
	}

	private bool HasReachedDestination()
	{
		return (this._destination - CharacterMgr._instance.FindCharacterByID(this._TargetCharacterID).transform.position).sqrMagnitude <= 1.0;
	}

	private void OnWorldResetEnd()
	{
		Zombie component = base.GetComponent<Zombie>();
		if (component != null)
		{
			component.animator.SetTrigger("d_loop");
		}
		if (this._worldresetCorountine != null)
		{
			base.StopCoroutine(this._worldresetCorountine);
		}
		// Retargets only while the manager exists and still knows the character.
		if (CharacterMgr._instance != null && CharacterMgr._instance.FindCharacterByID(this._TargetCharacterID) != null)
		{
			this.SetDestination();
		}
	}

	public BehaviourZombieMoveOnGround()
	{
	}

	/// <summary>
	/// When tile generation completes, this stops listening for world resets and picks a new
	/// destination. That pick starts this wait again.
	/// </summary>
	private IEnumerator WaitForTileGeneration()
	{
		yield return new WaitUntil(new Func<bool>(OnlineMapsWorldMgr._instance.IsTileGenerationComplete));
		OnlineMapsWorldMgr instance = OnlineMapsWorldMgr._instance;
		instance.onWorldResetEnd = (Action)Delegate.Remove(instance.onWorldResetEnd, new Action(this.OnWorldResetEnd));
		this.SetDestination();
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieMoveOnGround] ";

	private Vector3 _destination;

	private Quaternion _targetRotation;

	private float _moveSpeed;

	private Coroutine _worldresetCorountine;
}
