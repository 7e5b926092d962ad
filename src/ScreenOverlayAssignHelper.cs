using UnityEngine;
using RatKingAssets.Sound;
using RatKingAssets.GSheet;
using RatKingAssets.SDK;
using RatKingAssets;

/// <summary>
/// Yes/no prompt for assigning a helper to the queued behaviour; the choice outlives the screen
/// through the static decision.
/// </summary>
public class ScreenOverlayAssignHelper : ScreenBase<ScreenOverlayAssignHelper> {
  private const string DEBUG_LOG_PREFIX = "[ScreenOverlayAssignHelper] ";

  [SerializeField] private GameObject _netIcon;
  [SerializeField] private GameObject _wheelIcon;
  [SerializeField] private GameObject _armoryIcon;
  [SerializeField] private GameObject _ftueHand;
  /// <summary>
  /// Static so callers can read the last answer after the screen closes; reset to NONE on every
  /// show.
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
    ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.UI_CLICK);
    // Closing without assigning counts as declining.
    _decision = EDecision.NO;
    HideScreen();
  }

  public void OnBtnAssign() {
    ResourceManager._pInstance.PlaySFX(SFXPlayer.ERATSFX.UI_CLICK);
    _decision = EDecision.YES;

    // analytics
    string task;
    // Only NET and WHEEL send a task event; ARMORY assigns without one.
    if (BehaviourManager._pInstance._pQueueAssignBehaviour == BehaviourBase.EBehaviour.NET) {
      task = FirebaseAnalyticsV2.KEY_TASK_FORK_NET_ASSIGNED_VALUE;
      FirebaseAnalyticsV2._pInstance.Task(task);
    } else if (BehaviourManager._pInstance._pQueueAssignBehaviour == BehaviourBase.EBehaviour.WHEEL) {
      task = FirebaseAnalyticsV2.KEY_TASK_LUNCH_NET_ASSIGNED_VALUE;
      FirebaseAnalyticsV2._pInstance.Task(task);
    }

    HideScreen();
  }

  public void SetIcon(BehaviourBase.EBehaviour behaviour) {
    _netIcon.SetActive(behaviour == BehaviourBase.EBehaviour.NET);
    _wheelIcon.SetActive(behaviour == BehaviourBase.EBehaviour.WHEEL);
    _armoryIcon.SetActive(behaviour == BehaviourBase.EBehaviour.ARMORY);
  }

  protected override void OnShowScreen() {
    base.OnShowScreen();
    _decision = EDecision.NONE;
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();

    // Runs on both the yes and the no path, so the hand, tab and objective refresh happen either
    // way.
    FtueCanvas._pInstance.ToggleHand(false);
    FtueCanvas._pInstance.ToggleTab(false);

    // update behaviour
    BehaviourManager._pInstance.AssignBehaviour(null);

    // update objective UI
    UIObjective._pInstance.Refresh();

    // refresh behaviour display
    if (BehaviourManager._pInstance._pQueueAssignBehaviour == BehaviourBase.EBehaviour.NET) {
      // Only the queued behaviour's map display is refreshed; ARMORY has none here.
      NetController._pInstance.RefreshMapNetDisplay();

    } else if (BehaviourManager._pInstance._pQueueAssignBehaviour == BehaviourBase.EBehaviour.WHEEL) {
      WheelController._pInstance.RefreshMapNetDisplay();
    }
  }
}
