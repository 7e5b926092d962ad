using PrinoLix;
using UnityEngine;
using Xunit;

public class FirstLaunchCheckerTests : EngineTest
{
    /// <summary> Each test is a new process, which has not yet told a first launch. </summary>
    public FirstLaunchCheckerTests() { NewProcess(); }

    private static void NewProcess()
    {
        typeof(FirstLaunchChecker).GetField("_isFirstLaunch", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    [Fact]
    public void TheFirstLaunchIsToldApartFromLaterOnes()
    {
        var seen = new bool[2];
        for (int launch = 0; launch < 2; launch++)
        {
            FirstScene.Load();
            Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
            // A level load during the first launch is still the first launch.
            if (launch == 0)
            {
                GameManager.ReloadCurrentLevel();
                EngineHost.Step();
                Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance != null && InitialisationManager._pInstance._pIsFinished, 10));
            }
            seen[launch] = FirstLaunchChecker._pIsFirstLaunch;
            // The flag is saved when set, so a run that ends without a quit still counts.
            EngineHost.Reset();
            Application.persistentDataPath = DataPath;
            NewProcess();
        }
        Assert.Equal(new[] { true, false }, seen);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ASecondCheckerIsRefusedAndLeavesTheAnswerAlone()
    {
        Load(() =>
        {
            new GameObject("A").AddComponent<FirstLaunchChecker>();
            new GameObject("B").AddComponent<FirstLaunchChecker>();
        });
        Assert.True(FirstLaunchChecker._pIsFirstLaunch);
        Assert.Single(Debug.Errors);
    }
}
