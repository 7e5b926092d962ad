/*
 * Checks that CullingGroupManager turns off the renderers of members outside the main camera's
 * view and turns them back on once seen, that a locked tile's lock canvas shows and pops each time
 * it comes into view, and that start-up finishes without a camera. Scenes are built in Load and
 * stepped until InitialisationManager reports finished.
 */
using UnityEngine;
using Xunit;

public class CullingTests : EngineTest
{
    private static Renderer Prop(string name, float z)
    {
        // The renderer sits on a child, so culling is observed through that child's enabled flag.
        CullingGroupMember member = Make<CullingGroupMember>(name);
        member.transform.position = new Vector3(0f, 0f, z);
        var art = new GameObject(name + " art");
        art.transform.SetParent(member.transform, false);
        return art.AddComponent<MeshRenderer>();
    }

    private static Camera Scene(bool withCamera, params float[] props)
    {
        Camera camera = null;
        Load(() =>
        {
            // A prop woken before the manager is kept all the same.
            Prop("First", props[0]);
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            // The MainCamera tag is what makes Camera.main return this camera; with withCamera
            // false the scene has no main camera.
            if (withCamera) camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
            for (int i = 1; i < props.Length; i++) Prop("Prop" + i, props[i]);
        });
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        // One more step after initialisation lets a visibility pass apply before renderers are
        // read.
        EngineHost.Step();
        return camera;
    }

    [Fact]
    public void OffScreenPropsAreCulledAndComeBackWhenSeen()
    {
        // First sits ahead at z=10 and Prop1 behind at z=-10; both start drawn, including the one
        // behind the camera.
        Camera camera = Scene(true, 10f, -10f);
        Renderer ahead = GameObject.Find("First art").GetComponent<Renderer>();
        Renderer behind = GameObject.Find("Prop1 art").GetComponent<Renderer>();
        Assert.True(ahead.enabled && behind.enabled);

        // An identity camera faces +z; turning it 180 degrees about y faces it to -z, which swaps
        // which of the props at z=10 and z=-10 is in view.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EngineHost.Step();
        Assert.False(ahead.enabled);
        Assert.True(behind.enabled);

        camera.transform.rotation = Quaternion.identity;
        EngineHost.Step();
        Assert.True(ahead.enabled);
        Assert.False(behind.enabled);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ALockedTileShowsItsLockAndPopsWhenItComesIntoView()
    {
        Camera camera = null;
        Tile tile = null;
        TileLocked lockCanvas = null;
        Load(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The camera starts facing away from the tile at z=10, so the tile begins unseen.
            camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
            var t = new GameObject("Tile");
            t.transform.position = new Vector3(0f, 0f, 10f);
            t.AddComponent<BoxCollider>();
            var art = new GameObject("Tile art");
            art.transform.SetParent(t.transform, false);
            // A two-vertex mesh from -1 to 1 gives the renderer bounds of size 2 around the tile.
            art.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { -Vector3.one, Vector3.one } };
            art.AddComponent<MeshRenderer>();
            var canvas = new GameObject("Lock");
            canvas.transform.SetParent(t.transform, false);
            lockCanvas = canvas.AddComponent<TileLocked>();
            foreach (var (f, v) in new (string, object)[] { ("_canvasGroup", canvas.AddComponent<CanvasGroup>()), ("_canvasTrans", canvas.transform),
                ("_resourcesPanel", new GameObject("R")), ("_adPanel", new GameObject("A")), ("_elements", new TileLocked.ResourceElement[0]) })
                EngineHost.SetField(lockCanvas, f, v);
            tile = t.AddComponent<Tile>();
            EngineHost.SetField(tile, "_tileLocked", lockCanvas);
            EngineHost.SetField(tile, "_resourceRequirements", new[] { new Tile.ResourceRequirement { _amount = 5 } });
        });
        tile.Initialise(false);
        ResourceManager.AddResource(GlobalDefines.EResourceType.WOOD, 1);
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        EngineHost.StepSeconds(0.5f);
        // Hidden off-screen (as the game hides every lock), it stays hidden while unseen.
        tile.ToggleLockedVisuals(false);
        EngineHost.Step(5);
        Assert.False(lockCanvas.IsLockedVisualVisible());

        // Seen: the lock of a tile the player can start paying for shows and pops, each time it comes into view.
        camera.transform.rotation = Quaternion.identity;
        EngineHost.Step(3);
        Assert.True(lockCanvas.IsLockedVisualVisible());
        // A scale above 1 is the pop, which settles back to 1 within half a second.
        Assert.True(lockCanvas.transform.localScale.x > 1f);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(1f, lockCanvas.transform.localScale.x, 3);
        // Looking away and back makes it pop again, each time it re-enters view.
        camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EngineHost.Step(3);
        camera.transform.rotation = Quaternion.identity;
        EngineHost.Step(3);
        Assert.True(lockCanvas.IsLockedVisualVisible());
        Assert.True(lockCanvas.transform.localScale.x > 1f);

        // A destroyed tile leaves the manager's list.
        Object.Destroy(tile.gameObject);
        // The destroyed tile must drop out of the manager, so the steps that follow log no errors.
        EngineHost.Step(2);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WithoutACameraTheStartUpStillFinishesAndNothingIsCulled()
    {
        // With no main camera, initialisation still completes and the prop stays drawn.
        Scene(false, 10f);
        EngineHost.Step(3);
        Assert.True(GameObject.Find("First art").GetComponent<Renderer>().enabled);
        Assert.Empty(Debug.Errors);
    }
}
