/*
 * Base component for characters that holds the shared scene references (animator, nav agent,
 * visual, particles, progress dial) and health, and runs a list of behaviour objects, at most one
 * at a time. Subclasses register behaviours with InitialiseAndAddBehaviour and start one by type
 * with TryStartBehaviour. Update forwards the frame time only to a running behaviour that asks for
 * it. Finishing or aborting clears the current behaviour before its hooks run, so they can chain
 * the next one. Raft wheel entry turns the nav agent off, and exit turns it back on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CharacterBase : MonoBehaviour, IDamageable
{
	private const string DEBUG_LOG_PREFIX = "[CharacterBase] ";

	[SerializeField] protected float _moveSpeed;
	[SerializeField] protected Transform _visual;
	[SerializeField] protected ParticleSystem _feetDustPfx;
	[SerializeField] protected ParticleSystem _takeDamagePfx;
	[SerializeField] protected ParticleSystem _landingDustPfx;
	
	[SerializeField] protected GameObject _progressDial;
	[SerializeField] protected Image _progressDialFill;
	[SerializeField] protected int _maxHealth = 100;

    protected Animator _animator;
	protected SkinnedMeshRenderer _render;
	protected NavMeshAgent _navMeshAgent;
	/// <summary>
	/// Filled in registration order by InitialiseAndAddBehaviour; the order decides which entry
	/// TryStartBehaviour picks when two share a type.
	/// </summary>
	protected List<BehaviourBase> _behaviours;
	/// <summary>
	/// Null whenever nothing runs; only TryStartBehaviour sets it, and FinishCurrentBehaviour and
	/// AbortCurrentBehaviour clear it.
	/// </summary>
	protected BehaviourBase _currentBehaviour;
	protected Transform _transform;
	protected SafeHaven _safeHaven;
	protected CharacterBase _enemy;
	protected RaftWheel _raftWheel;
	protected Tile _workTile;
	protected Claw _claw;
	protected Tile _tileUnderFoot;

	protected int _currentHealth;

	private NavMeshPath _path;

	public SkinnedMeshRenderer _pRender
	{
		get { return _render; }
	}

	public NavMeshAgent _pNavMeshAgent
	{
		get { return _navMeshAgent; }
	}
	
	public Animator _pAnimator
	{
		get { return _animator; }
	}

	/// <summary> The same animator, by the shorter name the helpers' work behaviours use. </summary>
	public Animator _pAnim
	{
		get { return _animator; }
	}

	public Transform _pTransform
	{
		get { return _transform; }
	}

	public Transform _pVisualTransform
	{
		get { return _visual; }
	}

	public float _pMoveSpeed
	{
		get { return _moveSpeed; }
	}

	public Vector3 _pPosition
	{
		get { return _transform.position; }
	}

	public Vector3 _pLocalPosition
	{
		get { return _transform.localPosition; }
	}

	public SafeHaven _pSafeHaven
	{
		get { return _safeHaven; }
	}

	public CharacterBase _pEnemy
	{
		get { return _enemy; }
	}

	public Tile _pWorkTile
	{
		get { return _workTile; }
	}

	public RaftWheel _pRaftWheel
	{
		get { return _raftWheel; }
	}

	public Claw _pClaw
	{
		get { return _claw; }
	}

	public Tile _pTileUnderFoot
	{
		get { return _tileUnderFoot; }
	}
	
	public int _pHealth
	{
		get { return _currentHealth; }
	}
	
	/// <summary>
	/// Get-only and initialised to false, so in the base it stays false; a subclass must override
	/// it to report death.
	/// </summary>
	public virtual bool _pIsDead { get; } = false;

	/// <summary>
	/// A helper is free when it roams the raft with no work tile.
	/// </summary>
	public virtual bool _pIsFree
	{
		get { return _workTile == null && GetBehaviour() == BehaviourBase.EBehaviour.HELPER_MOVE_ON_RAFT; }
	}

	public bool _pIsWorking
	{
		get { return _workTile != null; }
	}

	/// <summary>
	/// A helper is being saved while it crosses from its haven to the raft.
	/// </summary>
	public bool _pIsSaving
	{
		get { return GetBehaviour() == BehaviourBase.EBehaviour.HELPER_SAVE; }
	}

	public GameObject _pHelpersBody
	{
		get { return _visual.gameObject; }
	}

	public event System.Action _OnTakeDamage;

	/// <summary>
	/// Caches the components the other methods use, so any method reading them must run after
	/// Awake.
	/// </summary>
	protected virtual void Awake()
	{
		_transform = transform;
		_animator = GetComponentInChildren<Animator>();
		_navMeshAgent = GetComponent<NavMeshAgent>();
		_render = GetComponentInChildren<SkinnedMeshRenderer>();
		_behaviours = new List<BehaviourBase>();
		// Health starts full, 100 unless the inspector sets another maximum.
		_currentHealth = _maxHealth;

		if (_progressDial != null)
			_progressDial.SetActive(false);
	}

	protected virtual void Update()
	{
		// Behaviours that do not require updates never get OnUpdate and must drive themselves.
		if (_currentBehaviour != null && _currentBehaviour._pRequiresUpdate)
			_currentBehaviour.OnUpdate(Time.deltaTime);
	}

	/// <summary>
	/// Starts the character's first behaviour; the base has none.
	/// </summary>
	public virtual void Initialise(object[] parameters)
	{
	}

	public virtual void InitialisePosition(Vector3 position, Transform parent = null, Transform raftTransform = null)
	{
		if (parent != null)
			_transform.SetParent(parent);

		// The agent is off while the transform is written directly, then enabled again at the new
		// spot.
		ToggleNavAgent(false);
		_transform.position = position;
		ToggleNavAgent(true);
	}

	/// <summary>
	/// Camera-relative XZ move vector from the joystick; only the player has one.
	/// </summary>
	public virtual Vector3 GetPlayerInputVector()
	{
		return Vector3.zero;
	}
	
	public virtual bool TryStartBehaviour(BehaviourBase.EBehaviour behaviour, object[] parameters = null)
	{
		// Refuses while a behaviour runs, so callers must finish or abort it first. It also
		// refuses when none are registered.
		if (_currentBehaviour != null || _behaviours.Count <= 0)
			return false;

		foreach (var behav in _behaviours)
		{
			if (behav._pBehaviourType != behaviour)
			{
				continue;
			}

			// Current before it starts, so a state change that its start sets off sees it running.
			_currentBehaviour = behav;
			// A null parameter list becomes an empty array, so Start never receives null.
			behav.Start(parameters ?? new object[0]);
			OnBehaviourStart(_currentBehaviour._pBehaviourType);
			return true;
		}

		return false;
	}

	/// <summary>
	/// With nothing running this returns without calling Finish or any hook.
	/// </summary>
	public virtual void FinishCurrentBehaviour()
	{
		// Cleared first, so the behaviour's Finish and the finish hook may start the next one.
		BehaviourBase behaviour = _currentBehaviour;
		_currentBehaviour = null;
		if (behaviour == null)
			return;

		behaviour.Finish();
		OnBehaviourFinish(behaviour._pBehaviourType);
	}

	/// <summary>
	/// Mirrors FinishCurrentBehaviour but calls Abort and OnAbortBehaviour; it is cleared first for
	/// the same reason.
	/// </summary>
	public virtual void AbortCurrentBehaviour()
	{
		BehaviourBase behaviour = _currentBehaviour;
		_currentBehaviour = null;
		if (behaviour == null)
			return;

		behaviour.Abort();
		OnAbortBehaviour(behaviour._pBehaviourType);
	}

	public virtual void OnBehaviourStart(BehaviourBase.EBehaviour behaviour)
	{
	}

	public virtual void OnBehaviourFinish(BehaviourBase.EBehaviour behaviour)
	{
	}
	
	public virtual void OnAbortBehaviour(BehaviourBase.EBehaviour behaviour)
	{
	}

	public BehaviourBase.EBehaviour GetBehaviour()
	{
		// No running behaviour is reported as NONE.
		return (_currentBehaviour == null) ? BehaviourBase.EBehaviour.NONE : _currentBehaviour._pBehaviourType;
	}

	public virtual void SetNavMeshAgentAreaMask(LayerMask mask)
	{
		_navMeshAgent.areaMask = mask;
	}
	
	public virtual void ResetAnimatorLocalTransform()
	{
		// Same pose that ResetAnimatorLocalTransformOverTime tweens towards.
		_visual.transform.localPosition = new Vector3(0f, -0.65f, 0f);
		_visual.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		_visual.transform.localScale = Vector3.one;
	}
	
	public virtual void ResetAnimatorLocalTransformOverTime()
	{
		// The three tweens run side by side over 0.5 seconds; OutBack makes the scale overshoot
		// slightly before settling.
		_visual.transform.DOLocalMove(new Vector3(0f, -0.65f, 0f), 0.5f);
		_visual.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f);
		_visual.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
	}

	public virtual void ToggleNavAgent(bool isEnabled)
	{
		// Does nothing when there is no agent or it is already in the requested state.
		if (_pNavMeshAgent == null || _pNavMeshAgent.isActiveAndEnabled == isEnabled)
			return;

		_pNavMeshAgent.enabled = isEnabled;
	}

	public virtual void ToggleNavAgentUpdateRotation(bool isEnabled)
	{
		if (_pNavMeshAgent == null || _pNavMeshAgent.updateRotation == isEnabled)
			return;

		_pNavMeshAgent.updateRotation = isEnabled;
	}

	public virtual void SetNavAgentDestination(Vector3 destination)
	{
		// The off-then-on cycle resets the agent, and also switches on one that was off.
		// SetDestination then needs an agent, which the toggles do not check for.
		ToggleNavAgent(false);
		ToggleNavAgent(true);
		
		_pNavMeshAgent.SetDestination(destination);
	}

	public virtual void OnEnterRaftWheel(RaftWheel wheel)
	{
		// Registers with the wheel and stops nav steering while the character is on it. A rest
		// area is made only if a claw is set.
		_raftWheel = wheel;
		_raftWheel._AddPlayer();
		ToggleNavAgent(false);
		ToggleFeetDust(true);

		if (_claw == null)
			return;
		
		_claw.MakeRestArea();
	}

	public virtual void OnExitRaftWheel()
	{
		// Safe to call when not on a wheel. The agent is re-enabled and the dust stopped
		// regardless.
		if (_raftWheel != null)
			_raftWheel._RemovePlayer();
		_raftWheel = null;
		ToggleNavAgent(true);
		ToggleFeetDust(false);
		
		if (_claw == null)
			return;
		
		_claw.DestroyRestArea();
	}

	/// <summary>
	/// Same assignment as SetNavMeshAgentAreaMask, but not virtual, so subclass overrides of that
	/// method do not apply here.
	/// </summary>
	public void SetNavAgentAreaMask(LayerMask layerMask)
	{
		_pNavMeshAgent.areaMask = layerMask;
	}
	
	public void SetNavAgentSpeed(float speed)
	{
		_pNavMeshAgent.speed = speed;
	}

	/// <summary>
	/// Walks the agent to the destination at the given speed; a new destination restarts the path.
	/// </summary>
	public void UpdatePath(Vector3 destination, float speed)
	{
		SetNavAgentSpeed(speed);
		// Speed is always applied, but the path is only redone for a new destination or a disabled
		// agent. Calling this every frame with the same target keeps the current path. Unity's
		// Vector3 == compares approximately.
		if (_pNavMeshAgent.isActiveAndEnabled && _pNavMeshAgent.destination == destination)
			return;

		SetNavAgentDestination(destination);
	}

	/// <summary>
	/// Turns on the spot towards the position, at speed turns of 90 degrees per second.
	/// </summary>
	public void FaceTowards(Vector3 position, float speed)
	{
		Vector3 direction = position - _transform.position;
		direction.y = 0f;
		// Skips targets straight above or below, or at the character's own spot, where the
		// flattened direction is near zero and LookRotation has nothing to face.
		if (direction.sqrMagnitude < 0.0001f)
			return;

		// At speed 2 and 60 frames per second, the turn is 2 × 90 / 60 = 3 degrees per frame.
		_transform.rotation = Quaternion.RotateTowards(_transform.rotation, Quaternion.LookRotation(direction), speed * 90f * Time.deltaTime);
	}

	public virtual bool IsInWheel()
	{
		return _raftWheel != null;
	}

	public virtual void ToggleFeetDust(bool isActive)
	{
		if (_feetDustPfx == null)
			return;

		if (isActive)
			_feetDustPfx.Play();
		else
			_feetDustPfx.Stop();
	}

	/// <summary>
	/// A null tile ends the work. _pIsWorking then reads false, and _pIsFree turns true once
	/// HELPER_MOVE_ON_RAFT runs.
	/// </summary>
	public virtual void OnAssignedWorkTile(Tile tile)
	{
		_workTile = tile;
	}

	public virtual void ToggleProgressDial(bool isActive)
	{
		if (_progressDial != null)
			_progressDial.SetActive(isActive);
	}

	/// <summary>
	/// The amount goes straight into the Image fill, which spans 0 to 1. The dial and its fill are
	/// both optional.
	/// </summary>
	public virtual void UpdateProgressDial(float amount)
	{
		if (_progressDialFill != null)
			_progressDialFill.fillAmount = amount;
	}

	public void SetSafeHaven(SafeHaven safeHaven)
	{
		_safeHaven = safeHaven;
	}

	public void SetEnemy(CharacterBase enemy)
	{
		_enemy = enemy;
	}

	public virtual void Kill()
	{
	}
	
	public virtual void ResetAnimatorParams()
	{
		// Zeroes the movement floats, clears the listed action flags and turns root motion off, so
		// the next behaviour starts from a neutral animator.
		if (_animator == null)
			return;

		_animator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 0f);
		_animator.SetFloat(GlobalDefines.ANIM_INPUT_MAGNITUDE, 0f);
		_animator.SetBool(GlobalDefines.ANIM_IS_ATTACKING, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_ATTACKING_WITH_BAT_MOVE, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_IDLE_WITH_BAT, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_WORKING_NET, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_GATHERING_RESOURCES, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_HAMMERING_ANVIL, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_JUMPING, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_CRYING, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_WAVING_ARM, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_CHEERING, false);
		_animator.SetBool(GlobalDefines.ANIM_IS_EATING, false);
		_animator.applyRootMotion = false;
	}
	
	public void PlayTakeDamagePfx()
	{
		if (_takeDamagePfx == null)
			return;

		_takeDamagePfx.Play();
	}

	public void PlayLandingDustPfx()
	{
		if (_landingDustPfx == null)
			return;
		
		_landingDustPfx.Play();
	}

	/// <summary>
	/// These per-frame steps do nothing in the base, and UpdateCheckForSafeHaven reports false;
	/// subclasses supply the work.
	/// </summary>
	public virtual void UpdateLocomotion(float deltaTime)
	{
		
	}

	public virtual bool UpdateCheckForSafeHaven()
	{
		return false;
	}

	public virtual void UpdateCheckForRaft()
	{
	}

	public virtual void UpdateTileUnderFoot()
	{
	}

	public virtual void UpdateTilePurchasing()
	{
	}
	
	protected void InitialiseAndAddBehaviour<T>(bool requiresUpdate) where T : BehaviourBase, new()
	{
		T newObj = new T();
		newObj.Initialise(this, requiresUpdate);
		// True forces updates on whatever Initialise set, while false keeps Initialise's choice.
		// So a behaviour can still turn updates on itself.
		newObj._pRequiresUpdate = !requiresUpdate ? newObj._pRequiresUpdate : true;
		_behaviours.Add(newObj);
	}

	public virtual void TakeDamage(int damage, CharacterBase attacker) 
	{
		// Health falls by the damage, down to 0, then subscribers hear of the hit.
		_currentHealth = Mathf.Max(0, _currentHealth - damage);

		// Raised on every call, even when health was already 0. With 30 health and 50 damage,
		// health ends at 0. Negative damage adds health, and nothing here holds it to _maxHealth.
		if (_OnTakeDamage != null)
			_OnTakeDamage();
	}
}
