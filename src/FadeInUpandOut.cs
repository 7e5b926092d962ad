/*
 * Animates the opacity and height of a UI image and/or TMP text. Each frame, Update advances one
 * of three phases in order: fade-in while rising, hold, then fade-out while rising further. Reset
 * zeroes every timer and fraction and builds the hold position from the position Start captured.
 * SetAlpha applies the opacity to whichever of the two targets is present.
 */
using TMPro;

using UnityEngine;

using UnityEngine.UI;



public class FadeInUpandOut : MonoBehaviour
{
    
    private float _fadeInAnimTime;
    
    private float _fadeOutAnimTime;
    
    private float _textHoldAnimTime;
    
    [SerializeField]
    private float _fadeInLength;
    
    [SerializeField]
    private float _fadeOutLength;
    
    [SerializeField]
    private float _textHoldLength;
    
    [SerializeField]
    private bool _repeat;
    
    private float _fadeInTimeFrac;
    
    private float _fadeOutTimeFrac;
    
    private float _textHoldTimeFrac;
    
    [SerializeField]
    private float _fadeInDistance;
    
    [SerializeField]
    private float _fadeOutDistance;
    
    public TMP_Text _textWorldSpace;
    
    private Vector3 _startPos;
    
    private Vector3 _holdPos;
    
    private Image _image;
    
    private void Start()
    {
        // Reset always returns the element here, not to wherever it currently sits.
        _startPos = transform.localPosition;
        _image = GetComponent<Image>();
        Reset();
    }

    
    public void Reset()
    {
        _fadeInAnimTime = _textHoldAnimTime = _fadeOutAnimTime = 0f;
        _fadeInTimeFrac = _textHoldTimeFrac = _fadeOutTimeFrac = 0f;
        // For example, a start of (0,0,0) with _fadeInDistance 2 gives a hold at (0,2,0), and the
        // fade-out rises from there.
        _holdPos = _startPos + Vector3.up * _fadeInDistance;
        transform.localPosition = _startPos;
        SetAlpha(0f);
    }

    
    /// <summary>
    /// Fades in while rising _fadeInDistance, holds, then fades out while rising _fadeOutDistance;
    /// then starts again or switches off.
    /// </summary>
    private void Update()
    {
        float dt = Time.deltaTime;

        // A phase runs only once the previous fraction has reached 1, which GetFrac's clamp makes
        // exact. Time past a phase's end is dropped rather than carried into the next phase.
        if (_fadeInTimeFrac < 1f)
        {
            _fadeInAnimTime += dt;
            _fadeInTimeFrac = GetFrac(_fadeInAnimTime, _fadeInLength);
            transform.localPosition = Vector3.Lerp(_startPos, _holdPos, _fadeInTimeFrac);
            SetAlpha(_fadeInTimeFrac);
        }
        else if (_textHoldTimeFrac < 1f)
        {
            _textHoldAnimTime += dt;
            _textHoldTimeFrac = GetFrac(_textHoldAnimTime, _textHoldLength);
        }
        else if (_fadeOutTimeFrac < 1f)
        {
            _fadeOutAnimTime += dt;
            _fadeOutTimeFrac = GetFrac(_fadeOutAnimTime, _fadeOutLength);
            transform.localPosition = Vector3.Lerp(_holdPos, _holdPos + Vector3.up * _fadeOutDistance, _fadeOutTimeFrac);
            SetAlpha(1f - _fadeOutTimeFrac);
        }
        else if (_repeat)
        {
            Reset();
        }
        else
        {
            // Re-enabling the object without calling Reset lands straight back here, because every
            // fraction is still 1.
            gameObject.SetActive(false);
        }
    }

    private static float GetFrac(float time, float length)
    {
        // A length of zero or less finishes the phase in one frame; for example, time 0.3 over
        // length 1.2 gives 0.25.
        return length > 0f ? Mathf.Clamp01(time / length) : 1f;
    }

    private void SetAlpha(float alpha)
    {
        if (_textWorldSpace != null)
        {
            _textWorldSpace.alpha = alpha;
        }

        if (_image != null)
        {
            // Color is a struct, so it is copied, changed and written back.
            Color color = _image.color;
            color.a = alpha;
            _image.color = color;
        }
    }
}
