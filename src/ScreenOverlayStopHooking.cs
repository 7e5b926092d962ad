/*
 * Overlay shown during the player's hook action: its stop button ends the player's current
 * behaviour, and separate public calls show or hide a movement panel and toggle two tutorial
 * hands. Panels are shown and hidden through their canvas groups' alpha and interactable flags,
 * not by deactivating objects.
 */
using UnityEngine;

public class ScreenOverlayStopHooking : ScreenBase<ScreenOverlayStopHooking> {
    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// Ends the player's hook action, which hides this screen.
    /// </summary>
    public void OnBtnStopHook() {
        AudioHelper.PlaySfx(GlobalDefines.AUDIO_SFX_BUTTON_CLICK);
        GameManager._pPlayer.FinishCurrentBehaviour();
    }

    public void ToggleFtueHand(bool isActive) {
        _ftueHand.SetActive(isActive);
    }

    public void ShowMovementPanel() {
        _movementCanvas.alpha = 1f;
        _movementCanvas.interactable = true;
        _movementftueHand.SetActive(true);
    }

    public void HideMovementPanel() {
        _movementCanvas.alpha = 0f;
        _movementCanvas.interactable = false;
        _movementftueHand.SetActive(false);
    }

    protected override void OnShowScreen() {
        base.OnShowScreen();
        _stopBtnCanvas.alpha = 1f;
        _stopBtnCanvas.interactable = true;
    }

    protected override void OnExitScreen() {
        base.OnExitScreen();
        // Only interactability is dropped on exit; the stop button's alpha is left as it is and
        // set back to 1 on the next show.
        _stopBtnCanvas.interactable = false;
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayStopHooking] ";
    [SerializeField]
    private CanvasGroup _stopBtnCanvas;
    [SerializeField]
    private CanvasGroup _movementCanvas;
    [SerializeField]
    private GameObject _ftueHand;
    [SerializeField]
    private GameObject _movementftueHand;
}
