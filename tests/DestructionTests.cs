/*
 * Checks the destruction engine in the test host. Each test builds cube meshes on tagged targets
 * and sets a DestructionController's fields directly. It then calls Explode or Crack and steps
 * frames until the completion callback, which receives the elapsed milliseconds, has run.
 * Fragments come from the FragmentPool singleton, so InUse reads that pool to see what a blast
 * produced and whether the pieces went back after their time. WorldArea sums a fragment's
 * world-space surface so a test can tell whether a cut kept the whole original surface. The last
 * test drives Contour and ArrayDictionary on their own, with no scene.
 */
using System.Collections.Generic;
using System.Linq;
using DestructionEngine;
using UnityEngine;
using Xunit;

public class DestructionTests : EngineTest
{
    /// <summary>
    /// Six groups of four corner indices, one group per cube face; Cubes splits each group into two
    /// triangles.
    /// </summary>
    private static readonly int[] Faces = { 0, 2, 6, 4, 1, 5, 7, 3, 0, 4, 5, 1, 2, 3, 7, 6, 0, 1, 3, 2, 4, 6, 7, 5 };

    // Cubes of the size at the centres, all in one mesh.
    private static Mesh Cubes(float size, params Vector3[] centres)
    {
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        foreach (Vector3 c in centres)
        {
            // Index of this cube's first corner, so that its triangles point at its own eight
            // vertices when several cubes share one mesh.
            int first = vertices.Count;
            // Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, each as -0.5 or +0.5 before
            // scaling; for example i = 5 (binary 101) gives (0.5, -0.5, 0.5) * size.
            for (int i = 0; i < 8; i++) vertices.Add(c + new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f) * size);
            // A face (a, b, c, d) becomes triangles (a, b, c) and (a, c, d), so each cube adds 12
            // triangles.
            for (int f = 0; f < 24; f += 4) triangles.AddRange(new[] { 0, 1, 2, 0, 2, 3 }.Select(k => first + Faces[f + k]));
        }
        return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
    }

    /// <summary>
    /// The tag defaults to Explodable, which Explode without named targets goes by; the second test
    /// passes Untagged to see an object skipped.
    /// </summary>
    private static GameObject Target(string name, Vector3 position, Mesh mesh, string tag = "Explodable")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>
    /// The fields are written straight after AddComponent, so pool size, fragment count and radius
    /// are in place before any explosion.
    /// </summary>
    private static DestructionController Controller(int poolSize, int fragments, float radius = 5f)
    {
        var c = new GameObject("Exploder").AddComponent<DestructionController>();
        c._fragmentPoolSize = poolSize;
        c._targetFragments = fragments;
        c._radius = radius;
        return c;
    }

    /// <summary>
    /// A fragment counts only when the pool flags it in use and its GameObject is active.
    /// </summary>
    private static List<Fragment> InUse() { return FragmentPool._pInstance._pPool.Where(f => f.inUse && f.gameObject.activeSelf).ToList(); }

    /// <summary>
    /// Sums |AB x AC| / 2 over every triangle after moving its vertices to world space, so the
    /// fragment's scale and position count; a whole cube of size 2 gives 6 x 4 = 24.
    /// </summary>
    private static float WorldArea(Fragment f)
    {
        Vector3[] v = f.meshFilter.sharedMesh.vertices.Select(p => f.transform.TransformPoint(p)).ToArray();
        int[] t = f.meshFilter.sharedMesh.triangles;
        float area = 0f;
        for (int i = 0; i < t.Length; i += 3) area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).magnitude / 2f;
        return area;
    }

    [Fact]
    public void ExplosionCutsTheMeshIntoPooledFragmentsThatGoBackAfterTheirTime()
    {
        DestructionController controller = null;
        GameObject cube = null;
        Load(() =>
        {
            // 27 target fragments cut the crate into a 3 x 3 x 3 grid of cells; the pool holds 30,
            // so three stay free.
            controller = Controller(30, 27);
            // Fragments time out after one second and shrink as they go.
            controller._fragmentDeactivation = new FragmentDeactivation { _deactivateOptions = EDeactivateOptions.TIME_OUT, _deactivateTimeout = 1f, _fadeoutOptions = EFadeoutOptions.SCALE_DOWN };
            cube = Target("Crate", new Vector3(0f, 0f, 3f), Cubes(2f, Vector3.zero));
        });
        var took = new List<long>();
        controller.Explode(ms => took.Add(ms));
        // Explode works over several frames; up to 10 steps are allowed for its callback.
        Assert.True(EngineHost.StepUntil(() => took.Count > 0, 10));

        Assert.False(cube.activeSelf);
        // A 3x3x3 grid: every cell but the middle one holds some of the surface, all of it between them.
        List<Fragment> fragments = InUse();
        // The 27 cells less the empty middle one.
        Assert.Equal(26, fragments.Count);
        // FindObjectsOfType returns only active objects, so every active fragment must be one the
        // pool has in use.
        Assert.All(Object.FindObjectsOfType<Fragment>(), f => Assert.True(f.inUse));
        // Together the pieces hold exactly the crate's 24 square units, to three places: no
        // surface is lost or doubled, and no cut face adds area.
        Assert.Equal(24f, fragments.Sum(WorldArea), 3);
        foreach (Fragment f in fragments)
        {
            var box = new Bounds(f.transform.TransformPoint(f.meshFilter.sharedMesh.vertices[0]), Vector3.zero);
            foreach (Vector3 p in f.meshFilter.sharedMesh.vertices) box.Encapsulate(f.transform.TransformPoint(p));
            // Each piece fits inside one cell, 2 / 3 = 0.667 wide, and stays within the crate's
            // depth from z = 2 to z = 4, with 0.01 of slack.
            Assert.True(box.size.x < 0.67f && box.size.y < 0.67f && box.size.z < 0.67f && box.min.z > 1.99f && box.max.z < 4.01f);
            // The controller stands at the origin, so a positive dot product means the piece flies
            // away from it.
            Assert.True(Vector3.Dot(f.fragmentRigidbody.velocity, f.transform.position) > 0f);
            // Every piece leaves at the same speed, 300, to two places.
            Assert.Equal(300f, f.fragmentRigidbody.velocity.magnitude, 2);
        }

        // Halfway through the one-second timeout, the scale-down has the piece at about half size.
        EngineHost.StepSeconds(0.5f);
        Assert.InRange(fragments[0].transform.localScale.x, 0.3f, 0.7f);
        // 1.1 s in all: every piece has gone back, and all 30 are free again.
        EngineHost.StepSeconds(0.6f);
        Assert.Empty(InUse());
        Assert.Equal(30, FragmentPool._pInstance.GetAvailableFragments(100).Count);
        // The callback runs once for one Explode call.
        Assert.Single(took);
    }

    [Fact]
    public void OnlyExplodableObjectsInRangeOrGivenTargetsExplode()
    {
        DestructionController controller = null;
        GameObject near = null, far = null, untagged = null, marked = null;
        Load(() =>
        {
            // A radius of 3 reaches Near at distance 2 but not Far at 20; the controller carries a
            // cube mesh of its own, yet it never blows itself up.
            controller = Controller(40, 8, 3f);
            controller.gameObject.AddComponent<MeshFilter>().sharedMesh = Cubes(1f, Vector3.zero);
            controller.gameObject.AddComponent<MeshRenderer>();
            near = Target("Near", new Vector3(0f, 0f, 2f), Cubes(1f, Vector3.zero));
            far = Target("Far", new Vector3(0f, 0f, 20f), Cubes(1f, Vector3.zero));
            untagged = Target("Untagged", new Vector3(0f, 0f, -2f), Cubes(1f, Vector3.zero), "Untagged");
            // Marked carries a DestructionOption but not the Explodable tag.
            marked = Target("Marked", new Vector3(2f, 0f, 0f), Cubes(1f, Vector3.zero), "Untagged");
            marked.AddComponent<DestructionOption>();
        });
        int done = 0;
        controller.Explode(ms => done++);
        EngineHost.StepUntil(() => done == 1, 10);
        Assert.False(near.activeSelf);
        // Out of range, untagged, marked only by an option, or the controller itself: all stay.
        Assert.True(far.activeSelf && untagged.activeSelf && marked.activeSelf && controller.gameObject.activeSelf);

        // Named targets explode whatever their tag.
        controller.Explode(ms => done++, untagged);
        EngineHost.StepUntil(() => done == 2, 10);
        Assert.False(untagged.activeSelf);

        // Without the tag, Marked, which has a DestructionOption, is taken, and it is destroyed
        // rather than hidden.
        controller._dontUseTag = true;
        controller._destroyOriginalObject = true;
        controller.Explode(ms => done++);
        EngineHost.StepUntil(() => done == 3, 10);
        // Object.Destroy takes effect at the end of a frame, so one more step is needed before
        // Unity's null check sees the object gone.
        EngineHost.Step();
        Assert.True(marked == null);
        Assert.True(far.activeSelf && controller.gameObject.activeSelf);
    }

    [Fact]
    public void CrackSplitsIslandsAndLeavesThePiecesInPlace()
    {
        DestructionController controller = null;
        GameObject twin = null;
        Load(() =>
        {
            // One target fragment, so any split comes from the islands alone.
            controller = Controller(5, 1);
            controller._splitMeshIslands = true;
            // Two unit cubes four apart in one mesh make two islands.
            twin = Target("Twin", new Vector3(0f, 0f, 2f), Cubes(1f, new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f)));
        });
        bool done = false;
        controller.Crack(ms => done = true, twin);
        EngineHost.StepUntil(() => done, 10);

        List<Fragment> fragments = InUse().OrderBy(f => f.transform.position.x).ToList();
        Assert.Equal(2, fragments.Count);
        // Each island piece keeps its place: local x of -2 and 2, on the target's z of 2.
        Assert.Equal(new Vector3(-2f, 0f, 2f), fragments[0].transform.position);
        Assert.Equal(new Vector3(2f, 0f, 2f), fragments[1].transform.position);
        // Crack pieces sit still: kinematic, with no velocity.
        Assert.All(fragments, f => Assert.True(f.CrackUsed && f.fragmentRigidbody.isKinematic && f.fragmentRigidbody.velocity == Vector3.zero));
        // Of the pool's 5, two are taken, leaving 3.
        Assert.Equal(3, FragmentPool._pInstance.GetAvailableCrackFragmentsCount());
        // Each piece holds its whole unit cube, 6 square units.
        Assert.All(fragments, f => Assert.Equal(6f, WorldArea(f), 3));
    }

    [Fact]
    public void QueuedExplosionsRunOneAfterAnotherWithinTheFrameBudget()
    {
        DestructionController controller = null;
        GameObject a = null, b = null;
        Load(() =>
        {
            controller = Controller(20, 8);
            // With a budget of zero, three steps finish A but not B, and three more finish B.
            controller._frameBudget = 0f;
            // Fragments get a Rigidbody2D instead of a Rigidbody.
            controller._use2DCollision = true;
            a = Target("A", Vector3.one, Cubes(1f, Vector3.zero));
            b = Target("B", -Vector3.one, Cubes(1f, Vector3.zero));
        });
        var order = new List<string>();
        controller.Explode(ms => order.Add("A"), a);
        controller.Explode(ms => order.Add("B"), b);
        EngineHost.Step(3);
        Assert.Equal(new[] { "A" }, order);
        Assert.True(b.activeSelf);
        EngineHost.Step(3);
        Assert.Equal(new[] { "A", "B" }, order);
        Assert.False(b.activeSelf);
        // The 2D dot uses x and y only; each piece flies away from the origin, where the
        // controller stands.
        Assert.All(InUse(), f => Assert.True(f.fragmentRigidbody == null && Vector2.Dot(f.fragmentRigidbody2D.velocity, f.transform.position) > 0f));
    }

    [Fact]
    public void ImpactSoundsAreCappedAndEndAfterTheirTimeout()
    {
        DestructionController controller = null;
        GameObject spark = EngineHost.CreatePrefab("Spark");
        Load(() =>
        {
            controller = Controller(20, 8);
            // Every impact may play (a chance of 100), but at most two emitters exist at once, and
            // each lasts 0.5 s.
            controller._fragmentSFX = new FragmentSFX { _fragmentEmitter = spark, _chanceToPlay = 100, _mixMultipleSounds = true, _emitersMax = 2, _particleTimeout = 0.5f };
            Target("Crate", new Vector3(0f, 0f, 3f), Cubes(2f, Vector3.zero));
            // A slab at y = -1, where the crate's bottom lies, gives the pieces something to hit.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.transform.position = new Vector3(0f, -1f, 3f);
            ground.size = new Vector3(10f, 0.2f, 10f);
        });
        bool done = false;
        controller.Explode(ms => done = true);
        EngineHost.StepUntil(() => done, 10);
        EngineHost.Step();
        // Instantiate names its copies with (Clone), so this counts live emitters: capped at two.
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Spark(Clone)"));
        EngineHost.StepSeconds(0.6f);
        // All gone once their 0.5 s timeout has passed.
        Assert.Equal(0, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Spark(Clone)"));
    }

    [Fact]
    public void SlowMotionEndsWhenTurnedOff()
    {
        var slow = new GameObject("Slow").AddComponent<DestructionSlowMotion>();
        slow.EnableSlowMotion(true);
        EngineHost.Step();
        // Slow motion sets the time scale to 0.01 within one frame; turning it off gives back 1.
        Assert.Equal(0.01f, Time.timeScale);
        slow.EnableSlowMotion(false);
        EngineHost.Step();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheContourFindsEveryWireWholeAndItsBufferCountsEachKey()
    {
        // Midpoint k sits at (k, 0, 0), so the keys run 0 to 7 in the order first seen; a second
        // sighting gives the previous id (midpoint 1's is 0) and the next midpoint.
        var contour = new Contour();
        // Sized for 4, while eight midpoints follow.
        contour.AllocateBuffers(4);
        void Add(int key, int id0, int next) { contour.AddTriangle(key, id0, next, new Vector3(key, 0f, 0f), new Vector3(key, 0f, 0f)); }
        // In the expected wires, each first id is paired with the next from that midpoint's latest
        // sighting: midpoint 2 is seen first with next 9 and later with next 1, and it shows as
        // 102>1.
        Add(0, 100, 2); Add(1, 101, 9); Add(2, 102, 9); Add(3, 103, 5); Add(4, 104, 9); Add(5, 105, 9);
        Add(1, 0, 4); Add(2, 6, 1); Add(4, 7, 11); Add(5, 8, 10);
        // A wire that comes back to its start.
        Add(6, 106, 7); Add(7, 107, 9); Add(7, 9, 6);

        // The first wire runs 0, 2, 1, 4 and stops at 11, which no midpoint has; the second runs
        // 3, 5 and stops at 10.
        Assert.True(contour.FindContours());
        Assert.Equal(new[] { "100>2 102>1 101>4 104>11", "103>5 105>10", "106>7 107>6" },
            contour._contour.Select(w => string.Join(" ", w.Select(e => e.Key + ">" + e.Value))));

        // Capacity 4. Values come back in key order, the later write to key 2 replaces the earlier
        // one, and the unset key 1 is left out.
        var buffer = new ArrayDictionary<int>(4);
        buffer[2] = 20;
        buffer.Add(0, 10);
        buffer[2] = 21;
        Assert.Equal(new[] { 10, 21 }, buffer.ToArray());
    }
}
