using PrinoLix;
using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
    private static Camera Cam(string name, Vector3 position, float fov)
    {
        Camera camera = new GameObject(name).AddComponent<Camera>();
        camera.transform.position = position;
        camera.fieldOfView = fov;
        return camera;
    }

    [Fact]
    public void TheBlendCameraEasesToEachNewTargetFromWhereItIs()
    {
        Camera output = null, a = null, b = null;
        Load(() =>
        {
            output = Cam("Output", Vector3.zero, 60f);
            a = Cam("A", new Vector3(10f, 0f, 0f), 30f);
            b = Cam("B", new Vector3(10f, 10f, 0f), 90f);
        });
        var blend = new CameraBlend(output);

        // The default blend: one second, eased in and out, so halfway at half time.
        blend.Update(a, 0.5f);
        Assert.Equal(5f, output.transform.position.x, 3);
        Assert.Equal(45f, output.fieldOfView, 3);
        blend.Update(a, 0.5f);
        Assert.Equal(a.transform.position, output.transform.position);

        // A new target starts a new blend from the output's place.
        blend.Update(b, 0.25f);
        Assert.Equal(10f * Easing.Ease(Easing.EaseType.SINE_IN_OUT, 0.25f), output.transform.position.y, 3);
        blend.Update(b, 0.75f);
        Assert.Equal(b.transform.position, output.transform.position);
        Assert.Equal(90f, output.fieldOfView, 3);

        // Settings of the caller's own: linear over two seconds, with a call at the end.
        bool done = false;
        blend.Setup(new CameraSetup { _pDuration = 2f, _pEaseType = Easing.EaseType.LINEAR, _pOnComplete = () => done = true });
        blend.Update(a, 1f);
        Assert.Equal(new Vector3(10f, 5f, 0f), output.transform.position);
        Assert.Equal(60f, output.fieldOfView, 3);
        Assert.False(done);
        blend.Update(a, 1f);
        Assert.Equal(a.transform.position, output.transform.position);
        Assert.True(done);

        // Set up before its first target: the caller's settings hold, and the end is told once.
        int calls = 0;
        var own = new CameraBlend(output);
        own.Setup(new CameraSetup { _pDuration = 2f, _pEaseType = Easing.EaseType.LINEAR, _pOnComplete = () => calls++ });
        own.Update(b, 1f);
        Assert.Equal(new Vector3(10f, 5f, 0f), output.transform.position);
        for (int i = 0; i < 4; i++) own.Update(b, 1f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void AViewPointMeetsAPlaneOnlyInFrontOfTheCamera()
    {
        Camera camera = null;
        Load(() => camera = Cam("Camera", new Vector3(0f, 10f, 0f), 60f));
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

        Assert.True(CameraUtils.ViewToWorldPositionOnPlane(camera, new Vector2(0.5f, 0.5f), new Plane(Vector3.up, Vector3.zero), out Vector3 centre));
        Assert.Equal(Vector3.zero, centre);
        Assert.True(CameraUtils.ViewToWorldPositionOnPlane(camera, new Vector2(1f, 0.5f), new Plane(Vector3.up, Vector3.zero), out Vector3 edge));
        Assert.Equal(10f * Mathf.Tan(30f * Mathf.Deg2Rad) * camera.aspect, edge.x, 3);

        Assert.False(CameraUtils.ViewToWorldPositionOnPlane(camera, new Vector2(0.5f, 0.5f), new Plane(Vector3.up, new Vector3(0f, 20f, 0f)), out Vector3 behind));
        Assert.Equal(Vector3.zero, behind);
    }

    [Fact]
    public void AFlatMeshCoversWholeQuadsAndAnEmptySizeGivesAnEmptyMesh()
    {
        var parameters = new FlatMeshCreator.MeshParameters
        {
            _meshSize = new Vector2(250f, 100f), _quadSize = new Vector2(100f, 100f), _textureSize = new Vector2(512f, 512f),
            _xAxis = Vector3.right, _yAxis = Vector3.up
        };
        Mesh mesh = FlatMeshCreator.CreateMesh(parameters, out Vector2Int res);
        Assert.Equal((300, 100), (res.x, res.y));
        Assert.Equal(12, mesh.vertexCount);
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.GetIndices(0)[..6]);
        Assert.Equal(18, mesh.GetIndices(0).Length);
        // Side by side over the 300 wide mesh, centred on the origin.
        Assert.Equal(new[] { -150f, -50f, -50f, 50f, 50f, 150f }, System.Array.ConvertAll(new[] { 0, 1, 4, 5, 8, 9 }, i => mesh.vertices[i].x));
        // With no texture size the quads share out the whole texture, a third each.
        parameters._textureSize = Vector2.zero;
        mesh = FlatMeshCreator.CreateMesh(parameters, out res);
        Assert.Equal(new[] { 0f, 0.3333f, 0.3333f, 0.6667f, 0.6667f, 1f }, System.Array.ConvertAll(new[] { 0, 1, 4, 5, 8, 9 }, i => (float)System.Math.Round(mesh.uv[i].x, 4)));

        parameters._meshSize = new Vector2(0f, 100f);
        mesh = FlatMeshCreator.CreateMesh(parameters, out res);
        Assert.Equal((0, 0, 0), (res.x, res.y, mesh.vertexCount));
    }
}

/// <summary> The game's cameras in the first scene, as the player switches between them. </summary>
public class CameraInPlayTests : GameTest
{
    [Fact]
    public void AfterAHookTheFollowCameraIsLiveAgainAndTheRaftAndPropsAreInViewThatItCulled()
    {
        CalmZombies();
        SkipOpening();
        EngineHost.Step();
        Cinemachine.CinemachineVirtualCamera follow = GameManager._pInstance._pCameraParams_Follow._virtualCamera;
        Camera camera = GameManager._pMainCamera;
        Renderer[] props = { GameObject.Find("Rock").GetComponentInChildren<Renderer>(), GameObject.Find("Palm").GetComponentInChildren<Renderer>() };

        // Standing still at the raft's edge, the player hooks: the hook camera is live, looking away from the props.
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.USE_HOOK, 120));
        EngineHost.Step(2);
        Assert.NotEqual(follow.transform.position, camera.transform.position);
        Assert.DoesNotContain(props, p => p.enabled);

        // Pushing the joystick ends the hook: the follow camera is live again and the raft's tiles are seen.
        Input.SetTouches(new Touch { position = new Vector2(300f, 300f), phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { position = new Vector2(400f, 300f), phase = TouchPhase.Moved });
        EngineHost.Step(5);
        Input.SetTouches();
        EngineHost.Step(3);
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());
        Assert.Equal(follow.transform.position, camera.transform.position);
        Assert.True(TileOf("R_0_0")._pIsVisible && TileOf("R_1_0")._pIsVisible);
        Assert.All(props, p => Assert.True(p.enabled));
        Assert.Empty(Debug.Errors);
    }
}
