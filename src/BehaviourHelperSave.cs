/*
 * Rescues a helper: it stops calling for help, cheers, is registered with the game manager, then
 * jumps onto the raft. The behaviour finishes itself when the jump tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class BehaviourHelperSave : BehaviourBase
{
    private const string DEBUG_LOG_PREFIX = "[BehaviourHelperSave] ";

    private const float JUMP_TIME = 0.8f;

    public override EBehaviour _pBehaviour => EBehaviour.HELPER_SAVE;

    public override void Start(params object[] parameters)
    {
        base.Start(parameters);
        Helper helper = (Helper)_character;
        helper.ToggleHelpActive(false);
        AudioHelper.PlaySfxAtPosition(GlobalDefines.AUDIO_SFX_HELPER_EXCITED, helper._pPosition);
        helper._pAnimator.SetBool(GlobalDefines.ANIM_IS_WAVING_ARM, false);
        helper._pAnimator.SetTrigger(GlobalDefines.ANIM_CHEER_ONE_HAND);
        GameManager.OnSaveHelper(helper);
        GameManager.AddHelper(helper);
        // The saved helper jumps across onto the raft.
        Tile tile = GameManager.GetRandomUnlockedTile(true, true);
        // The nav agent is off so it cannot fight the tween, and parenting to the raft makes the
        // helper follow the raft's transform afterwards.
        helper.ToggleNavAgent(false);
        if (GameManager._pRaft != null)
            helper._pTransform.SetParent(GameManager._pRaft.transform);
        // The tween takes 0.8 s. With no free tile, it targets the current position, so the helper
        // stays put, yet FinishSelf still runs.
        helper._pTransform.DOMove(tile != null ? tile.transform.position : helper._pPosition, JUMP_TIME).OnComplete(FinishSelf);
    }

    public BehaviourHelperSave()
    {
    }
}
