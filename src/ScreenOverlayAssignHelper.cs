/*
 * Asks the player whether to assign a helper to a job and keeps the answer in a static decision
 * that other code reads through _pDecision. Showing the screen resets the decision to NONE, the
 * assign and close buttons set YES or NO before hiding, and SetIcon picks which job icon appears.
 */
using UnityEngine;
using RatKingAssets;

public class ScreenOverlayAssignHelper : ScreenBase<ScreenOverlayAssignHelper> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayAssignHelper] ";

  [SerializeField] private GameObject _netIcon;
  [SerializeField] private GameObject _wheelIcon;
  [SerializeField] private GameObject _armoryIcon;
  [SerializeField] private GameObject _ftueHand;
  /// <summary>
  /// Static, so the answer can be read without a reference to this screen; it stays NONE from each
  /// show until a button is pressed.
  /// </summary>
  private static EDecision _decision;
  public static EDecision _pDecision { get { return _decision; } }

  public enum EDecision {
    NONE,
    YES,
    NO
  }

  public void ToggleFtueHand(bool isActive) {
    _ftueHand.SetActive(isActive);
  }

  public void OnBtnClose() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    _decision = EDecision.NO;
    HideScreen();
  }

  public void OnBtnAssign() {
    AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
    _decision = EDecision.YES;

    HideScreen();
  }

  /// <summary>
  /// At most one icon shows, for the claw, wheel or armory job; any other behaviour hides all
  /// three.
  /// </summary>
  public void SetIcon(BehaviourBase.EBehaviour behaviour) {
    _netIcon.SetActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_CLAW);
    _wheelIcon.SetActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_WHEEL);
    _armoryIcon.SetActive(behaviour == BehaviourBase.EBehaviour.HELPER_WORK_ARMORY);
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();
    _decision = EDecision.NONE;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();

    // Runs on both the yes and the no path, so the hand is hidden either way; the helper assigner
    // reads the decision when it hears the screen exit.
    ToggleFtueHand(false);
  }
}
