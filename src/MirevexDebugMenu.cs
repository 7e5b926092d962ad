using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A page of the developer debug menu, or an entry on one: a plain object. A page's controls (its
/// buttons and texts) are children of its own object, which is active while the page is on show.
/// </summary>
public class MirevexDebugMenu
{
	#region Constants

	private const string LOG_TAG = "[MirevexDebugMenu] ";

	private const string BACK_BUTTON_LABEL = "<";

	#endregion

	#region Fields

	protected static readonly SpriteRef _SpriteRef_OpenArrow = new SpriteRef( "MirevexDebugMenu/OpenArrow" );

	public Color _menuNameColourOverride = Color.white;
	public Color _labelTwoColourOverride = Color.white;
	protected string _menuName;
	private string _labelTwo;
	private Sprite _icon;
	private MirevexDebugMenu _menuForButtons;
	private GameObject _gameObject;

	#endregion

	#region Properties

	/// <summary> The page on show, if any. </summary>
	public static MirevexDebugMenu _pShown { get; private set; }

	public MirevexDebugMenu _pParent { get; private set; }
	public string _pMenuName { get { return _menuName; } }
	public string _pLabelTwo { get { return _labelTwo; } }
	public Sprite _pIcon { get { return _icon; } }

	/// <summary> The menu that the buttons made for this page's content name as their parent. </summary>
	protected MirevexDebugMenu _pMenuForButtons { get { return _menuForButtons ?? this; } }

	/// <summary> The page's own object, made on first use, active while the page is on show. </summary>
	public Transform transform
	{
		get
		{
			if( _gameObject == null )
			{
				_gameObject = new GameObject( GetType().Name, typeof( RectTransform ) );
				_gameObject.SetActive( _pShown == this );
			}
			return _gameObject.transform;
		}
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Sets the menu up under its parent. A sub menu is a page that opens at once; any other is an
	/// entry, whose button Construct( onClick, parent ) makes. A page under the main page gets a button
	/// there that shows it, and a back button that shows the main page again.
	/// </summary>
	public void Construct( MirevexDebugMenu parent, string menuName, string labelTwo, Sprite icon, bool isSubMenu, MirevexDebugMenu childMenuForButtonConstructor )
	{
		bool isNewMainMenuPage = parent is MirevexDebugMenu_MainMenu && _pParent != parent;
		_pParent = parent;
		_menuName = menuName;
		_labelTwo = labelTwo;
		_icon = icon;
		_menuForButtons = childMenuForButtonConstructor;
		if( isNewMainMenuPage )
		{
			Construct( Show, parent.transform );
			MirevexDebugMenu backButton = new MirevexDebugMenu();
			backButton.Construct( this, BACK_BUTTON_LABEL, "", null, false, null );
			backButton.Construct( parent.Show, transform );
		}
		if( isSubMenu )
		{
			Show();
		}
	}

	/// <summary> Makes this menu's button: its name and second label in their colours; a click calls onClick. </summary>
	public MirevexDebugMenuButton Construct( Action onClick, Transform parent )
	{
		return new MirevexDebugMenuButton( this, onClick, parent );
	}

	/// <summary> Puts this page on show in place of the one before. </summary>
	public void Show()
	{
		if( _pShown != null && _pShown != this && _pShown._gameObject != null )
		{
			_pShown._gameObject.SetActive( false );
		}
		_pShown = this;
		transform.gameObject.SetActive( true );
		Refresh();
	}

	public void Refresh()
	{
		RefreshMenuName();
		OnPreShow();
	}

	public virtual void RefreshMenuName()
	{
	}

	#endregion

	#region Protected Functions

	protected virtual void OnPreShow()
	{
	}

	/// <summary> The page's text of that name, made on first use. </summary>
	protected TMP_Text GetText( string name )
	{
		Transform textTrans = transform.Find( name );
		if( textTrans == null )
		{
			textTrans = new GameObject( name, typeof( RectTransform ) ).transform;
			textTrans.SetParent( transform, false );
			textTrans.gameObject.AddComponent<TextMeshProUGUI>();
		}
		return textTrans.GetComponent<TMP_Text>();
	}

	#endregion

	#region Data structures

	/// <summary> A sprite loaded from Resources on first use. </summary>
	protected class SpriteRef
	{
		private readonly string _path;
		private Sprite _value;

		public SpriteRef( string path )
		{
			_path = path;
		}

		public Sprite _pValue
		{
			get
			{
				if( _value == null )
				{
					_value = Resources.Load<Sprite>( _path );
				}
				return _value;
			}
		}
	}

	#endregion
}
