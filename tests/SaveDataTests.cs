/*
 * Covers the save-data facades: typed values in the default store, named groups and numbered
 * slots, deletion, type conversion on reads, a backend change, save and load events, and
 * SaveDataValue wrappers. Each case begins with one scene load, done in the constructor. Restart
 * resets the host, points persistentDataPath back at the same DataPath and loads again, so only
 * what Save wrote to the file survives.
 */
using System;
using PrinoLix.SaveData;
using UnityEngine;
using Xunit;

public class SaveDataTests : EngineTest
{
    /// <summary> The first scene load sets up the store, as at the start of the program. </summary>
    public SaveDataTests() { Load(() => { }); }

    /// <summary> A new run: the world and PlayerPrefs' memory go, the file stays, the scene loads again. </summary>
    private void Restart()
    {
        EngineHost.Reset();
        // The data path is restored before Load reads the store, so the reloaded store finds the
        // saved file.
        Application.persistentDataPath = DataPath;
        Load(() => { });
    }

    [Fact]
    public void ValuesSetAndSavedAreReadBackAfterARestart()
    {
        var when = new DateTime(2026, 3, 4, 5, 6, 7);
        SaveDataFacade.SetInt("coins", 42);
        SaveDataFacade.SetString("name", "raft");
        SaveDataFacade.SetDateTime("when", when);
        // ulong.MaxValue and 0.1 check that a value at the type's limit and a double with no exact
        // binary form both come back equal.
        SaveDataFacade.SetULong("big", ulong.MaxValue);
        SaveDataFacade.SetDouble("ratio", 0.1);
        SaveDataFacade.Save();
        Restart();

        Assert.Equal(42, SaveDataFacade.GetInt("coins", 0));
        Assert.Equal("raft", SaveDataFacade.GetString("name", null));
        Assert.Equal(when, SaveDataFacade.GetDateTime("when", DateTime.MinValue));
        Assert.Equal(ulong.MaxValue, SaveDataFacade.GetULong("big", 0));
        Assert.Equal(0.1, SaveDataFacade.GetDouble("ratio", 0));
        // A missing key returns its default without logging an error.
        Assert.Equal(7, SaveDataFacade.GetInt("missing", 7));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void GroupsAndSlotsKeepTheSameKeyApart()
    {
        int slotChanges = 0;
        Action onSlotChanged = () => slotChanges++;
        // Counts slot changes: two SetCurrentSlot calls before the restart and one after make 3;
        // the slot restored on load and DeleteSlotData add none.
        SaveSlotFacade._OnCurrentSlotChanged += onSlotChanged;
        // The same key "k" is written in five places: root 1, group A 2, group B 3, slot 0 4, slot
        // 1 5.
        SaveDataFacade.SetInt("k", 1);
        SaveDataFacade.FindOrCreateSaveDataGroup("A").SetInt("k", 2);
        SaveDataFacade.FindOrCreateSaveDataGroup("B").SetInt("k", 3);
        SaveSlotFacade.SetCurrentSlot(0);
        SaveSlotFacade.SetInt("k", 4);
        SaveSlotFacade.SetCurrentSlot(1);
        SaveSlotFacade.SetInt("k", 5);
        SaveDataFacade.Save();
        Restart();

        // After a restart a group is not found until FindOrCreate makes it, and the recreated
        // group still reads its saved values.
        Assert.Null(SaveDataFacade.FindSaveDataGroup("A"));
        Assert.Equal(1, SaveDataFacade.GetInt("k", 0));
        Assert.Equal(2, SaveDataFacade.FindOrCreateSaveDataGroup("A").GetInt("k", 0));
        // Passing the group as the last argument reads from that group, not from the root.
        Assert.Equal(3, SaveDataFacade.GetInt("k", 0, SaveDataFacade.FindOrCreateSaveDataGroup("B")));
        // The current slot survives the restart.
        Assert.Equal(1, SaveSlotFacade._pCurrentSlot);
        Assert.Equal(5, SaveSlotFacade.GetInt("k", 0));
        Assert.True(SaveSlotFacade.HasSlotData(0));
        Assert.False(SaveSlotFacade.HasSlotData(2));

        SaveSlotFacade.DeleteSlotData(1);
        Assert.False(SaveSlotFacade.HasSlotData(1));
        // Once the current slot's data is deleted, reads fall back to the default.
        Assert.Equal(-1, SaveSlotFacade.GetInt("k", -1));
        SaveSlotFacade.SetCurrentSlot(0);
        Assert.Equal(4, SaveSlotFacade.GetInt("k", 0));
        Assert.Equal(3, slotChanges);
        SaveSlotFacade._OnCurrentSlotChanged -= onSlotChanged;
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DeletedKeysAndGroupsStayDeletedAfterARestart()
    {
        SaveDataFacade.SetInt("a", 1);
        SaveDataFacade.SetInt("b", 2);
        SaveDataFacade.FindOrCreateSaveDataGroup("G").SetString("x", "gone");
        SaveDataFacade.FindOrCreateSaveDataGroup("H").SetString("x", "kept");
        SaveDataFacade.DeleteKey("a");
        Assert.False(SaveDataFacade.HasKey("a"));
        // DeleteKey removes the key from PlayerPrefs as well as from the facade.
        Assert.False(PlayerPrefs.HasKey("a"));
        Assert.Equal(-1, SaveDataFacade.GetInt("a", -1));
        SaveDataFacade.DeleteSaveDataGroup("G");
        SaveDataFacade.Save();
        Restart();

        Assert.False(SaveDataFacade.HasKey("a"));
        Assert.Equal(2, SaveDataFacade.GetInt("b", 0));
        // G comes back empty when it is recreated.
        Assert.False(SaveDataFacade.FindOrCreateSaveDataGroup("G").HasKey("x"));
        ISaveDataGroup kept = SaveDataFacade.FindOrCreateSaveDataGroup("H");
        Assert.Equal("kept", kept.GetString("x", null));

        // DeleteAll clears root keys, but the group H still holds its value.
        SaveDataFacade.DeleteAll();
        Assert.False(SaveDataFacade.HasKey("b"));
        Assert.True(kept.HasKey("x"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ReadsConvertBetweenIntAndBoolAndRefuseOtherTypes()
    {
        SaveDataFacade.SetInt("count", 3);
        SaveDataFacade.SetBool("flag", true);
        // The int 3 reads as true, true reads as 1, and 3 reads as the float 3, all without
        // errors.
        Assert.True(SaveDataFacade.GetBool("count", false));
        Assert.Equal(1, SaveDataFacade.GetInt("flag", 0));
        Assert.Equal(3f, SaveDataFacade.GetFloat("count", 0f));
        Assert.Empty(Debug.Errors);

        // The calls below log five errors between them, and still return the defaults or, for the
        // string "on", true.
        Assert.Equal("none", SaveDataFacade.GetString("count", "none"));
        Assert.Equal(9L, SaveDataFacade.GetLong("flag", 9L));
        Assert.Equal(5, SaveDataFacade.GetInt(null, 5));
        Assert.False(SaveDataFacade.HasKey(""));
        SaveDataFacade.SetString("flag", "on");
        Assert.True(SaveDataFacade.GetBool("flag", false));
        Assert.Equal(5, Debug.Errors.Count);
    }

    [Fact]
    public void AGroupKeepsItsValuesAcrossABackendChangeAndABackendItsDateTimes()
    {
        var group = (SaveDataGroup) SaveDataFacade.FindOrCreateSaveDataGroup("P");
        group.SetInt("a", 1);
        group.SetInt("b", 2);
        // Swapping in a PlayerPrefs backend keeps the values already set on the group.
        group._pNonDefaultBackend = new SaveDataBackend_PlayerPrefs();
        Assert.Equal(1, group.GetInt("a", 0));
        Assert.Equal(2, group.GetInt("b", 0));

        var when = new DateTime(2026, 3, 4, 5, 6, 7);
        // The backend extension methods store a DateTime and read the same value back.
        PrinoLix.SaveDataBackendExtensions.SetDateTime(group._pNonDefaultBackend, "when", when);
        Assert.Equal(when, PrinoLix.SaveDataBackendExtensions.GetDateTime(group._pNonDefaultBackend, "when", DateTime.MinValue));
    }

    [Fact]
    public void ListenersOfSaveWriteBeforeTheStoreIsSavedAndLoadTellsItsListeners()
    {
        int loads = 0;
        // The handler writes during Save, so its value reaches the file and survives the restart.
        Action onSave = () => SaveDataFacade.SetInt("lastWords", 9);
        Action onLoaded = () => loads++;
        SaveDataFacade._pOnSave += onSave;
        SaveDataFacade._pOnLoaded += onLoaded;
        SaveDataFacade.Save();
        // Load raises _pOnLoaded once; both handlers are removed before Restart, so the reload
        // there does not count.
        SaveDataFacade.Load();
        SaveDataFacade._pOnSave -= onSave;
        SaveDataFacade._pOnLoaded -= onLoaded;
        Restart();

        Assert.Equal(9, SaveDataFacade.GetInt("lastWords", 0));
        Assert.Equal(1, loads);
    }

    [Fact]
    public void ASaveDataValueLoadsOnFirstReadAndKeepsWhatWasSavedToDisk()
    {
        var time = new SaveDataValue<float>("AOCE", "time", 1f);
        // The value is not loaded until its first read.
        Assert.False(time._pIsLoaded);
        Assert.Equal(1f, time.value);
        Assert.True(time._pIsLoaded);
        time.value = 5f;
        // Only time is written to disk; paused is set but never saved, so it reads false after the
        // restart.
        time.SaveToDisk();
        var paused = new SaveDataValue<bool>("AOCE", "paused", false);
        paused.value = true;
        Restart();

        var reread = new SaveDataValue<float>("AOCE", "time", 1f);
        Assert.Equal(5f, reread.value);
        Assert.False(new SaveDataValue<bool>("AOCE", "paused", false).value);
        // Delete puts _pValue back to the default 1 and removes the key from the group.
        reread.Delete();
        Assert.Equal(1f, reread._pValue);
        Assert.False(SaveDataFacade.FindOrCreateSaveDataGroup("AOCE").HasKey("time"));
    }
}
