using System;
using System.IO;
using System.Text;
using System.Threading;
using PrireliaPorting;
using UnityEngine;
using Xunit;

// The engine, the save layer and the game's singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Unity's part for the tests: a reset engine over a fresh data folder, and the boot scene's objects.
/// </summary>
public static class TestHost
{
    const string EmptySave = "{\"stringDictionary\":[],\"intDictionary\":[],\"floatDictionary\":[],\"boolDictionary\":[]}";

    /// <summary>A reset engine with persistentDataPath in a fresh folder (or the given one), and an empty save in memory.</summary>
    public static string Reset(string dataPath = null)
    {
        dataPath = dataPath ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))).FullName;
        Engine.Reset(dataPath);
        LocalPlayerPrefs.Deserialize(Encoding.UTF8.GetBytes(EmptySave));
        LocalPlayerPrefs.initialized = false;
        // A delayed save of the previous test that ran after its reset failed midway and left this set.
        typeof(LocalPlayerPrefs).GetField("_saving", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        PrireliaManager.INSTANCE = null;
        SaveManager.Use(new NewSaveSystem());
        return dataPath;
    }

    /// <summary>What the boot scene holds: the porting layer that loads the save, and BootScene.</summary>
    public static GameObject Boot(bool withBootScene = true)
    {
        var go = new GameObject("Boot");
        go.AddComponent<PrireliaManager>();
        if (withBootScene) go.AddComponent<BootScene>();
        return go;
    }

    /// <summary>
    /// The lobby as the start opens it: the start's scenes registered, a keyboard plugged in, "Menu"
    /// loaded and its first player joined. Unless it is the first visit, the lobby tutorial was seen
    /// before, so no tip opens over the lobby.
    /// </summary>
    public static MenuCharacter Menu(bool firstVisit = false)
    {
        Reset();
        Scenes.Register();
        UnityEngine.InputSystem.InputSystem.AddDevice<UnityEngine.InputSystem.Keyboard>();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Frame();
        if (!firstVisit)
        {
            foreach (Tutorial tutorial in UnityEngine.Object.FindObjectOfType<MenuTutorialManager>().Tutorials)
                SaveManager.SaveBool("tutorial_" + tutorial.tutorialId, true);
        }
        Engine.Run(1.1f);
        return LobbyPlayersManager.Instance.playerList[0];
    }

    /// <summary>
    /// A run as the start enters it: the start's scenes registered, the server stand-in started,
    /// "Menu" loaded (where lobby does what the lobby would: a pick, a relic, a stage), then
    /// "Stage1"; the run's tips are marked seen.
    /// </summary>
    public static void Run(Action lobby = null)
    {
        Reset();
        Scenes.Register();
        Scenes.StartServer();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Frame();
        lobby?.Invoke();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage1");
        Engine.Run(0.5f);
        foreach (Tutorial tutorial in UnityEngine.Object.FindObjectOfType<InGameTutorialManager>().Tutorials)
            SaveManager.SaveBool("tutorial_" + tutorial.tutorialId, true);
    }

    /// <summary>The first lobby player steps up to the NPC and talks to it (Menu/Confirm).</summary>
    public static void Talk(string npcId)
    {
        MenuCharacter player = LobbyPlayersManager.Instance.playerList[0];
        player.transform.position = LobbyManager.Instance.GetNPC(npcId).transform.position + Vector3.left;
        Engine.Run(0.1f);
        Tap("Menu/Confirm");
    }

    /// <summary>Presses and releases an action of the start's controls (or the second device's), one frame apart.</summary>
    public static void Tap(string action, bool gamepad = false)
    {
        var found = Scenes.DeviceActions(gamepad).FindAction(action);
        found.Press();
        Engine.Frame();
        found.Release();
        Engine.Frame();
    }

    /// <summary>Runs frames (and lets background tasks go on) until the condition holds.</summary>
    public static bool Wait(Func<bool> condition, float realSeconds = 5f)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(realSeconds);
        while (!condition())
        {
            if (DateTime.UtcNow > end) return false;
            Engine.Frame();
            Thread.Sleep(5);
        }
        return true;
    }
}
