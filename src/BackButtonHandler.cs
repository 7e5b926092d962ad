using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Passed by ref, so all subscribers share one isHandled flag and can mark the press handled.
    /// </summary>
    public delegate void DOnDeviceBackButtonPressed(ref bool isHandled);

    private const string LOG_TAG = "[BackButtonHandler] ";
    private BooleanStateRequests _backButtonDisableRequests;
    private bool _isBackButtonDisabled;

    private static BackButtonHandler _pInstance { get; set; }

    /// <summary>
    /// Static: subscribers stay referenced until they unsubscribe.
    /// </summary>
    public static event DOnDeviceBackButtonPressed _pOnDeviceBackButtonPressed;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
    }

    public static void BlockBackButton(bool wantBlocked, object source)
    {
    }

    private void HandleDeviceBackButton()
    {
    }

    private void OnDeviceBackButtonPressed()
    {
    }

    private void BlockBackButtonInternal(bool wantBlocked, object source)
    {
    }
}
