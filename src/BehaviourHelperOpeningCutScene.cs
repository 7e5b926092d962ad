/*
 * Freezes a helper for the opening cut scene by turning off its nav agent and setting the crying
 * animation; nothing here moves or ends it.
 */
using UnityEngine;

public class BehaviourHelperOpeningCutScene : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperOpeningCutScene] ";

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_OPENING_CUT_SCENE;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        _character.ToggleNavAgent(false);
        _character._pAnimator.SetBool(GlobalDefines.ANIM_IS_CRYING, true);
    }

    public BehaviourHelperOpeningCutScene()
    {
    }
}
