using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The least of the running game that coins, shops and buildings read: a camera, the player, and
/// GameManager's statics (player, raft, helpers) and resource pools, set as its start-up sets them.
/// </summary>
public abstract class SmallGameTest : EngineTest
{
    protected static Player Player;

    private static readonly Dictionary<FieldInfo, object> _before = new Dictionary<FieldInfo, object>();

    protected static void SetGameStatic(string field, object value)
    {
        FieldInfo f = typeof(GameManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
        if (!_before.ContainsKey(f)) _before[f] = f.GetValue(null);
        f.SetValue(null, value);
    }

    /// <summary> GameManager's statics go back as they were, for the tests that follow. </summary>
    public override void Dispose()
    {
        base.Dispose();
        foreach (var pair in _before) pair.Key.SetValue(null, pair.Value);
        _before.Clear();
    }

    /// <summary> Call inside a scene's build; withPools adds a GameManager with a pickup pool per resource. </summary>
    protected static void BuildGame(bool withPools)
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Player = Make<Player>("Player", ("_LineObj", new GameObject("Line")));
        Player.tag = GlobalDefines.TAG_PLAYER;
        new GameObject("Visual").AddComponent<AnimationEvents>().transform.SetParent(Player.transform, false);
        Player.gameObject.AddComponent<BoxCollider>();
        SetGameStatic("_player", Player);
        SetGameStatic("_helpersWithPlayer", new List<CharacterBase>());
        SetGameStatic("_tiles", new Tile[0]);
        if (!withPools) return;
        var pools = new GameManager.ResourceParams[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject prefab = EngineHost.CreatePrefab("Pickup" + i);
            EngineHost.SetField(prefab.AddComponent<ResourcePickup>(), "_resourceType", (GlobalDefines.EResourceType)i);
            pools[i] = new GameManager.ResourceParams { _prefabPool = PrefabPool.New(prefab, null, 0) };
        }
        Make<GameManager>("GameManager", ("_resourceParams", pools));
    }

    protected static int Held(GlobalDefines.EResourceType type) { return ResourceManager.GetResourceAmount(type); }
}
