using UnityEngine;
using UnityEngine.EventSystems;
using RatKingAssets.MobileInputManager;
using RatKingAssets;

public class ScreenLayerPlayerControl : ScreenBase<ScreenLayerPlayerControl> {
  private const string DEBUG_LOG_PREFIX = "[ScreenLayerPlayerControl] ";

  private Vector2 _pointerStart;
  private Vector2 _pointerVector;

  protected override void Update() {
    base.Update();

    #if UNITY_EDITOR
    MobileInputManager.DebugUpdate();
    #endif
  }

  public void OnPointerDown(BaseEventData eventData) {
    PointerEventData data = (PointerEventData)eventData;
    _pointerStart = data.pressPosition;
    _pointerVector = Vector2.zero;

    MobileInputManager.HandleJoystickStart(data.position);
  }

  public void OnPointerUp(BaseEventData eventData) {
    PointerEventData data = (PointerEventData)eventData;
    _pointerStart = Vector2.zero;
    _pointerVector = Vector2.zero;

    MobileInputManager.HandleJoystickEnd();
  }

  public void OnPointerDrag(BaseEventData eventData) {
    PointerEventData pointerData = (PointerEventData)eventData;
    _pointerVector = pointerData.position - _pointerStart;
    _pointerVector = new Vector2(_pointerVector.x, _pointerVector.y);
  }

  protected override void OnRegisterScreen() {
    ScreenGame.Instance.RegisterScreen(this);
  }

  protected override void OnExitScreen() {
    base.OnExitScreen();
    MobileInputManager.DisableInputManager();
  }
}
