/*
 * Shows or hides a speech bubble through its CanvasGroup. All bubbles share static state: a global
 * hide switch, plus the bubble nearest the main camera and its distance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpeechBubble : MonoBehaviour
{

    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Image _srcImg;
    [SerializeField] private TMP_Text _srcText; // Text displayed in source bubble
    [SerializeField] private TMP_Text _destText; // Text displayed in destination bubble


    public enum DisplayStatus { Hidden, Showing };
    public DisplayStatus _displayStatus;

    /// <summary>
    /// Squared camera distance of the current closest bubble, shared by every instance.
    /// </summary>
    static float _closestBubbleDist;
    static SpeechBubble _closestBubble;
    static bool _hideAll;


    // Accessors
    public TMP_Text _pSourceText { get { return _srcText; } }
    public TMP_Text _pDestinationText { get { return _destText; } }

    private void Awake()
    {
        _srcText.color = new Color(0.2f, 0.2f, 0.2f);
        _destText.color = new Color(0.2f, 0.2f, 0.2f);
        // Starts hidden, so a bubble appears only after Show.
        Hide();
    }

    private void LateUpdate()
    {
        // Squared distance keeps the same ordering as plain distance without a square root.
        // Camera.main must exist.
        float distToCenter = (transform.position - Camera.main.transform.position).sqrMagnitude;

        if (_hideAll)
        {
            // While the switch is on, alpha and interaction are cleared every frame. A Show call
            // made meanwhile marks the bubble Showing, so the next LateUpdate hides it again.
            _canvasGroup.alpha = 0.0f;
            _canvasGroup.interactable = false;

            if (_displayStatus == DisplayStatus.Showing)
            {
                Debug.Log("Hiding " + name + " by _hideAll");
                Hide();
            }
        }
        else
        {
            // The closest bubble keeps its own distance up to date, so a nearer one, or any once
            // it is gone, takes its place.
            if (!_closestBubble || _closestBubble == this || distToCenter < _closestBubbleDist)
            {
                _closestBubbleDist = distToCenter;
                _closestBubble = this;
            }
        }
    }

    public void SetExchangeSourceSprite(Sprite exchange)
    {
        _srcImg.sprite = exchange;
    }

    public void Show()
    {
        _displayStatus = DisplayStatus.Showing;
        _canvasGroup.alpha = 1.0f;
        _canvasGroup.interactable = true;
    }

    public void Hide()
    {
        _displayStatus = DisplayStatus.Hidden;
        _canvasGroup.alpha = 0.0f;
        _canvasGroup.interactable = false;
    }

    public DisplayStatus GetStatus()
	{
        return _displayStatus;
	}

    public static void HideAll(bool hide)
	{
        // Takes effect in each bubble's next LateUpdate, not at once. Passing false lets bubbles
        // be shown again but does not show them.
        _hideAll = hide;
	}
}
