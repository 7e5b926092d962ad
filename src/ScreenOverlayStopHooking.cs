using UnityEngine;

public class ScreenOverlayStopHooking : ScreenBase<ScreenOverlayStopHooking> {
    /// <summary>
    /// Replaces the base Update; the base logic runs only through base.Update().
    /// </summary>
    protected override void Update() {
    }

    public void OnBtnStopHook() {
    }

    public void ToggleFtueHand(bool isActive) {
    }

    public void ShowMovementPanel() {
    }

    public void HideMovementPanel() {
    }

    protected override void OnShowScreen() {
    }

    protected override void OnExitScreen() {
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayStopHooking] ";
    /// <summary>
    /// Set in the Inspector. A CanvasGroup sets alpha and input for the whole subtree at once.
    /// </summary>
    [SerializeField]
    private CanvasGroup _stopBtnCanvas;
    [SerializeField]
    private CanvasGroup _movementCanvas;
    [SerializeField]
    private GameObject _ftueHand;
    [SerializeField]
    private GameObject _movementftueHand;
}
