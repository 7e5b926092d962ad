/*
 * Inspects an object through reflection as a stack of levels. Three parallel stacks hold each
 * level's path label, type and a weak reference to its target. SetTarget pushes a level, and
 * SetTargetPrevious pops one but never the first; both then refresh the parent's name, this menu's
 * name and its buttons. GetInfoText lists each member's name and value for the top level.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

public partial class MirevexDebugMenu_SystemObject : MirevexDebugMenu
{
    private const string LOG_TAG = "[MirevexDebugMenu_SystemObject] ";

    /// <summary>
    /// Instance members only, both public and non-public; static members are not included.
    /// </summary>
    private const BindingFlags DEFAULT_BINDING_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private Stack<string> _pathStack;

    private Stack<Type> _typeStack;

    private Stack<WeakReference> _targetStack;

    private List<MirevexDebugMenuButton> _myButtons;

    private StringBuilder _infoTextBuilder;

    private string _pCurrentPath
    {
        get
        {
            return (this._pathStack != null && this._pathStack.Count > 0) ? this._pathStack.Peek() : null;
        }
    }

    private Type _pCurrentType
    {
        get
        {
            return (this._typeStack != null && this._typeStack.Count > 0) ? this._typeStack.Peek() : null;
        }
    }

    private object _pCurrentTarget
    {
        get
        {
            // Returns null when the stack is empty or the target has been collected.
            WeakReference weakReference = (this._targetStack != null && this._targetStack.Count > 0) ? this._targetStack.Peek() : null;
            return (weakReference != null) ? weakReference.Target : null;
        }
    }

    /// <summary>
    /// Replaces all three stacks with empty ones but does not refresh the name or the buttons.
    /// </summary>
    public void Reset()
    {
        this._pathStack = new Stack<string>();
        this._typeStack = new Stack<Type>();
        this._targetStack = new Stack<WeakReference>();
    }

	public void SetTarget(string path, Type type, object target)
	{
        // The stacks are created lazily, so SetTarget works without a prior Reset.
        if (this._pathStack == null)
        {
            this._pathStack = new Stack<string>();
        }
        if (this._typeStack == null)
        {
            this._typeStack = new Stack<Type>();
        }
        if (this._targetStack == null)
        {
            this._targetStack = new Stack<WeakReference>();
        }
        // The three pushes keep the stacks the same depth, so Peek on each stack gives the same
        // level.
        this._pathStack.Push(path);
        this._typeStack.Push(type);
        this._targetStack.Push(new WeakReference(target));
        this.OnTargetChanged();
	}

	public void SetTargetPrevious()
	{
		// Count > 1 keeps the first level; only the path stack is checked, which relies on the
		// three stacks having equal depth.
		if (this._pathStack != null && this._pathStack.Count > 1)
		{
			this._pathStack.Pop();
			this._typeStack.Pop();
			this._targetStack.Pop();
			this.OnTargetChanged();
		}
	}

	private void OnTargetChanged()
	{
		MirevexDebugMenu parent = this._pParent;
		if (parent != null)
		{
			parent.RefreshMenuName();
		}
		this.RefreshMenuName();
		this.RefreshButtons();
	}

	public override void RefreshMenuName()
	{
        this._menuName = ((this._pathStack != null && this._pathStack.Count > 0) ? this._pathStack.Peek() : null);
	}

	private void AddMyButton(MirevexDebugMenuButton button)
	{
		if (this._myButtons == null)
		{
			this._myButtons = new List<MirevexDebugMenuButton>();
		}
		this._myButtons.Add(button);
	}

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

	private string GetInfoText()
	{
		// One builder is reused and cleared on each call.
		if (this._infoTextBuilder == null)
		{
			this._infoTextBuilder = new StringBuilder();
		}
		else
		{
			this._infoTextBuilder.Clear();
		}
		object target = this._pCurrentTarget;
		// The header is the path and type name, for example "UnityEngine.Rigidbody : Rigidbody";
		// members are listed only while the target is alive, and null values print as "null".
		this._infoTextBuilder.Append(this._pCurrentPath).Append(" : ").AppendLine(this._pCurrentType != null ? this._pCurrentType.Name : "");
		if (target != null)
		{
			foreach (MemberInfo member in GetMembers(this._pCurrentType))
			{
				this._infoTextBuilder.Append(member.Name).Append(" = ").AppendLine((GetValue(member, target) ?? "null").ToString());
			}
		}
		return this._infoTextBuilder.ToString();
	}

	/// <summary>
	/// Implementers are given a callback that adds a button and the menu to pass when constructing
	/// those buttons.
	/// </summary>
	public interface ITarget
	{
		void OnRefreshButtons(Action<MirevexDebugMenuButton> addButton, MirevexDebugMenu parentMenuForButtonConstructor);
	}
}
