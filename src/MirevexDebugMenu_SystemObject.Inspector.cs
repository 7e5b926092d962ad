using System;
using System.Collections.Generic;
using System.Reflection;

public partial class MirevexDebugMenu_SystemObject
{
    private const string BACK_BUTTON_LABEL = "^";

    /// <summary>
    /// Each show reads the target's values afresh.
    /// </summary>
    protected override void OnPreShow()
    {
        this.RefreshButtons();
    }

    /// <summary>
    /// A back button, one button per member that holds an object to step into, then the target's
    /// own buttons; the info text lists every member with its value.
    /// </summary>
    private void RefreshButtons()
    {
        this.RemoveMyButtons();
        this.AddButton(BACK_BUTTON_LABEL, "", delegate
        {
            // The first entry goes back to the page that opened this one.
            if (this._pathStack != null && this._pathStack.Count > 1)
            {
                this.SetTargetPrevious();
            }
            else if (this._pParent != null)
            {
                this._pParent.Show();
            }
        });
        object target = this._pCurrentTarget;
        if (target != null)
        {
            foreach (MemberInfo member in GetMembers(this._pCurrentType))
            {
                object value = GetValue(member, target);
                if (value != null && !value.GetType().IsValueType && !(value is string))
                {
                    string path = this._pCurrentPath + "." + member.Name;
                    this.AddButton(member.Name, value.GetType().Name, delegate { this.SetTarget(path, value.GetType(), value); });
                }
            }
            ITarget buttonTarget = target as ITarget;
            if (buttonTarget != null)
            {
                buttonTarget.OnRefreshButtons(delegate(MirevexDebugMenuButton button)
                {
                    button.transform.SetParent(this.transform, false);
                    this.AddMyButton(button);
                }, this._pMenuForButtons);
            }
        }
        this.GetText("info").text = this.GetInfoText();
    }

    private void AddButton(string label, string labelTwo, Action onClick)
    {
        MirevexDebugMenu buttonMenu = new MirevexDebugMenu();
        buttonMenu.Construct(this._pMenuForButtons, label, labelTwo, null, false, null);
        this.AddMyButton(buttonMenu.Construct(onClick, this.transform));
    }

    private static IEnumerable<MemberInfo> GetMembers(Type type)
    {
        foreach (FieldInfo field in type.GetFields(DEFAULT_BINDING_FLAGS))
        {
            // Compiler-made backing fields show through their properties.
            if (!field.Name.StartsWith("<"))
            {
                yield return field;
            }
        }
        foreach (PropertyInfo property in type.GetProperties(DEFAULT_BINDING_FLAGS))
        {
            if (property.CanRead && property.GetIndexParameters().Length == 0)
            {
                yield return property;
            }
        }
    }

    /// <summary>
    /// A getter that throws shows the exception's name as its value.
    /// </summary>
    private static object GetValue(MemberInfo member, object target)
    {
        try
        {
            FieldInfo field = member as FieldInfo;
            return field != null ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }
        catch (Exception e)
        {
            return (e.InnerException ?? e).GetType().Name;
        }
    }
}
