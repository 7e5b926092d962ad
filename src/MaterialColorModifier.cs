/*
 * Maps a slider's value to the hue of a material while keeping the default colour's saturation and
 * brightness, and on press asks the colour manager to show only its own layer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
		// OnEnable runs before Start, so if this changes the slider value the listener already
		// fires and recolours the material with the default saturation and brightness.
		Color.RGBToHSV(_material.color, out float hue, out _, out _);
		slider.value = hue;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		MaterialColorManager._pInstance.ShowColorChanger(this);
	}

	public void SetDefaultHUE()
	{
		Color.RGBToHSV(_defaultColor, out float hue, out _, out _);
		slider.value = hue;
		// Assigned after the slider change so the final colour is exactly the default rather than
		// the HSV round trip.
		_material.color = _defaultColor;
	}

	private void OnEnable()
	{
		slider.onValueChanged.AddListener(sliderCallBack);
	}

	private void sliderCallBack(float value)
	{
		SetHueFrac(value);
	}

	/// <summary>
	/// The hue comes from the slider; saturation and brightness stay those of the default colour.
	/// </summary>
	private void SetHueFrac(float value)
	{
		Color.RGBToHSV(_defaultColor, out _, out float saturation, out float brightness);
		_material.color = Color.HSVToRGB(value, saturation, brightness);
	}

	private void OnDisable()
	{
		slider.onValueChanged.RemoveListener(sliderCallBack);
	}
}
