/*
 * Checks that PlayerPrefsValue keeps bool, DateTime, int and string values across a quit and reset
 * of the engine host. It also checks that PlayerPrefsUtils falls back to the default on text it
 * cannot parse, and reads a nonzero int as true.
 */
using System;
using PrinoLix;
using UnityEngine;
using Xunit;

public class PlayerPrefsValueTests : EngineTest
{
    [Fact]
    public void TypedValuesOutliveARestartWhenSaved()
    {
        var when = new DateTime(2026, 3, 4, 5, 6, 7);
        var flag = PlayerPrefsValue<bool>.TryCreate("flag", false);
        // Volatile is switched off for the flag before its value is set; the other values keep
        // whatever their constructors choose.
        flag._pIsVolatile = false;
        flag._pValue = true;
        var date = new PlayerPrefsValue<DateTime>("date", DateTime.MinValue);
        date._pValue = when;
        var count = new PlayerPrefsValue<int>("count");
        count._pValue = 7;
        var name = new PlayerPrefsValue<string>("name");
        Assert.Null(name._pValue);
        name._pValue = "raft";
        // Quit comes before Reset, and persistentDataPath is pointed back at this case's DataPath
        // so the new objects read the same store.
        EngineHost.Quit();
        EngineHost.Reset();
        Application.persistentDataPath = DataPath;

        Assert.True(new PlayerPrefsValue<bool>("flag", false)._pValue);
        Assert.Equal(when, new PlayerPrefsValue<DateTime>("date", DateTime.MinValue)._pValue);
        Assert.Equal(7, new PlayerPrefsValue<int>("count")._pValue);
        Assert.Equal("raft", new PlayerPrefsValue<string>("name")._pValue);
    }

    [Fact]
    public void UnparsableStoredTextReadsAsTheDefault()
    {
        PlayerPrefs.SetString("when", "not a date");
        Assert.Equal(DateTime.MinValue, PlayerPrefsUtils.GetDateTime("when", DateTime.MinValue));
        // Five rather than 1 shows that GetBool takes any nonzero int as true.
        PlayerPrefs.SetInt("on", 5);
        Assert.True(PlayerPrefsUtils.GetBool("on", false));
    }
}
