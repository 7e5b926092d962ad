/*
 * Shows the live scene tree as a menu of buttons. With no current object it lists the root
 * Transforms of every loaded scene plus any other parentless Transforms found at runtime, sorted
 * by name. With an object selected it lists a yellow "^" button that goes up a level, then one
 * button per component, then one per direct child. The root list and the selection are held
 * through WeakReferences, and any change of selection goes through the _pCurrObj setter, which
 * rebuilds the name and buttons. Component buttons open one shared MirevexDebugMenu_SystemObject
 * submenu on that component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PrinoLix;

public class MirevexDebugMenu_SceneHierarchy : MirevexDebugMenu
{
	private const string LOG_TAG = "[MirevexDebugMenu_SceneHierarchy] ";

	private const string PARENT_BUTTON_LABEL = "^";

	private const string BUTTON_LABEL_ON = "[ON]";

	private const string BUTTON_LABEL_OFF = "[OFF]";

	/// <summary>
	/// Static, so it is shared by all hierarchy menus; it is rebuilt on every OnPreShow, and
	/// RefreshButtons skips entries that are no longer alive.
	/// </summary>
	private static List<WeakReference> _rootObjects;

	/// <summary>
	/// A null value, or a reference whose target is gone, means the root view.
	/// </summary>
	private WeakReference _currObj;

	private List<MirevexDebugMenuButton> _myButtons;

	private MirevexDebugMenu_SystemObject _componentMenu;

	private Transform _pCurrObj
	{
        get
        {
            WeakReference weakReference = this._currObj;
            if (weakReference != null && weakReference.IsAlive)
            {
                return this._currObj.Target as Transform;
            }
            return null;
        }
        // Assigning always rebuilds the name and buttons at once, even when the same Transform is
        // assigned again.
        set
        {
            this._currObj = ((value != null) ? new WeakReference(value) : null);
            this.RefreshMenuName();
            this.RefreshButtons();
        }
	}

	protected override void OnPreShow()
	{
		// The root list must be rebuilt before RefreshButtons, because the root view reads it.
		MirevexDebugMenu_SceneHierarchy.RefreshRootObjects();
		this.RefreshButtons();
	}

	private static void RefreshRootObjects()
	{
		MirevexDebugMenu_SceneHierarchy._rootObjects = new List<WeakReference>();
		// Records the scene roots so that the second pass below does not add them twice.
		HashSet<Transform> hashSet = new HashSet<Transform>();
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			foreach (GameObject gameObject in SceneManager.GetSceneAt(i).GetRootGameObjects())
			{
				if (!gameObject._IsNull())
				{
					Transform transform = gameObject.transform;
					hashSet.Add(transform);
					MirevexDebugMenu_SceneHierarchy._rootObjects.Add(new WeakReference(transform));
				}
			}
		}

        // This pass catches parentless Transforms that belong to no scene returned by
        // SceneManager, for example objects in the DontDestroyOnLoad scene; FindObjectsOfType does
        // not return inactive objects.
        UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType(typeof(Transform));
		for (int j = 0; j < array.Length; j++)
		{
			Transform rootTransform = (Transform)array[j];
			if (!hashSet.Contains(rootTransform) && rootTransform.parent == null)
			{
				MirevexDebugMenu_SceneHierarchy._rootObjects.Add(new WeakReference(rootTransform));
			}
		}

        // Ordinal comparison that ignores case, so "camera" sorts before "Player".
        Comparison<WeakReference> sortFunc = delegate(WeakReference obj1, WeakReference obj2)
        {
            return string.Compare(((Transform)obj1.Target).name, ((Transform)obj2.Target).name, StringComparison.OrdinalIgnoreCase);
        };

        _rootObjects.Sort(sortFunc);
	}

	public override void RefreshMenuName()
	{
		Transform pCurrObj = this._pCurrObj;
		if (pCurrObj == null)
		{
			this._menuName = "Hierarchy";
			return;
		}
		this._menuName = pCurrObj.name;
	}

    private void RefreshButtons()
	{
		this.RemoveMyButtons();
		Transform pCurrObj = this._pCurrObj;
		if (pCurrObj == null)
		{
            for (int i = 0; i < _rootObjects.Count; i++)
            {
                WeakReference weakReference = _rootObjects[i];
                if (weakReference != null && weakReference.IsAlive)
                {
                    AddObjectButton(weakReference.Target as Transform);
                }
            }

            return;
		}

		// Passing the current object itself makes AddObjectButton draw it as the "^" parent
		// button.
		this.AddObjectButton(pCurrObj);

		Component[] components = pCurrObj.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            AddComponentButton(components[i]);
        }

        // Enumerating a Transform yields its direct children in sibling order.
        IEnumerator enumerator = pCurrObj.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Transform transform = (Transform)enumerator.Current;
            AddObjectButton(transform);
        }
	}
	
	private void AddObjectButton(Transform obj)
	{
		if (obj.IsNull())
		{
			return;
		}
		GameObject gameObject = obj.gameObject;
		string text = gameObject.name;
		// Label two shows [ON] or [OFF], is blanked for objects without children, and is "-" on
		// the current object's button.
		string labelTwoText = MirevexDebugMenu_SceneHierarchy.GetActiveStateButtonLabel(gameObject);
		Color labelColour = Color.white;
		if (obj == this._pCurrObj)
		{
			text = PARENT_BUTTON_LABEL;
			labelTwoText = "-";
			labelColour = Color.yellow;
		}
		else if (obj.childCount <= 0)
		{
			labelTwoText = "";
		}
		// Each button comes from a new MirevexDebugMenu that has this menu as parent; the colour
		// overrides are set before the button is constructed.
		MirevexDebugMenu mirevexDebugMenu = new MirevexDebugMenu();
		mirevexDebugMenu.Construct(this, text, labelTwoText, null, false, null);
		mirevexDebugMenu._menuNameColourOverride = labelColour;
		mirevexDebugMenu._labelTwoColourOverride = labelColour;

        // Clicking the current object moves to its parent, and a root object's null parent returns
        // to the root view; clicking any other object selects it.
        Action onClickFunc = delegate
        {
            if (obj == this._pCurrObj)
            {
                this.SetCurrentObject(obj.parent);
                return;
            }
            this.SetCurrentObject(obj);
        };

        MirevexDebugMenuButton mirevexDebugMenuButton = mirevexDebugMenu.Construct(onClickFunc, null);
		// Only objects with children get the view-arrow frame, and label one is rotated 90 degrees
		// with a new pivot to fit the frame.
		if (obj.childCount > 0)
		{
			GameObject framePrefab = Resources.Load<GameObject>(MirevexDebugMenuButton.FrameName_ViewArrow);
			mirevexDebugMenuButton.SetButtonStateScriptAndDisable(UnityEngine.Object.Instantiate(framePrefab, mirevexDebugMenuButton._pButtonObj.transform));
			// The size is copied from the child named "label1" only if that child exists.
			Transform transform = mirevexDebugMenuButton.transform.Find("label1");
			if (transform != null)
			{
				mirevexDebugMenuButton._pLabelText1.rectTransform.sizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
			}
			mirevexDebugMenuButton._pLabelText1.rectTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
			mirevexDebugMenuButton._pLabelText1.rectTransform.pivot = new Vector2(0.65f, 0.775f);
		}
		this.AddMyButton(mirevexDebugMenuButton);
	}

	private void AddComponentButton(Component comp)
	{
		if (comp.IsNull())
		{
			return;
		}
		// Replace matches anywhere in the name, so "UnityEngine.Rigidbody" becomes "UE.Rigidbody"
		// and "MySystem.Foo" becomes "MySys.Foo".
		string text = comp.GetType().ToString();
		text = text.Replace("UnityEngine.", "UE.");
		text = text.Replace("System.", "Sys.");
		text = text.Replace("Cinemachine.", "C.");
		string labelTwoText = "~";
		Color labelColour = Color.white;
		MirevexDebugMenu mirevexDebugMenu = new MirevexDebugMenu();
		mirevexDebugMenu.Construct(this, text, labelTwoText, null, false, null);
		mirevexDebugMenu._menuNameColourOverride = labelColour;
		mirevexDebugMenu._labelTwoColourOverride = labelColour;

        Action onClickFunc = delegate
        {
            this.ViewComponent(comp);
        };

        MirevexDebugMenuButton mirevexDebugMenuButton = mirevexDebugMenu.Construct(onClickFunc, null);

        this.AddMyButton(mirevexDebugMenuButton);
	}

	/// <summary>
	/// A null button is ignored; other buttons are put under this menu's transform and tracked, so
	/// that RemoveMyButtons can destroy them.
	/// </summary>
	private void AddMyButton(MirevexDebugMenuButton button)
	{
		if (button != null)
		{
			button.transform.SetParent(base.transform);
			if (this._myButtons == null)
			{
				this._myButtons = new List<MirevexDebugMenuButton>();
			}
			this._myButtons.Add(button);
		}
	}

	/// <summary>
	/// Destroys every tracked button and drops the list, so the next rebuild starts from empty.
	/// </summary>
	private void RemoveMyButtons()
	{
		if (this._myButtons != null)
		{
			foreach (MirevexDebugMenuButton mirevexDebugMenuButton in this._myButtons)
			{
				if (mirevexDebugMenuButton != null)
				{
					mirevexDebugMenuButton.Destroy();
				}
			}
		}
		this._myButtons = null;
	}

	private void SetCurrentObject(Transform obj)
	{
		this._pCurrObj = obj;
		// The setter has already rebuilt this menu; after that, an open component submenu is
		// refreshed.
		this.OnCurrentObjectChanged();
	}

	private void OnCurrentObjectChanged()
	{
		if (this._componentMenu != null)
		{
			this._componentMenu.Refresh();
		}
	}

	/// <summary>
	/// The submenu is created once and reused, and SetTarget pushes onto its stacks, so each
	/// component viewed sits on top of the ones viewed before.
	/// </summary>
	private void ViewComponent(Component comp)
	{
		if (!comp.IsNull())
		{
			if (this._componentMenu == null)
			{
				this._componentMenu = new MirevexDebugMenu_SystemObject();
			}
			this._componentMenu.SetTarget(comp.GetType().ToString(), comp.GetType(), comp);
			this._componentMenu.Construct(this, "Variables", "~", MirevexDebugMenu_SceneHierarchy._SpriteRef_OpenArrow._pValue, true, this);
		}
	}

	/// <summary>
	/// A null GameObject counts as OFF; activeSelf is the object's own flag and ignores whether its
	/// parents are active.
	/// </summary>
	private static string GetActiveStateButtonLabel(GameObject obj)
	{
		if (!obj.IsNull())
		{
			if (!obj.activeSelf)
			{
				return MirevexDebugMenu_SceneHierarchy.BUTTON_LABEL_OFF;
			}
			return MirevexDebugMenu_SceneHierarchy.BUTTON_LABEL_ON;
		}
		else
		{
			return MirevexDebugMenu_SceneHierarchy.BUTTON_LABEL_OFF;
		}
	}
}
