using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A debug menu button: an object with a Button on its own image, and two labels, label1 (the
/// menu's name) and label2 (its second label).
/// </summary>
public class MirevexDebugMenuButton
{
	#region Constants

	private const string LOG_TAG = "[MirevexDebugMenuButton] ";

	/// <summary> The Resources path of the frame prefab that marks a button one can step into. </summary>
	public static string FrameName_ViewArrow = "MirevexDebugMenu/Frame_ViewArrow";

	#endregion

	#region Properties

	public GameObject _pButtonObj { get; private set; }
	public Transform transform { get { return _pButtonObj.transform; } }
	public TMP_Text _pLabelText1 { get; private set; }
	public TMP_Text _pLabelText2 { get; private set; }

	#endregion

	#region Public Functions

	public MirevexDebugMenuButton( MirevexDebugMenu menu, Action onClick, Transform parent )
	{
		_pButtonObj = new GameObject( menu._pMenuName, typeof( RectTransform ) );
		_pButtonObj.transform.SetParent( parent, false );
		Button button = _pButtonObj.AddComponent<Button>();
		button.image = _pButtonObj.AddComponent<Image>();
		button.image.sprite = menu._pIcon;
		if( onClick != null )
		{
			button.onClick.AddListener( () => onClick() );
		}
		_pLabelText1 = AddLabel( "label1", menu._pMenuName, menu._menuNameColourOverride );
		_pLabelText2 = AddLabel( "label2", menu._pLabelTwo, menu._labelTwoColourOverride );
	}

	/// <summary> The frame shows the button's state from now on; the button's own image is switched off. </summary>
	public void SetButtonStateScriptAndDisable( GameObject frame )
	{
		Button button = _pButtonObj.GetComponent<Button>();
		button.image.enabled = false;
		button.targetGraphic = frame.GetComponent<Graphic>();
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy( _pButtonObj );
	}

	#endregion

	#region Private Functions

	private TMP_Text AddLabel( string name, string text, Color colour )
	{
		GameObject labelObj = new GameObject( name, typeof( RectTransform ) );
		labelObj.transform.SetParent( _pButtonObj.transform, false );
		TMP_Text label = labelObj.AddComponent<TextMeshProUGUI>();
		label.text = text;
		label.color = colour;
		return label;
	}

	#endregion
}
