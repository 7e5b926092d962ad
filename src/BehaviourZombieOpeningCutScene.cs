using System.Collections;
using UnityEngine;

public class BehaviourZombieOpeningCutScene : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_OPENING_CUTSCENE; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		Zombie component = targetCharacter.GetComponent<Zombie>();
		if (component != null)
		{
			component._pAnimator.SetFloat(GlobalDefines.ANIM_MOVE_SPEED, 1f);
		}
		// The coroutine runs on the zombie and stops if its object is disabled or destroyed.
		base.StartCoroutine(this.ReturnToPoolWhenCutSceneEnds());
	}

	public BehaviourZombieOpeningCutScene()
	{
	}

	/// <summary>
	/// The zombie chases the player, a little behind and at the player's speed, so it never
	/// catches them.
	/// </summary>
	public override void OnUpdate(float deltaTime)
	{
		CharacterBase player = GameManager._pPlayer;
		if (player == null)
			return;

		Vector3 behind = player._pPosition - player._pTransform.forward * CHASE_DISTANCE;
		_character.UpdatePath(behind, player._pMoveSpeed);
	}

	/// <summary>
	/// Waits until the opening cut scene ends, then goes back to the pool.
	/// </summary>
	private IEnumerator ReturnToPoolWhenCutSceneEnds()
	{
		yield return new WaitUntil(() => GameManager._pGameState != GameManager.EGameState.OPENING_CUTSCENE);
		_character.AbortCurrentBehaviour();
		ObjectPool.ReturnZombieToPool(_character.gameObject);
		yield break;
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieOpeningCutScene] ";

	private const float CHASE_DISTANCE = 3f;
}
