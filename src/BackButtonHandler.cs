/*
 * Turns an Escape key press into a static event that listeners receive with a ref flag, unless
 * blocking is active. Blocking goes through the latest instance, which records each request with
 * its source and caches the combined state.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    public delegate void DOnDeviceBackButtonPressed(ref bool isHandled);

    private const string LOG_TAG = "[BackButtonHandler] ";
    private BooleanStateRequests _backButtonDisableRequests;
    private bool _isBackButtonDisabled;

    private static BackButtonHandler _pInstance { get; set; }

    public static event DOnDeviceBackButtonPressed _pOnDeviceBackButtonPressed;

    private void Awake()
    {
        // Each new instance replaces the previous static reference.
        _pInstance = this;
        _backButtonDisableRequests = new BooleanStateRequests();
    }

    private void OnDestroy()
    {
        // Clears the static reference only if this is still the registered instance.
        if (_pInstance == this)
        {
            _pInstance = null;
        }
    }

    /// <summary>
    /// The device back button reaches the engine as the Escape key.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleDeviceBackButton();
        }
    }

    public static void BlockBackButton(bool wantBlocked, object source)
    {
        // With no live instance, the request is dropped, not stored.
        if (_pInstance != null)
        {
            _pInstance.BlockBackButtonInternal(wantBlocked, source);
        }
    }

    private void HandleDeviceBackButton()
    {
        if (_isBackButtonDisabled == false)
        {
            OnDeviceBackButtonPressed();
        }
    }

    private void OnDeviceBackButtonPressed()
    {
        bool isHandled = false;
        // isHandled is shared by ref across subscribers, but its final value is not read here.
        _pOnDeviceBackButtonPressed?.Invoke(ref isHandled);
    }

    private void BlockBackButtonInternal(bool wantBlocked, object source)
    {
        _backButtonDisableRequests.RequestBooleanState(source, wantBlocked);
        _isBackButtonDisabled = _backButtonDisableRequests._pCurrentState;
    }
}
