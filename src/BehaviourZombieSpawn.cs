using UnityEngine;

public class BehaviourZombieSpawn : BehaviourBase
{
	public override EBehaviour _pBehaviour
	{
		get { return default; }
	}

	public override void Start(params object[] parameters)
	{
		base.Start(parameters);
		MonoBehaviour.print(DEBUG_LOG_PREFIX + "Start - " + base.name);
		CharacterBase targetCharacter = base.GetTargetCharacter();
		// Direct cast, so a non-Zombie target throws InvalidCastException.
		Zombie zombie = (Zombie)targetCharacter;
		// Only land spawns play an animation, named by the per-type entry. No entry means no
		// trigger.
		if (!zombie._IsInWater)
		{
			Zombie component = targetCharacter.GetComponent<Zombie>();
			var obj = ACData._instance;
			CharacterBase targetCharacter2 = base.GetTargetCharacter();
			ACData._200B candidate = obj.Method200B((targetCharacter2 != null) ? ((Zombie)targetCharacter2).zombieType : ZombieType.GRUNT);
			if (candidate != null)
			{
				component.animator.SetTrigger(candidate.animation);
			}
		}
		MonoBehaviour component2 = NarrativeManager._instance.GetComponent<MonoBehaviour>();
		// Zombies in or under water use the water spawn. The method name must exist on the first
		// MonoBehaviour of the NarrativeManager object and is invoked after _param01 seconds.
		string methodName = (zombie._IsInWater || zombie._IsUnderWater) ? "SpawnZombieInWater" : "SpawnZombieOnGround";
		component2.Invoke(methodName, DataManager._instance.GetCurrentNarrativeData(false)._param01);
	}

	public BehaviourZombieSpawn()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieSpawn] ";
}
