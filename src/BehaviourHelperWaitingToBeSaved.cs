/*
 * Has a stranded helper wave and call for help with its nav agent off. Each frame it checks
 * whether the player is close enough; if so, it hands over to the save behaviour.
 */
using UnityEngine;

public class BehaviourHelperWaitingToBeSaved : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperWaitingToBeSaved] ";

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_WAITING_TO_BE_SAVED;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        Helper helper = (Helper)_character;
        helper.ToggleNavAgent(false);
        helper.ToggleHelpActive(true);
        helper._pAnimator.SetBool(GlobalDefines.ANIM_IS_WAVING_ARM, true);
        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_HELPER_SAVE_ME, helper._pPosition);
    }

    /// <summary>
    /// The player reaching the helper saves it.
    /// </summary>
    public override void OnUpdate(float deltaTime)
    {
        CharacterBase player = GameManager._pPlayer;
        // Distances are compared squared: with SAVE_DISTANCE 2, the player must be within 4
        // squared units, e.g. 1.5 units away gives 2.25 and triggers the save.
        if (player == null || (player._pPosition - _character._pPosition).sqrMagnitude > SAVE_DISTANCE * SAVE_DISTANCE)
            return;

        // The current behaviour is aborted before the save starts, so this one is not left running
        // alongside it.
        _character.AbortCurrentBehaviour();
        _character.TryStartBehaviour(EBehaviour.HELPER_SAVE);
    }

    private const float SAVE_DISTANCE = 2f;

    public BehaviourHelperWaitingToBeSaved()
    {
    }
}
