// Stand-in for the Facebook SDK's example menu base (Facebook.Unity.Example.MenuBase): each frame's
// IMGUI pass draws the sample's controls over the screen, and a logged result is kept as the last response.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string LastResponse { get; private set; } = "";

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
            GetGui();
            GUILayout.EndArea();
        }

        protected void BeginColumn() { GUILayout.BeginVertical(); }

        protected void EndColumn() { GUILayout.EndVertical(); }

        protected bool Button(string label) { return GUILayout.Button(label, GUI.skin.GetStyle("button")); }

        protected bool ButtonWithLabel(string label) { return Button(label); }

        protected string TextField(string text) { return GUILayout.TextField(text); }

        protected void LogResult(string message, IResult result)
        {
            LastResponse = message + (result.Error ?? result.RawResult);
            Debug.Log(LastResponse);
        }
    }
}
