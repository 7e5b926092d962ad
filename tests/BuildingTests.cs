/*
 * Covers the raft's resource buildings: farms that loosen pickups when hit, trees and a tree farm
 * that give wood, a claw and magnet that gather while the raft moves, and traps that kill zombies.
 * Each test builds its scene inside Load, sets private parts by name through EngineHost.SetField,
 * steps simulated time and checks held resources, waiting pickups and saved PlayerPrefs. Save keys
 * join a tile's id and a building suffix, such as "m1_magnet", so a later building on a tile with
 * the same id reads back that state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using R = GlobalDefines.EResourceType;

public class BuildingTests : SmallGameTest
{
    private static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the child at its parent's local origin rather than at its old world
        // position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary> A building on a raft tile of the id (its save key), as TileSpawner puts it there. </summary>
    private static T OnTile<T>(string id, float x, params (string, object)[] fields) where T : Component
    {
        Tile tile = Make<Tile>(id, ("_id", id), ("_tileType", TileSpawner.TileType.Claw));
        tile.transform.position = new Vector3(x, 0f, 0f);
        GameObject building = Child(tile, typeof(T).Name);
        // The object stays inactive while fields are set, so the component's Awake and OnEnable
        // run only on reactivation, after the values are in place.
        building.SetActive(false);
        T component = building.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(component, field, value);
        building.SetActive(true);
        return component;
    }

    /// <summary> A helper on the raft; inside a scene's build. </summary>
    private static Helper MakeHelper()
    {
        Helper helper = Make<Helper>("Helper", ("_moveSpeed", 4f));
        helper.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
        Child(helper, "Body").AddComponent<Animator>();
        return helper;
    }

    /// <summary> Sets the helper to work the tile under the building, as HelperAssigner does. </summary>
    private static void Assign(Helper helper, Component building, BehaviourBase.EBehaviour job)
    {
        helper.OnAssignedWorkTile(building.GetComponentInParent<Tile>());
        // The helper and the building's position are the behaviour's arguments; the test fails if
        // the behaviour refuses to start.
        Assert.True(helper.TryStartBehaviour(job, new object[] { helper, building.transform.position }));
    }

    /// <summary>
    /// Only pickups whose _pIsSpawned flag is set count as waiting.
    /// </summary>
    private static List<ResourcePickup> Waiting() { return Object.FindObjectsOfType<ResourcePickup>().Where(p => p._pIsSpawned).ToList(); }

    [Fact]
    public void HitsOnFarmsLoosenPickupsUpToCapacityThatFlyToThePlayer()
    {
        WoodFarm wood = null;
        MetalFarm metal = null;
        Helper helper = null;
        Load(() =>
        {
            BuildGame(true);
            helper = MakeHelper();
            wood = OnTile<WoodFarm>("w1", 6f, ("_capacity", 3));
            metal = Make<MetalFarm>("Metal farm", ("_capacity", 2));
            foreach (Component farm in new Component[] { wood, metal })
            {
                farm.transform.position = new Vector3(6f, 0f, 0f);
                GameObject dust = Child(farm, "Dust");
                Child(dust.transform, "Puff");
                EngineHost.SetField(farm, "_react", Child(farm, "Art").AddComponent<ReactBounce>());
                EngineHost.SetField(farm, "_leaves", Child(farm, "Leaves"));
                EngineHost.SetField(farm, "_dust", dust);
            }
        });

        // A helper's chops: each loosens a piece of wood that flies to the player, while the farm lasts.
        Assign(helper, wood, BehaviourBase.EBehaviour.HELPER_WORK_WOOD_FARM);
        // The wood farm's capacity is 3, so exactly 3 held wood and a full farm after 25 seconds
        // of chopping show that loosening stops at capacity.
        EngineHost.StepSeconds(25f);
        Assert.Equal(3, Held(R.WOOD));
        Assert.True(wood._pIsFull);

        // Metal waits on the farm, at most its capacity, until a hit sends it.
        for (int i = 0; i < 3; i++) metal.TakeHit();
        // Three hits on a farm of capacity 2 leave only 2 pickups waiting; a forced hit then sends
        // them all to the player within a second.
        Assert.Equal(2, metal._pResourcePickupsCollected.Count);
        Assert.True(metal._pIsFull);
        metal.TakeHit(true);
        EngineHost.StepSeconds(1f);
        Assert.Equal(2, Held(R.METAL));
        Assert.False(metal._pHasPickups);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ATreeGivesWoodOnceWhenRunIntoAtMostAtTheDropRateAndATreeFarmDropsWoodInTurn()
    {
        // nextDropTime is static and shared by every tree, so it is cleared to keep an earlier
        // test's drop from holding back this one.
        Tree.nextDropTime = 0f;
        var trees = new Tree[2];
        TreeWoodSpawner farm = null;
        Load(() =>
        {
            BuildGame(true);
            for (int i = 0; i < 2; i++)
            {
                trees[i] = Make<Tree>("Tree" + i);
                trees[i].transform.position = new Vector3(5f + 5f * i, 0f, 0f);
                trees[i].gameObject.AddComponent<BoxCollider>().isTrigger = true;
            }
            farm = Make<TreeWoodSpawner>("Tree farm");
            farm.transform.position = new Vector3(0f, 0f, 20f);
            EngineHost.SetField(farm, "_react", Child(farm, "Art").AddComponent<ReactBounce>());
            EngineHost.SetField(farm, "_leaves", Child(farm, "Leaves"));
        });
        SetGameStatic("_gameState", GameManager.EGameState.MOVE_RAFT);
        farm.Initialise();
        // The player touches tree 0 at x=5, leaves, touches it again, then reaches tree 1 at x=10,
        // two frames apart: only 1 wood comes, since a tree gives once and the drop rate blocks
        // tree 1 so soon after.
        foreach (float x in new[] { 5f, 0f, 5f, 10f })
        {
            Player.transform.position = new Vector3(x, 0f, 0f);
            EngineHost.Step(2);
        }
        Assert.Equal(1, Held(R.WOOD));
        EngineHost.StepSeconds(10f);
        Player.transform.position = Vector3.zero;
        EngineHost.Step(2);
        // Ten seconds later the rate allows another drop, and tree 1 has given nothing yet, which
        // brings wood to 2.
        Player.transform.position = new Vector3(10f, 0f, 0f);
        EngineHost.Step(2);
        Assert.Equal(2, Held(R.WOOD));

        // The farm has dropped one piece in front of it and drops no more until it is taken.
        EngineHost.StepSeconds(12f);
        ResourcePickup dropped = Assert.Single(Waiting());
        // The farm at z=20 drops its piece at z=21.5 and drops another only after this one is
        // taken.
        Assert.Equal(new Vector3(0f, 0f, 21.5f), dropped.transform.position);
        Player.transform.position = dropped.transform.position;
        EngineHost.Step(2);
        Assert.Equal(3, Held(R.WOOD));
        Assert.Empty(Waiting());
        Player.transform.position = Vector3.zero;
        EngineHost.StepSeconds(10f);
        Assert.Single(Waiting());
    }

    [Fact]
    public void WhileTheRaftMovesTheClawAndMagnetGatherUpToCapacityAndKeepWhatTheyHold()
    {
        Claw claw = null;
        Magnet magnet = null;
        Raft raft = null;
        Load(() =>
        {
            BuildGame(true);
            raft = Make<Raft>("Raft", ("_boardingCap", new Raft.ZombieBoardingCap[0]));
            // Rope is the only resource item, so every catch is rope and the counts below are
            // exact.
            claw = OnTile<Claw>("c1", 10f, ("_capacity", 2), ("_resourceItems", new[] { new Claw.ResourceItem { _resourceType = R.ROPE, _chance = 1 } }));
            foreach (string part in new[] { "_resourceCarryPoint", "_notification", "_animator" })
                EngineHost.SetField(claw, part, part == "_notification" ? (object)Child(claw, part) : part == "_animator" ? Child(claw, part).AddComponent<Animator>() : Child(claw, part).transform);
            magnet = OnTile<Magnet>("m1", 20f, ("_capacity", 2));
            EngineHost.SetField(magnet, "_metalAttractPoint", Child(magnet, "Point").transform);
            EngineHost.SetField(magnet, "_rotatorBase", Child(magnet, "Rotator").transform);
        });
        SetGameStatic("_raft", raft);
        Helper helper = Make<Helper>("Helper", ("_workTile", claw.GetComponentInParent<Tile>()));
        GameManager._pHelpersOnRaft.Add(helper);
        claw.Initialise();
        magnet.Initialise();
        // Nothing is gathered before raft.Move, however long the steps.
        EngineHost.StepSeconds(10f);
        Assert.Empty(Waiting());

        raft.Move();
        EngineHost.StepSeconds(9.5f);
        Assert.Equal((1, 1), (claw._pResourcePickupsCollected.Count, magnet._pResourcePickupsCollected.Count));
        Assert.Equal(magnet.transform.position, magnet._pResourcePickupsCollected[0].transform.position);
        EngineHost.StepSeconds(20f);
        Assert.True(claw._pIsFull && magnet._pIsFull);
        Assert.True(claw.transform.Find("_notification").gameObject.activeSelf);
        Assert.Equal(4, Waiting().Count);
        // Each building saves its held count: the claw's key adds the resource type's number to
        // "c1_claw", and the magnet's key is "m1_magnet".
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("c1_claw" + (int)R.ROPE), PlayerPrefs.GetInt("m1_magnet")));

        // The magnet of a later run takes back what this one held.
        Magnet next = OnTile<Magnet>("m1", 30f, ("_capacity", 2), ("_metalAttractPoint", new GameObject("P").transform), ("_rotatorBase", new GameObject("R").transform));
        // The tile id is again m1, so the new magnet reads the 2 saved pickups back.
        next.Initialise();
        Assert.Equal(2, next._pResourcePickupsCollected.Count);

        Player.transform.position = claw.transform.position;
        EngineHost.Step(2);
        Assert.Equal(2, Held(R.ROPE));
        // Collecting the claw's rope clears its saved count to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("c1_claw" + (int)R.ROPE));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void APrimedTrapKillsTheZombieThatWalksInAndStaysSprungUntilPrimedAgain()
    {
        HBDTrap spikes = null;
        LeafPile pile = null;
        Helper helper = null;
        Load(() =>
        {
            BuildGame(false);
            Make<ObjectPool>("ObjectPool");
            helper = MakeHelper();
            spikes = OnTile<HBDTrap>("t1", 10f);
            EngineHost.SetField(spikes, "_spikes", Child(spikes, "Spikes"));
            pile = OnTile<LeafPile>("t2", 20f);
            EngineHost.SetField(pile, "_leaves", Child(pile, "Leaves"));
            foreach (Component trap in new Component[] { spikes, pile }) trap.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        });
        spikes.Initialise();
        pile.Initialise();
        // Spawns a tagged zombie with a collider at x and steps two frames so a trap's trigger
        // there can act on it.
        Zombie Walk(float x)
        {
            Zombie zombie = Make<Zombie>("Zombie");
            zombie.tag = GlobalDefines.TAG_ZOMBIE;
            zombie.gameObject.AddComponent<BoxCollider>();
            zombie.transform.position = new Vector3(x, 0f, 0f);
            EngineHost.Step(2);
            return zombie;
        }

        Assert.False(Walk(10f)._pIsDead);

        // A helper set to work the spikes walks up beside them and primes them, as assigned.
        Assign(helper, spikes, BehaviourBase.EBehaviour.HELPER_RESET_HBD_TRAP);
        // At 4 seconds the helper has not yet primed the spikes; by 9 it has, and it saves 1 under
        // "t1_hbd".
        EngineHost.StepSeconds(4f);
        Assert.False(spikes._pPileTrapSet);
        EngineHost.StepSeconds(5f);
        Assert.True(spikes._pPileTrapSet);
        Assert.Equal(1, PlayerPrefs.GetInt("t1_hbd"));
        pile.PrimeTrap();
        Assert.True(pile.transform.Find("Leaves").gameObject.activeSelf);
        Assert.True(Walk(10f)._pIsDead);
        Assert.True(Walk(20f)._pIsDead);
        // Each trap kills once: it is sprung after a kill, the pile hides its leaves and saves 0,
        // and the next zombies live.
        Assert.False(spikes._pPileTrapSet || pile._pPileTrapSet);
        Assert.False(pile.transform.Find("Leaves").gameObject.activeSelf);
        Assert.False(Walk(10f)._pIsDead);
        Assert.False(Walk(20f)._pIsDead);
        Assert.Equal(0, PlayerPrefs.GetInt("t2_leafpile", -1));

        // Spikes of a later run come back sprung, as saved.
        HBDTrap next = OnTile<HBDTrap>("t1", 30f, ("_spikes", new GameObject("S")));
        next.Initialise();
        Assert.False(next._pPileTrapSet);

        // The helper primes the sprung spikes again after a while.
        EngineHost.StepSeconds(2.5f);
        // The still-assigned helper primes the sprung spikes again within 2.5 seconds.
        Assert.True(Walk(10f)._pIsDead);
        Assert.Empty(Debug.Errors);
    }
}
