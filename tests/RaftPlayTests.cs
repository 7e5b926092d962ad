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

    /// <summary> A finger goes down at from, drags to to, and stays there for the frames given. </summary>
    private static void Drag(Vector2 from, Vector2 to, int frames)
    {
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        EngineHost.Step();
        Input.SetTouches(new Touch { position = to, phase = TouchPhase.Moved });
        EngineHost.Step(frames);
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
}
