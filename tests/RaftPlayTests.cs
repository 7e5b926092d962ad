using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing on the raft: walking with the joystick, the wheel and the raft's way, hooking, havens,
/// helpers at work, zombies and combat, and the pools.
/// </summary>
public class RaftPlayTests : GameTest
{
    /// <summary> Plays on until the opening chase is over and the raft is the player's. </summary>
    private static void Play()
    {
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.MOVE_RAFT, 300));
        EngineHost.Step();
    }

    /// <summary> Starts again past the opening level, on a raft that sails (the home raft stays put). </summary>
    private static void StartOnARaft()
    {
        Play();
        RestartOnLevelOne();
        EngineHost.Step();
    }

    [Fact]
    public void ThePlayerWalksTheRaftWithTheJoystick()
    {
        Play();
        Vector3 start = ThePlayer.transform.position;
        Drag(new Vector2(300f, 300f), new Vector2(400f, 300f), 20);
        Vector3 moved = ThePlayer.transform.position - start;
        Assert.True(moved.x > 1f && Mathf.Abs(moved.z) < 0.5f, moved.ToString());
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());

        // Let go, and the player stands still.
        Input.SetTouches();
        EngineHost.Step(2);
        Vector3 stopped = ThePlayer.transform.position;
        EngineHost.Step(10);
        Assert.Equal(stopped, ThePlayer.transform.position);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ThePlayerRunsInTheWheelAndTheRaftSailsCarryingThePlayer()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        Assert.IsNotType<HomeRaft>(raft);
        RaftWheel wheel = EnterTheWheel(raft);
        Chest chest = Object.FindObjectOfType<Chest>();
        Vector3 chestOnRaft = chest.transform.position - raft.transform.position;

        // Base speed and one powered wheel's share; the player stays in the wheel as the raft goes.
        float playerZ = ThePlayer.transform.position.z, raftZ = raft.transform.position.z;
        EngineHost.StepSeconds(3f);
        Assert.True(raft._pIsMoving && wheel._pIsPowered);
        Assert.Equal(5f, raft._pCurrentSpeed, 3);
        Assert.Equal(BehaviourBase.EBehaviour.POWERING_WHEEL, ThePlayer.GetBehaviour());
        Assert.True(raft.transform.position.z - raftZ > 10f);
        Assert.Equal(raft.transform.position.z - raftZ, ThePlayer.transform.position.z - playerZ, 3);
        // The reward chest rides with the tile it was put on.
        Assert.True((chest.transform.position - raft.transform.position - chestOnRaft).magnitude < 0.01f);

        // Pushing the joystick takes the player out, and the raft stops.
        Drag(new Vector2(300f, 300f), new Vector2(300f, 400f), 30);
        Input.SetTouches();
        EngineHost.Step(30);
        Assert.False(raft._pIsMoving || wheel._pIsPowered);
        Assert.Equal(0f, raft._pCurrentSpeed);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ZombiesRiseBoardTheRaftChaseAndBiteThePlayerWhoIsThrownOutOfTheWheel()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        EnterTheWheel(raft);
        Assert.Empty(Object.FindObjectsOfType<Zombie>());
        Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<Zombie>().Any(z => z.GetBehaviour() == BehaviourBase.EBehaviour.ZOMBIE_SPAWN), 60 * 30));
        Assert.True(EngineHost.StepUntil(() => raft._pNumZombiesOnRaft > 0, 60 * 10));
        Zombie zombie = (Zombie)raft._pZombiesOnRaft[0];
        Assert.True(EngineHost.StepUntil(() => zombie.GetBehaviour() == BehaviourBase.EBehaviour.ZOMBIE_ATTACK, 60 * 10));
        Assert.True((zombie.transform.position - ThePlayer.transform.position).magnitude < 3f);
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.EJECT_FROM_WHEEL, 60 * 5));
        Assert.True(ThePlayer._pHealth < 100);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ThePlayerSwingsAtAZombieInReachUntilItDiesAndDropsCoins()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        Assert.True(EngineHost.StepUntil(() => raft._pNumZombiesOnRaft > 0, 60 * 40));
        Zombie zombie = (Zombie)raft._pZombiesOnRaft[0];
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.ATTACK, 60 * 10));
        Assert.Equal(zombie, ThePlayer._pEnemy);
        Assert.True(EngineHost.StepUntil(() => zombie._pHealth < 100, 60));
        GameObject blood = Object.FindObjectsOfType<Transform>().First(t => t.name == "zombieBloodPool(Clone)").gameObject;
        int zombies = ObjectPool._pInstance._pNumZombies;
        Assert.True(EngineHost.StepUntil(() => zombie._pIsDead, 60 * 3));
        Assert.True(EngineHost.StepUntil(() => Object.FindObjectsOfType<Coin>().Length > 0, 60 * 3));
        Assert.DoesNotContain(zombie, raft._pZombiesOnRaft);

        // The dead zombie goes back to its pool, and the next one to rise is taken from it again.
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Equal(zombies - 1, ObjectPool._pInstance._pNumZombies);
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, 60 * 2));
        // The blood of a hit goes back to its pool after its time.
        Assert.True(EngineHost.StepUntil(() => !blood.activeSelf, 60 * 2));
        Assert.True(EngineHost.StepUntil(() => zombie.gameObject.activeSelf, 60 * 40));
        Assert.False(zombie._pIsDead);
        Assert.Equal(100, zombie._pHealth);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SwingsHitNoChaserOfTheOpeningSentBackToItsPool()
    {
        // Chance plays out so that the chasers end the opening within the player's reach.
        Random.InitState(3);
        Restart();
        Play();
        EngineHost.StepSeconds(3f);
        Assert.All(Object.FindObjectsOfType<Zombie>(true).Where(z => !z.gameObject.activeSelf), z => Assert.Equal(100, z._pHealth));
        // The swing at a chaser gone back to the pool ends, so the player walks on.
        Assert.Equal(BehaviourBase.EBehaviour.PLAYER_MOVE_ON_RAFT, ThePlayer.GetBehaviour());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void HitEffectsComeFromThePoolAndGoBackToItOrOnAWeakPhoneAreLowFidelityCopies()
    {
        Play();
        GameObject hit = ObjectPool.AllocateZombieHitPfxFromPool(Vector3.up);
        Assert.Equal("zombieHitPool", hit.name.Replace("(Clone)", ""));
        ObjectPool.ReturnZombieHitPfxToPool(hit, 1f);
        EngineHost.StepSeconds(0.5f);
        Assert.True(hit.activeSelf);
        EngineHost.StepSeconds(1f);
        Assert.True(hit != null && !hit.activeSelf);
        Assert.Same(hit, ObjectPool.AllocateZombieHitPfxFromPool());

        // On a weak phone: a fresh low-fidelity copy, destroyed when given back; effects with no such variant still pool.
        EngineHost.SetField(FidelityFacade._pInstance, "_isForceLowFidelity", true);
        GameObject lowFi = ObjectPool.AllocateZombieHitPfxFromPool(Vector3.up);
        Assert.Equal("LowFidelityZombieHit(Clone)", lowFi.name);
        ObjectPool.ReturnZombieHitPfxToPool(lowFi);
        EngineHost.Step();
        Assert.True(lowFi == null);
        Assert.Equal("impactPfxPool(Clone)", ObjectPool.AllocateImpactPfxFromPool().name);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheRaftDocksAtAHavenAndAHavenLeftBehindGoesWithItsSurvivor()
    {
        StartOnARaft();
        Raft raft = GameManager._pRaft;
        SafeHaven haven = GameManager._pCurrentSafeHaven;
        Assert.NotNull(haven);
        Helper survivor = haven._pHelper;
        Assert.Equal(BehaviourBase.EBehaviour.HELPER_WAITING_TO_BE_SAVED, survivor.GetBehaviour());

        // Sailing, the raft reaches the haven's dock and stops there.
        GameManager.OnRaftMove();
        Assert.True(EngineHost.StepUntil(() => GameManager._pGameState == GameManager.EGameState.SAFE_HAVEN, 60 * 40));
        EngineHost.Step();
        Assert.False(raft._pIsMoving);
        Assert.True(haven.transform.position.z - raft.transform.position.z < 25f);

        // Sailing on without the survivor: once far behind, the haven is removed, survivor and all, and the next lies ahead.
        GameManager.OnRaftMove();
        Assert.Equal(GameManager.EGameState.MOVE_RAFT, GameManager._pGameState);
        Assert.True(EngineHost.StepUntil(() => haven == null, 60 * 80));
        EngineHost.Step();
        Assert.True(survivor == null);
        Assert.True(GameManager._pCurrentSafeHaven.transform.position.z > raft.transform.position.z + 20f);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AtTheRaftsEdgeThePlayerHooksAFloatingResourceAndReelsItIn()
    {
        Play();
        CalmZombies();
        // The player walks to the raft's front right corner, by the resources floating off its side, and stands there.
        Vector3 corner = new Vector3(9f, 0f, 9f);
        Input.SetTouches(new Touch { position = new Vector2(300f, 300f), phase = TouchPhase.Began });
        EngineHost.Step();
        Assert.True(EngineHost.StepUntil(() =>
        {
            Vector3 d = (corner - ThePlayer.transform.position).normalized * 100f;
            Input.SetTouches(new Touch { position = new Vector2(300f + d.x, 300f + d.z), phase = TouchPhase.Moved });
            return ThePlayer.transform.position.x > 6f && ThePlayer.transform.position.z > 6f;
        }, 60 * 10));
        Input.SetTouches();
        GameObject floating = GameObject.Find("Floating WOOD");
        int wood = ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD);
        Assert.True(EngineHost.StepUntil(() => ThePlayer.GetBehaviour() == BehaviourBase.EBehaviour.USE_HOOK, 120));
        Assert.True(ScreenOverlayStopHooking.Instance._pIsShowing);

        // The nearest piece is hooked, reeled in to the player and counted.
        Assert.True(EngineHost.StepUntil(() => ResourceManager.GetResourceAmount(GlobalDefines.EResourceType.WOOD) == wood + 1, 60 * 4));
        Assert.False(floating.activeInHierarchy);
        Assert.Empty(Debug.Errors);
    }
}
