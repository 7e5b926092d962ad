using System;
using PrinoLix;
using UnityEngine;

/// <summary>
/// Does the engine's part: loads the game's first scene, then steps frames (30 a second) until the
/// start-up has finished, printing what the game logs. An argument caps the frames.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        Console.WriteLine("Loading scene " + FirstScene.NAME);
        ScreenFacade._pOnCurrentScreenChanged += () =>
            Console.WriteLine("Screen: " + (ScreenFacade._pInstance._pCurrentScreen != null ? ScreenFacade._pInstance._pCurrentScreen._pScreenName : "none"));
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

        EngineHost.Quit();
        return finished ? 0 : 1;
    }
}
