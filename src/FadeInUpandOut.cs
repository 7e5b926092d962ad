using TMPro;

using UnityEngine;

using UnityEngine.UI;



public class FadeInUpandOut : MonoBehaviour
{
    
    private float _fadeInAnimTime;
    
    private float _fadeOutAnimTime;
    
    private float _textHoldAnimTime;
    
    /// <summary>
    /// Serialized so each instance sets its own timings in the Inspector.
    /// </summary>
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
    }

    
    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset, as
    /// well as any runtime callers.
    /// </summary>
    public void Reset()
    {
    }

    
    private void Update()
    {
    }
}
