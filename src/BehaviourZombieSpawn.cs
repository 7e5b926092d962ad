using UnityEngine;

public class BehaviourZombieSpawn : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return EBehaviour.ZOMBIE_SPAWN; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		// Direct cast, so a non-Zombie target throws InvalidCastException.
		Zombie zombie = (Zombie)targetCharacter;
		// Only land spawns rise from the ground, standing still until they are up.
		if (!zombie._pIsInWater)
		{
			Zombie component = targetCharacter.GetComponent<Zombie>();
			component.ToggleNavAgent(false);
			component.ResetAnimatorParams();
		}
		// Zombies in water use the water spawn. The method is invoked on the zombie after
		// SPAWN_TIME seconds.
		string methodName = (zombie._pIsInWater) ? "SpawnZombieInWater" : "SpawnZombieOnGround";
		zombie.Invoke(methodName, SPAWN_TIME);
	}

	public BehaviourZombieSpawn()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieSpawn] ";

	private const float SPAWN_TIME = 1f;
}
