using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The EventSystem calls OnPointerDown only if this object has a raycast-target graphic.
/// </summary>
public class MaterialColorModifier : MonoBehaviour, IPointerDownHandler
{
	// Constants
	//-----------------------------

	private const string DEBUG_LOG_PREFIX = "[MaterialColorModifier] ";

	[SerializeField]
	private Material _material;

	[SerializeField]
	private Color _defaultColor;

	public Slider slider;

	private void Start()
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void SetDefaultHUE()
	{
	}

	private void OnEnable()
	{
	}

	private void sliderCallBack(float value)
	{
	}

	private void SetHueFrac(float value)
	{
	}

	private void OnDisable()
	{
	}
}
