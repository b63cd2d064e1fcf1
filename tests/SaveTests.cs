/*
 * Checks SaveManager and LocalPlayerPrefs against files in the directory TestHost.Reset returns. A
 * delayed save is written and read back after a restart, an empty key and a malformed file are
 * handled, the ES3SaveSystem backend round-trips, and the boot picks its first scene from the
 * Scene preference. Passing an earlier directory to Reset keeps that directory's files, which is
 * how the tests stand in for a restart.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Save and load, and the boot.
public class SaveTests
{
    [Fact]
    public void ValueSavedByDelayedSaveIsReadByNextStart()
    {
        string dir = TestHost.Reset();
        TestHost.Boot(false);
        Assert.True(TestHost.Wait(() => LocalPlayerPrefs.initialized));   // no save file yet: tolerated

        bool saved = false;
        System.Action onSaved = () => saved = true;
        LocalPlayerPrefs.OnGameSaved += onSaved;
        SaveManager.LoadInt("coins");                                      // the read stores the default
        SaveManager.SaveInt("coins", 42);                                  // the overwrite schedules the save
        bool written = TestHost.Wait(() => saved, 6f);                     // raised once the write is done
        LocalPlayerPrefs.OnGameSaved -= onSaved;
        Assert.True(written);

        // Right after the reset, before Boot, the file has not been loaded, so the read gives the
        // default 0; 42 comes back only once a boot has finished.
        TestHost.Reset(dir);
        Assert.Equal(0, SaveManager.LoadInt("coins"));
        TestHost.Reset(dir);
        TestHost.Boot(false);
        Assert.True(TestHost.Wait(() => LocalPlayerPrefs.initialized));
        Assert.Equal(42, SaveManager.LoadInt("coins"));
    }

    [Fact]
    public void EmptyKeyIsIgnoredAndMalformedFileKeepsData()
    {
        string dir = TestHost.Reset();
        // An empty key is dropped rather than stored.
        SaveManager.SaveString("", "x");
        Assert.False(SaveManager.HasKey(""));

        SaveManager.SaveString("name", "kept");
        // The file is corrupted after "name" was saved; the boot that follows still returns
        // "kept", so a parse failure leaves the values already held.
        File.WriteAllText(Path.Combine(dir, "GameData"), "{ not json");
        TestHost.Boot(false);
        Assert.True(TestHost.Wait(() => LocalPlayerPrefs.initialized));
        Assert.Equal("kept", SaveManager.LoadString("name"));
    }

    [Fact]
    public void Es3BackendKeepsValueAcrossReload()
    {
        string dir = TestHost.Reset();
        SaveManager.Use(new ES3SaveSystem());
        SaveManager.SaveInt("level", 7);
        TestHost.Reset(dir);
        SaveManager.Use(new ES3SaveSystem());
        Assert.Equal(7, SaveManager.LoadInt("level"));
        // LoadInt's second argument is the fallback for a key never saved.
        Assert.Equal(3, SaveManager.LoadInt("missing", 3));
    }

    [Fact]
    public void BootLoadsSavedSceneAndOnlyWarnsWithoutOne()
    {
        TestHost.Reset();
        var warnings = new List<string>();
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Warning) warnings.Add(text); };
        bool menuBuilt = false;
        Engine.RegisterScene("Menu", () => menuBuilt = true);

        // An empty Scene preference yields one warning and no scene load, so the active scene name
        // stays empty.
        PlayerPrefs.SetString("Scene", "");
        TestHost.Boot();
        Engine.Run(0.5f);
        Assert.Single(warnings);
        Assert.Equal("", SceneManager.GetActiveScene().name);

        TestHost.Reset();
        // Menu is registered again after the reset, before the second boot.
        Engine.RegisterScene("Menu", () => menuBuilt = true);
        PlayerPrefs.SetString("Scene", "Menu");
        TestHost.Boot();
        Assert.True(TestHost.Wait(() => SceneManager.GetActiveScene().name == "Menu"));
        Assert.True(menuBuilt);
    }
}
