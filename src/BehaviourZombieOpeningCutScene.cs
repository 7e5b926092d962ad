using System.Collections;
using UnityEngine;

public class BehaviourZombieOpeningCutScene : BehaviourBase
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
		// The lookup is logged by name, so the finger part must exist when this behaviour starts.
		var zombieFinger = CutSceneManager._instance.FindCharacterPart(ECutSceneCharacterPart.ZOMBIE_FINGER, false);
		MonoBehaviour.print(zombieFinger._Name);
		Zombie component = targetCharacter.GetComponent<Zombie>();
		if (component != null)
		{
			component.animator.SetTrigger("e_loop");
		}
		// The coroutine runs on this behaviour and stops if its object is disabled or destroyed.
		base.StartCoroutine(this.PushFingerWhenCaseEnds());
	}

	public BehaviourZombieOpeningCutScene()
	{
	}

	/// <summary>
	/// Waits until the cut-scene leaves CASE_2_1, then looks the finger up again and applies a
	/// fixed force.
	/// </summary>
	private IEnumerator PushFingerWhenCaseEnds()
	{
		yield return new WaitUntil(() => CutSceneManager._instance.GetCurrentCaseType() != ECaseType.CASE_2_1);
		var zombieFinger = CutSceneManager._instance.FindCharacterPart(ECutSceneCharacterPart.ZOMBIE_FINGER, false);
		zombieFinger.ApplyForce(new Vector2(400f, 500f));
		yield break;
	}

	private const string DEBUG_LOG_PREFIX = "[BehaviourZombieOpeningCutScene] ";
}
