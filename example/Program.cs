using System;
using PrinoLix;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the game's first scene, steps frames (30 a second) until the
/// start-up has finished, then plays on for a while (60 s of game time unless an argument gives the
/// frames in all), printing what the game does, and quits, which saves.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 1800;
        Console.WriteLine("Loading scene " + FirstScene.NAME);
        ScreenFacade._pOnCurrentScreenChanged += () =>
            Console.WriteLine("Screen: " + (ScreenFacade._pInstance._pCurrentScreen != null ? ScreenFacade._pInstance._pCurrentScreen._pScreenName : "none"));
        GameManager._OnGameStateChanged += state => Console.WriteLine("Game state: " + state + " at " + Time.time.ToString("0.0") + " s");
        FirstScene.Load();
        AppOpenCloseEvents._pOnAppOpen += () => Console.WriteLine("App opened" + (AppOpenCloseEvents._pHasAppClosedTime
            ? ", closed for " + AppOpenCloseEvents._pAppClosedTimeSpan.TotalSeconds.ToString("0") + " s" : " for the first time"));
        AppSessionEvents._pOnBeginSession += () => Console.WriteLine("Session began");
        AppSessionEvents._pOnResumeSession += () => Console.WriteLine("Session resumed: " + AppSessionEvents._pAllSessionsLength.ToString("0.0") + " s so far");
        AppSessionEvents._pOnEndSession += () => Console.WriteLine("Session ended: " + AppSessionEvents._pAllSessionsLength.ToString("0.0") + " s in all");

        int frame = 0;
        while (frame < maxFrames && !InitialisationManager._pInstance._pIsFinished)
        {
            EngineHost.Step();
            frame++;
        }
        bool finished = InitialisationManager._pInstance._pIsFinished;
        Console.WriteLine(finished
            ? "Start-up finished after " + frame + " frames"
            : "Start-up not finished after " + frame + " frames");

        // The run: every 5 s of game time, where the player, the raft and the coins are.
        for (; finished && frame < maxFrames; frame++)
        {
            EngineHost.Step();
            if (frame % 150 == 0 && GameManager._pPlayer)
                Console.WriteLine("At " + Time.time.ToString("0.0") + " s: player at " + GameManager._pPlayer.transform.position + " (" + GameManager._pPlayer.GetBehaviour()
                    + "), raft at " + GameManager._pRaft.transform.position + ", " + CurrencyManager._pCoins + " coins, " + GameManager._pHelpersOnRaft.Count + " helpers");
        }

        EngineHost.Quit();
        Console.WriteLine(Debug.Errors.Count + " errors logged");
        return finished ? 0 : 1;
    }
}
