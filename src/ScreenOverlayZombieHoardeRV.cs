using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOverlayZombieHoardeRV : ScreenBase<ScreenOverlayZombieHoardeRV> {
    /// <summary>
    /// Both this and _pBypassCountdown are get-only, so outside code cannot set them.
    /// </summary>
    public string _pAdPlacementID {
        get {
            return null;
        }
    }

    public bool _pBypassCountdown {
        get {
            return default(bool);
        }
    }

    /// <summary>
    /// Unity calls Awake once when the object loads, before its first Update.
    /// </summary>
    private void Awake() {
    }

    protected override void Update() {
    }

    public void OnBtnClose() {
    }

    public void OnBtnShowPopup() {
    }

    public void OnBtnWatchAd() {
    }

    protected override void OnShowScreen() {
    }

    protected override void OnExitScreen() {
    }

    private void GiveReward() {
    }

    private void HideCenterPopup() {
    }

    private void Pulse() {
    }

    /// <summary>
    /// Returns IEnumerator so it can be passed to StartCoroutine.
    /// </summary>
    public IEnumerator HideSidePopup() {
        return null;
    }

    /// <summary>
    /// With no argument, visible defaults to true.
    /// </summary>
    public void SetSidePopupVisible(bool visible = true) {
    }

    private const string DEBUG_LOG_PREFIX = "[ScreenOverlayZombieHoardeRV] ";

    [SerializeField]
    private TMP_Text _resourceAmountText;

    [SerializeField]
    private Image _countdownBarImg;

    [SerializeField]
    private Image _iconImg;

    [SerializeField]
    private CanvasGroup _sideCanvas;

    [SerializeField]
    private CanvasGroup _centerCanvas;

    [SerializeField]
    private GameObject _bar;

    [SerializeField]
    private ReactBounce _sidePanelReact;

    [SerializeField]
    private ReactBounce _centerPanelReact;

    [SerializeField]
    private float _showAdPopupTime;

    [SerializeField]
    private Color _pulseTint;

    [SerializeField]
    private string _adPlacementID;

    [SerializeField]
    private bool _bypassCountdown;

    /// <summary>
    /// The runtime flags and timers below are not serialized and start false or zero.
    /// </summary>
    private bool _isWatchingAd;

    private bool _showCenterPopup;

    private bool _showSidePopup;

    private float _hideSidePopupCountdown;

    private float _prevFracCountdown;

    private bool _skipUpdate;
}
