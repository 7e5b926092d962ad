using PrinoLix;
using UnityEngine;
using Xunit;

public class FirstLaunchCheckerTests : EngineTest
{
    [Fact]
    public void TheFirstLaunchIsToldApartFromLaterOnes()
    {
        var seen = new bool[2];
        for (int launch = 0; launch < 2; launch++)
        {
            FirstScene.Load();
            Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
            seen[launch] = FirstLaunchChecker._pIsFirstLaunch;
            // The flag is saved when set, so a run that ends without a quit still counts.
            EngineHost.Reset();
            Application.persistentDataPath = DataPath;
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
