/*
 * Base for character behaviours, which are plain objects driven by a CharacterBase. The character
 * calls Initialise once, then Start with optional parameters, OnUpdate while the behaviour runs,
 * and Finish or Abort at the end. The protected helpers forward name, transform, GetComponent and
 * coroutine calls to the owning character. _pBehaviour identifies the subclass, and FinishSelf
 * compares it with the character's current behaviour.
 */
using System.Collections;
using UnityEngine;

public abstract class BehaviourBase
{
	/// <summary>
	/// Each subclass returns one of these from _pBehaviour; NONE is 0, the enum's default value.
	/// </summary>
	public enum EBehaviour
	{
		NONE = 0,
		PLAYER_OPENING_CUT_SCENE = 1,
		PLAYER_MOVE_ON_RAFT = 2,
		PLAYER_ENTER_WHEEL = 3,
		POWERING_WHEEL = 4,
		PLAYER_EXIT_WHEEL = 5,
		JUMP_TO_SAFE_HAVEN = 6,
		JUMP_TO_RAFT = 7,
		MOVE_ON_SAFE_HAVEN = 8,
		ATTACK = 9,
		ZOMBIE_MOVE_ON_RAFT = 10,
		PLAYER_RESCUE = 11,
		REPAIR_SOS_BEACON = 12,
		EJECT_FROM_WHEEL = 13,
		HELPER_WAITING_TO_BE_SAVED = 14,
		HELPER_SAVE = 15,
		HELPER_MOVE_ON_RAFT = 16,
		HELPER_WORK_CLAW = 17,
		HELPER_WORK_WHEEL = 18,
		HELPER_LEFT_FOR_DEAD = 19,
		RESCUED = 20,
		ZOMBIE_ATTACK = 21,
		ZOMBIE_BOARD_RAFT = 22,
		ZOMBIE_MOVE_ON_GROUND = 23,
		ZOMBIE_SPAWN = 24,
		TAKE_DAMAGE = 25,
		ZOMBIE_OPENING_CUTSCENE = 26,
		HELPER_WORK_ARMORY = 27,
		HELPER_OPENING_CUT_SCENE = 28,
		CHARACTER_LEAVE_SAFE_AREA_CUT_SCENE = 29,
		BOARD_HELICOPTER = 30,
		USE_HOOK = 31,
		ZOMBIE_CHASE_HELPER = 32,
		ZOMBIE_RUSH_HAVEN = 33,
		HELPER_LEFT_FOR_DEAD_ON_SAFE_HAVEN = 34,
		HELPER_RESET_LEAF_PILE = 35,
		HELPER_WORK_WOOD_FARM = 36,
		HELPER_WORK_ROPE_FARM = 37,
		HELPER_WORK_METAL_FARM = 38,
		HELPER_RESET_HBD_TRAP = 39,
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourBase] ";

	protected CharacterBase _character;

	protected bool _requiresUpdate;

	/// <summary>
	/// Holds the arguments of the latest Start call so subclasses can read them later; it is null
	/// before Start runs.
	/// </summary>
	protected object[] _parameters;

	/// <summary>
	/// Subclasses override only the getter to return a fixed value, so anything written through the
	/// setter is not seen through those overrides.
	/// </summary>
	public virtual EBehaviour _pBehaviour
	{
		get;
		protected set;
	}

	/// <summary>
	/// Reads through the virtual getter, so it returns the subclass's value.
	/// </summary>
	public EBehaviour _pBehaviourType
	{
		get { return _pBehaviour; }
	}

	public bool _pRequiresUpdate
	{
		get { return _requiresUpdate; }
		set { _requiresUpdate = value; }
	}

	/// <summary>
	/// The character this behaviour runs on, and its name and transform, for logs and movement.
	/// </summary>
	protected CharacterBase GetTargetCharacter()
	{
		return _character;
	}

	protected string name
	{
		get { return _character.name; }
	}

	protected Transform transform
	{
		get { return _character._pTransform; }
	}

	protected T GetComponent<T>()
	{
		return _character.GetComponent<T>();
	}

	/// <summary>
	/// Static, so it searches the whole scene rather than the owning character.
	/// </summary>
	protected static T FindObjectOfType<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Behaviours are plain classes, so their coroutines run on the character.
	/// </summary>
	protected Coroutine StartCoroutine(IEnumerator routine)
	{
		return _character.StartCoroutine(routine);
	}

	protected void StopCoroutine(Coroutine routine)
	{
		// Null checks let cleanup code pass a handle that was never started or has already been
		// cleared.
		if (routine != null && _character != null)
			_character.StopCoroutine(routine);
	}

	/// <summary>
	/// Ends this behaviour from a callback, unless another one has taken over since.
	/// </summary>
	protected void FinishSelf()
	{
		if (_character.GetBehaviour() == _pBehaviour)
			_character.FinishCurrentBehaviour();
	}

	/// <summary>
	/// Must run before Start or any helper here, since they all dereference _character.
	/// </summary>
	public virtual void Initialise(CharacterBase character, bool requiresUpdate)
	{
		_character = character;
		_requiresUpdate = requiresUpdate;
	}

	public virtual void Start(params object[] parameters)
	{
		_parameters = parameters;
	}

	public virtual void OnUpdate(float deltaTime)
	{
	}

	public virtual void Finish()
	{
	}

	public virtual void Abort()
	{
	}
}
