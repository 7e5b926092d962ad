/*
 * Checks how the game decides on low fidelity from the device's processor count, memory and
 * graphics memory. It then checks what changes: components turned off, game objects swapped,
 * materials swapped through a look-up table, camera range, frame rate and quality level. SetDevice
 * writes the stats the facade reads, and Dispose puts them back. MakeFacade builds the start-up
 * manager with FidelityFacade as its target. FidelityInPlayTests makes the same check in the
 * game's own scene, restarting it after the stats change.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FidelityTests : EngineTest
{
    /// <summary>
    /// The host's stats at construction, restored in Dispose so that a weak device does not carry
    /// into the next test.
    /// </summary>
    private readonly int _cpus = SystemInfo.processorCount, _ram = SystemInfo.systemMemorySize, _vram = SystemInfo.graphicsMemorySize;

    public override void Dispose()
    {
        SetDevice(_cpus, _ram, _vram);
        // Level 3 is the level the strong-device test expects to stay.
        QualitySettings.SetQualityLevel(3);
        base.Dispose();
    }

    private static void SetDevice(int cpus, int ram, int vram)
    {
        SystemInfo.processorCount = cpus;
        SystemInfo.systemMemorySize = ram;
        SystemInfo.graphicsMemorySize = vram;
    }

    /// <summary> The start-up manager and FidelityFacade as a start-up target, as the first scene holds them. </summary>
    private static FidelityFacade MakeFacade(params (string, object)[] fields)
    {
        new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
        FidelityFacade facade = Make<FidelityFacade>("FidelityFacade", fields);
        // The proxy's private _targetScript points at the facade, making the facade a start-up
        // target.
        EngineHost.SetField(facade.gameObject.AddComponent<InitialisationProxy>(), "_targetScript", facade);
        return facade;
    }

    private static MeshRenderer MakeRenderer(string name, Transform parent, params Material[] materials)
    {
        MeshRenderer renderer = new GameObject(name).AddComponent<MeshRenderer>();
        renderer.transform.SetParent(parent, false);
        renderer.sharedMaterials = materials;
        return renderer;
    }

    /// <summary> Inside a scene load, so that the fields are set before it wakes. </summary>
    private static void MakeSwap(MeshRenderer renderer, Material lowFi, Material specific, bool children = false)
    {
        var swap = renderer.gameObject.AddComponent<LowFidelityMaterialSwap>();
        EngineHost.SetField(swap, "_lowFiMaterial", lowFi);
        EngineHost.SetField(swap, "_specificNormalMaterial", specific);
        EngineHost.SetField(swap, "_affectChildren", children);
    }

    private static void RegisterLookUp(params Material[] normalThenLowFi)
    {
        var table = ScriptableObject.CreateInstance<LowFidelityMaterialLookUp>();
        // Pairs run normal, then low fidelity; an odd last material is dropped by the integer
        // division.
        var rows = new LowFidelityMaterialLookUp.Row[normalThenLowFi.Length / 2];
        for (int i = 0; i < rows.Length; i++) rows[i] = new LowFidelityMaterialLookUp.Row { _normalMaterial = normalThenLowFi[2 * i], _loFiMaterial = normalThenLowFi[2 * i + 1] };
        EngineHost.SetField(table, "_rows", rows);
        Resources.Register("LowFidelityMaterialLookUp", table);
    }

    [Fact]
    public void WeakPhoneGetsTheLowFidelitySet()
    {
        SetDevice(2, 1024, 256);
        // Null shaders: only each material's identity matters.
        Material wood = new Material((Shader)null), woodLo = new Material((Shader)null), rope = new Material((Shader)null);
        RegisterLookUp(wood, woodLo);
        Camera camera = null;
        Image effect = null;
        GameObject full = null, lowFi = null;
        MeshRenderer raft = null;
        Load(() =>
        {
            // The quality level used on low fidelity is chosen by its name, Low.
            MakeFacade(("_lowFidelityQuality", "Low"));
            camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            effect = new GameObject("Splash").AddComponent<Image>();
            Make<DeactivateOnLowFidelity>("Effects", ("_components", new MonoBehaviour[] { effect }));
            full = new GameObject("Palm");
            lowFi = new GameObject("PalmLow");
            lowFi.SetActive(false);
            var swapGO = new GameObject("PalmSwap").AddComponent<SwapGameObjectOnLowFidelity>();
            swapGO.originalGO = full;
            swapGO.lowFiGO = lowFi;
            raft = MakeRenderer("Raft", null, wood, rope);
            // No low-fidelity or specific material is set, so the table maps wood to woodLo and
            // leaves rope alone.
            MakeSwap(raft, null, null);
        });
        // Start-up must finish within 10 frames.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));

        Assert.True(FidelityFacade._pInstance._pIsLowFidelity);
        Assert.False(effect.enabled);
        Assert.False(full.activeSelf);
        Assert.True(lowFi.activeSelf);
        Assert.Equal(new[] { woodLo, rope }, raft.sharedMaterials);
        // Low fidelity shortens the camera's far clip to 150 and sets the target frame rate to
        // 300.
        Assert.Equal(150f, camera.farClipPlane);
        Assert.Equal(300, Application.targetFrameRate);
        Assert.Equal("Low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.Empty(Debug.Errors);
    }

    private bool IsLow(RuntimePlatform platform, int cpus, int ram, int vram, bool force = false, System.Action build = null)
    {
        // A fresh host on each call, so the previous facade and its decision are gone.
        EngineHost.Reset();
        Application.platform = platform;
        SetDevice(cpus, ram, vram);
        Load(() => { MakeFacade(("_isForceLowFidelity", force)); build?.Invoke(); });
        // Two frames are enough for the facade to decide.
        EngineHost.Step(2);
        return FidelityFacade._pInstance._pIsLowFidelity;
    }

    [Fact]
    public void ScoreIsTheWeakestStatFromThePlatformsTableAndTheThresholdIsLow()
    {
        // A strong device keeps its materials, camera range and quality.
        Material stone = new Material((Shader)null), stoneLo = new Material((Shader)null);
        Camera camera = null;
        MeshRenderer rock = null;
        // A strong Android device: the table, camera and swap are built, but nothing is changed.
        Assert.False(IsLow(RuntimePlatform.Android, 8, 4096, 1024, build: () =>
        {
            RegisterLookUp(stone, stoneLo);
            camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            MakeSwap(rock = MakeRenderer("Rock", null, stone), null, null);
        }));
        Assert.Equal(new[] { stone }, rock.sharedMaterials);
        // 1000 is Unity's default far clip, left as it was.
        Assert.Equal(1000f, camera.farClipPlane);
        Assert.Equal(3, QualitySettings.GetQualityLevel());

        // Halving the graphics memory alone to 512 makes the device low: the weakest stat decides.
        Assert.True(IsLow(RuntimePlatform.Android, 8, 4096, 512));
        Assert.True(IsLow(RuntimePlatform.Android, 4, 2048, 512));
        // The same stats count as low on Android and not on iPhone, so each platform scores by its
        // own table.
        Assert.True(IsLow(RuntimePlatform.Android, 6, 3072, 1024));
        Assert.False(IsLow(RuntimePlatform.IPhonePlayer, 6, 3072, 1024));
        // Even the weakest stats are not low on Windows.
        Assert.False(IsLow(RuntimePlatform.WindowsPlayer, 1, 512, 128));
        // Forcing overrides a strong device.
        Assert.True(IsLow(RuntimePlatform.Android, 8, 8192, 4096, force: true));
    }

    [Fact]
    public void MaterialSwapUsesTheSetMaterialOrTheTableLimitedToTheNamedMaterialAndOptionallyChildren()
    {
        // Weak stats, so every swap in this test runs.
        SetDevice(1, 512, 128);
        Material a = new Material((Shader)null), aLo = new Material((Shader)null), b = new Material((Shader)null), bLo = new Material((Shader)null), lo = new Material((Shader)null);
        RegisterLookUp(a, aLo, b, bLo);
        MeshRenderer all = null, specific = null, specificLookUp = null, parent = null, child = null, unmapped = null;
        Load(() =>
        {
            MakeFacade();
            MakeSwap(all = MakeRenderer("All", null, a, b), lo, null);
            MakeSwap(specific = MakeRenderer("Specific", null, a, b), lo, b);
            MakeSwap(specificLookUp = MakeRenderer("SpecificLookUp", null, a, b), null, a);
            parent = MakeRenderer("Parent", null, a);
            child = MakeRenderer("Child", parent.transform, b);
            MakeSwap(parent, null, null, children: true);
            MakeSwap(unmapped = MakeRenderer("Unmapped", null, lo), null, null);
        });

        // A set low-fidelity material replaces every slot.
        Assert.Equal(new[] { lo, lo }, all.sharedMaterials);
        // With a specific material named, only that material's slot changes.
        Assert.Equal(new[] { a, lo }, specific.sharedMaterials);
        // With no set material, the table supplies a's partner, for the named a only.
        Assert.Equal(new[] { aLo, b }, specificLookUp.sharedMaterials);
        Assert.Equal(new[] { aLo }, parent.sharedMaterials);
        // The child is swapped too, because _affectChildren is on.
        Assert.Equal(new[] { bLo }, child.sharedMaterials);
        // A material missing from the table stays.
        Assert.Equal(new[] { lo }, unmapped.sharedMaterials);
    }
}

/// <summary> The device's fidelity in the program's own scene. </summary>
public class FidelityInPlayTests : GameTest
{
    private readonly int _cpus = SystemInfo.processorCount, _ram = SystemInfo.systemMemorySize, _vram = SystemInfo.graphicsMemorySize;

    public override void Dispose()
    {
        (SystemInfo.processorCount, SystemInfo.systemMemorySize, SystemInfo.graphicsMemorySize) = (_cpus, _ram, _vram);
        QualitySettings.SetQualityLevel(3);
        base.Dispose();
    }

    /// <summary>
    /// The palm's low-fidelity child is active only on low fidelity.
    /// </summary>
    private static bool IsPalmLowFidelity() { return GameObject.Find("Palm").transform.Find("VisualLowFidelity").gameObject.activeSelf; }

    private static string RockMaterial() { return GameObject.Find("Rock").GetComponentInChildren<MeshRenderer>().sharedMaterial.name; }

    [Fact]
    public void OnAWeakPhoneTheGamesSceneGetsItsLowFidelitySet()
    {
        // The host's mid-range phone keeps the full set.
        Assert.False(IsPalmLowFidelity());
        Assert.Equal("Rock", RockMaterial());
        // The follow camera's Cinemachine noise component, which carries the camera shake.
        Cinemachine.CinemachineBasicMultiChannelPerlin shake() => GameManager._pInstance._pCameraParams_Follow._virtualCamera.GetComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        Assert.True(shake().enabled);

        // The program started on a weak phone.
        (SystemInfo.processorCount, SystemInfo.systemMemorySize, SystemInfo.graphicsMemorySize) = (2, 1024, 256);
        // Restart runs start-up again with the weak stats, as if the program had started on that
        // phone.
        Restart();
        Assert.Equal("Low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.True(IsPalmLowFidelity());
        // The full-fidelity Visual child is turned off in its place.
        Assert.False(GameObject.Find("Palm").transform.Find("Visual").gameObject.activeSelf);
        Assert.Equal("RockLowFidelity", RockMaterial());
        Assert.False(shake().enabled);
        Assert.Empty(Debug.Errors);
    }
}
