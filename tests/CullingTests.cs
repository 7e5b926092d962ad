using UnityEngine;
using Xunit;

public class CullingTests : EngineTest
{
    /// <summary> A moving prop, as Tile is: its box is tested against the view each frame. </summary>
    private class Mover : MonoBehaviour, CullingGroupManager.IDynamicMember
    {
        public int Shown, Hidden;
        public Bounds _pBounds { get { return new Bounds(transform.position, Vector3.one); } }
        public bool _pIsVisible { get; set; }
        public bool _pWasVisible { get; set; }
        public void RegisterCullingMember() { CullingGroupManager.I.RegisterDynamicMember(this, 1); }
        public void UnRegisterCullingMember() { CullingGroupManager.I.UnRegisterDynamicMember(this); }
        public void OnVisible() { Shown++; }
        public void OnInvisible() { Hidden++; }
    }

    private static Renderer Prop(string name, float z)
    {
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
            if (withCamera) camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("CullingGroupManager").AddComponent<CullingGroupManager>();
            for (int i = 1; i < props.Length; i++) Prop("Prop" + i, props[i]);
        });
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        EngineHost.Step();
        return camera;
    }

    [Fact]
    public void OffScreenPropsAreCulledAndComeBackWhenSeen()
    {
        Camera camera = Scene(true, 10f, -10f);
        Renderer ahead = GameObject.Find("First art").GetComponent<Renderer>();
        Renderer behind = GameObject.Find("Prop1 art").GetComponent<Renderer>();
        Assert.True(ahead.enabled && behind.enabled);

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
    public void MovingMembersAreTestedEachFrameUntilTheyLeave()
    {
        Scene(true, 10f);
        Mover mover = Make<Mover>("Mover");
        mover.transform.position = new Vector3(0f, 0f, 5f);
        mover.RegisterCullingMember();
        EngineHost.Step();
        Assert.Equal((1, 0), (mover.Shown, mover.Hidden));

        mover.transform.position = new Vector3(0f, 0f, -5f);
        EngineHost.Step();
        Assert.Equal((1, 1), (mover.Shown, mover.Hidden));

        mover.UnRegisterCullingMember();
        mover.transform.position = new Vector3(0f, 0f, 5f);
        EngineHost.Step(2);
        Assert.Equal((1, 1), (mover.Shown, mover.Hidden));
    }

    [Fact]
    public void WithoutACameraTheStartUpStillFinishesAndNothingIsCulled()
    {
        Scene(false, 10f);
        EngineHost.Step(3);
        Assert.True(GameObject.Find("First art").GetComponent<Renderer>().enabled);
        Assert.Empty(Debug.Errors);
    }
}
