/*
 * Drives the debug menu through its UI: builds a main menu with hierarchy and system pages,
 * presses buttons found by their label1 text, and checks which page is shown after each press.
 * Click steps one frame after invoking a button so the new page has built its buttons before the
 * next lookup.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugMenuTests : EngineTest
{
    /// <summary> A script that adds its own button to the inspector page. </summary>
    private class Crate : MonoBehaviour, MirevexDebugMenu_SystemObject.ITarget
    {
        public int _planks = 4;
        public Crate _next;
        /// <summary>
        /// Always throws, so the inspector's handling of a failing property shows: it lists the
        /// exception name as the value.
        /// </summary>
        public int _pBroken { get { throw new System.InvalidOperationException(); } }

        /// <summary>
        /// Called by the inspector page with a callback and the parent menu; it adds a Smash button
        /// that sets _planks to 0.
        /// </summary>
        public void OnRefreshButtons(System.Action<MirevexDebugMenuButton> addButton, MirevexDebugMenu parentMenuForButtonConstructor)
        {
            var menu = new MirevexDebugMenu();
            menu.Construct(parentMenuForButtonConstructor, "Smash", "", null, false, null);
            addButton(menu.Construct(() => _planks = 0, null));
        }
    }

    private static string[] Buttons()
    {
        // Labels of every button under the shown page, in child order, read from each one's label1
        // child.
        return MirevexDebugMenu._pShown.transform.GetComponentsInChildren<Button>().Select(b => b.transform.Find("label1").GetComponent<TMP_Text>().text).ToArray();
    }

    private static void Click(string label)
    {
        // First throws if no button has the label, which fails the test.
        MirevexDebugMenu._pShown.transform.GetComponentsInChildren<Button>().First(b => b.transform.Find("label1").GetComponent<TMP_Text>().text == label).onClick.Invoke();
        EngineHost.Step();
    }

    private static string Text(string name) { return MirevexDebugMenu._pShown.transform.Find(name).GetComponent<TMP_Text>().text; }

    private static MirevexDebugMenu ShowHierarchy(out Crate crate)
    {
        Crate made = null;
        Load(() =>
        {
            var raft = new GameObject("Raft");
            made = new GameObject("Crate").AddComponent<Crate>();
            made.transform.SetParent(raft.transform, false);
            new GameObject("Barrel").transform.SetParent(raft.transform, false);
        });
        crate = made;
        var main = new MirevexDebugMenu_MainMenu();
        main.Construct(null, "Debug", "", null, true, null);
        new MirevexDebugMenu_SceneHierarchy().Construct(main, "Hierarchy", ">", null, false, null);
        new MirevexDebugMenu_SystemInfo().Construct(main, "System", "", null, false, null);
        EngineHost.Step();
        // Pages appear on the main menu in the order they were constructed.
        Assert.Equal(new[] { "Hierarchy", "System" }, Buttons());
        Click("Hierarchy");
        return main;
    }

    [Fact]
    public void BrowseTheHierarchyInspectFieldsAndReadSystemInfo()
    {
        MirevexDebugMenu main = ShowHierarchy(out Crate crate);
        Assert.Contains("Raft", Buttons());
        Click("Raft");
        Assert.Equal("Raft", MirevexDebugMenu._pShown._pMenuName);
        // The GameObject page lists back (<), up (^), its Transform as UE.Transform, then its
        // children.
        Assert.Equal(new[] { "<", "^", "UE.Transform", "Crate", "Barrel" }, Buttons());
        Click("Crate");
        // A component's button carries its type's full name, which for a nested class puts the
        // outer class before a +.
        Click("DebugMenuTests+Crate");

        Assert.IsType<MirevexDebugMenu_SystemObject>(MirevexDebugMenu._pShown);
        Assert.Contains("_planks = 4", Text("info"));
        Assert.Contains("_pBroken = InvalidOperationException", Text("info"));
        Click("Smash");
        Assert.Equal(0, crate._planks);

        // Up from the component page returns to the hierarchy page, whose back button returns to
        // main.
        Click("^");
        Click("<");
        Assert.Same(main, MirevexDebugMenu._pShown);
        Click("System");
        Assert.Contains("RAM: " + SystemInfo.systemMemorySize + " MB", Text("left"));
        Assert.Contains("Score: 1000", Text("right"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UpButtonsAndBackButtonsRetraceTheWay()
    {
        MirevexDebugMenu main = ShowHierarchy(out Crate crate);
        crate._next = new GameObject("Other").AddComponent<Crate>();
        Click("Raft");
        Click("Crate");
        Assert.Equal(new[] { "<", "^", "UE.Transform", "DebugMenuTests+Crate" }, Buttons());
        Click("^");
        Assert.Equal("Raft", MirevexDebugMenu._pShown._pMenuName);
        Click("^");
        Assert.Equal("Hierarchy", MirevexDebugMenu._pShown._pMenuName);
        Assert.Contains("Raft", Buttons());

        Click("Raft");
        Click("Crate");
        Click("DebugMenuTests+Crate");
        Click("_next");
        // A reference field opens a page named after the owning type and the field; up goes back
        // to that owner's page, and up again to the hierarchy.
        Assert.Equal("DebugMenuTests+Crate._next", MirevexDebugMenu._pShown._pMenuName);
        Click("^");
        Assert.Equal("DebugMenuTests+Crate", MirevexDebugMenu._pShown._pMenuName);
        Click("^");
        Assert.IsType<MirevexDebugMenu_SceneHierarchy>(MirevexDebugMenu._pShown);
    }
}
