using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The legacy login, unlocks, Steam, statistics upload and ranking, designer tools.
public class ServicesTests
{
    static List<string> Log(LogType type)
    {
        var lines = new List<string>();
        Application.logMessageReceived += (text, stack, t) => { if (t == type) lines.Add(text); };
        return lines;
    }

    // The lobby as the start opens it, with its kept DataCarrier.
    static DataCarrier Lobby()
    {
        TestHost.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Run(0.2f);
        return DataCarrier.Instance;
    }

    // The start's Login scene (the legacy login and ranking list), its button submitted.
    static void Submit(string button)
    {
        if (SceneManager.GetActiveScene().name != "Login")
        {
            SceneManager.LoadScene("Login");
            Engine.Frame();
        }
        var buttons = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(false);
        EventSystem.current.SetSelectedGameObject(Array.Find(buttons, b => b.name == button).gameObject);
        TestHost.Tap("UI/Submit");
    }

    // The legacy login in the start's Login scene.
    [Fact]
    public void LoginNeedsANameAndTheServersVersion()
    {
        TestHost.Reset();
        Scenes.Register();
        Environment.SetEnvironmentVariable("GAME_VERSION", "7");
        try
        {
            Scenes.StartServer();
            Submit("Logar");
            var menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
            Assert.Equal("Insira um nome", menu.status.text);

            menu.inputNome.text = "Ana";                                   // as typed
            Scenes.Server.Version = 8;
            Submit("Logar");
            Assert.True(TestHost.Wait(() => menu.status.text != "Logando"));
            Assert.Equal("Baixe a versão mais nova!", menu.status.text);
            Assert.False(PlayerPrefs.HasKey("User"));

            Scenes.Server.Version = 7;
            Submit("Logar");
            Assert.True(TestHost.Wait(() => SceneManager.GetActiveScene().name == "FirstLaunch"));
            Assert.Equal("Ana", PlayerPrefs.GetString("User"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_VERSION", null);
        }
    }

    // A run's end grants what stage 0's unlocks earn once; the lobby queues it for the reveal.
    [Fact]
    public void AnUnlockIsGrantedOnce()
    {
        DataCarrier data = Lobby();
        // What won runs on stage 0 saved; the run scene holds StageUnlockManager with the stage's unlocks.
        SaveManager.SaveInt("WinsStage0", 3);
        SaveManager.SaveInt("Stage0_Character0", 1);
        var unlocks = new GameObject("StageUnlockManager").AddComponent<StageUnlockManager>();
        unlocks.Unlocks = Scenes.StageUnlocks(0).GetRange(0, 2);           // those read from the save alone
        int granted = 0;
        unlocks.Unlocks[1].onComplete.AddListener(() => granted++);
        unlocks.CheckUnlocks();
        unlocks.CheckUnlocks();
        Assert.Equal(1, granted);
        Assert.True(SaveManager.LoadBool("Braut_unlocker"));
        UnityEngine.Object.Destroy(unlocks.gameObject);
        Engine.Frame();
        Scenes.StageUnlocks(3)[2].achievmentReward.GiveReward();           // a won Storm's relic

        var queue = new GameObject("UnlockManager").AddComponent<UnlockManager>();
        queue.LoadUnlocksAfterRecipes();
        Assert.Equal(3, queue.unlocksList.Count);                          // stage 2, Braut and relic 4
        Assert.Contains(queue.unlocksList, item => item is CharacterUnlockQueueItem c && c.character == CharacterEnum.Braut);
        Assert.Contains(queue.unlocksList, item => item is RelicUnlockQueueItem r && r.relicId == "004");
        queue.FinishUnlocks();
        Assert.True(data.characterInfo.characterList[(int)CharacterEnum.Braut].unlocked);
        Assert.True(data.characterInfo.relics[4].unlocked);
        queue.LoadUnlocksAfterRecipes();
        Assert.Empty(queue.unlocksList);
    }

    // The lobby holds the achievement manager; without the Steam client its init fails and
    // is only logged; with it, achievements are set, and an unlock a run earns sets its own.
    [Fact]
    public void FailedSteamInitIsOnlyLogged()
    {
        TestHost.Reset();
        List<string> errors = Log(LogType.Error);
        SteamAPI.ClientRunning = false;
        try
        {
            Scenes.Register();
            SceneManager.LoadScene("Menu");
            Engine.Frame();
            AchievementManager.Instance.UnlockAchievement("FIRST_WIN");
            Assert.False(AchievementManager.Instance.IsAchievementUnlocked("FIRST_WIN"));
            Assert.Contains("SteamAPI Init failed!", errors);
        }
        finally
        {
            SteamAPI.ClientRunning = true;
        }

        Lobby();
        AchievementManager steam = AchievementManager.Instance;
        steam.UnlockAchievement("FIRST_WIN");
        Assert.True(steam.IsAchievementUnlocked("FIRST_WIN"));
        steam.ResetAll();
        Assert.False(steam.IsAchievementUnlocked("FIRST_WIN"));

        TestHost.Run();
        GameManager.Instance.FinishGame(true);                             // a won Stage 1 clears stage 0
        Assert.True(Engine.RunUntil(() => AchievementManager.Instance.IsAchievementUnlocked("stage0_clear"), 5f));
    }

    // A run's end posts its statistics (without Steam under "_no_steam"); the server keeps
    // them and the legacy ranking lists them.
    [Fact]
    public void StatisticsReachTheServerWithoutSteam()
    {
        SteamAPI.ClientRunning = false;
        StatisticsData posted;
        try
        {
            DataCarrier data = Lobby();
            Scenes.StartServer();
            // What the run scene holds for the end of a run.
            StageSO stage = data.GetStage();
            stage.stageStatus = new StageStatus();
            var game = new GameObject("GameManager").AddComponent<GameManager>();
            game.stage = stage;
            game.gameFinished = true;
            game.currentWave = 4;
            var player = new GameObject("Player");
            player.SetActive(false);
            game.player = player.AddComponent<Player>();
            game.player.status = new ActorStatus { status = new Status() };
            for (int i = 0; i < 5; i++)
                game.player.passiveUpgrades.Add(new PassiveUpgrade());
            var players = new GameObject("PlayersManager").AddComponent<PlayersManager>();
            players.enabled = false;
            players.playerList.Add(game.player);
            new GameObject("Timer", typeof(RectTransform)).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TimerText>();
            new GameObject("StageUnlockManager").AddComponent<StageUnlockManager>();
            var statistics = new GameObject("StatisticsManager").AddComponent<StatisticsManager>();
            Engine.Frame();

            statistics.InitializeSteamData();
            posted = statistics.OnFinishGame(false);
            Assert.True(TestHost.Wait(() => Scenes.Server.Matches.Count == 1));
        }
        finally
        {
            SteamAPI.ClientRunning = true;
        }
        Assert.Equal("_no_steam", posted.steam_name);
        Assert.True(JToken.DeepEquals(JObject.Parse(JsonConvert.SerializeObject(posted)), Scenes.Server.Matches[0]));

        // The legacy ranking list of the start's Login scene: a row with the match's position, name and time.
        Submit("UpdateRanking");
        Transform rows = RankingManager.Instance.rankingContainer;
        Assert.True(TestHost.Wait(() => rows.childCount == 1));
        Ranking row = rows.GetChild(0).GetComponent<Ranking>();
        Assert.Equal(new[] { "1", "_no_steam", posted.end_time_text }, new[] { row.posicao.text, row.nome.text, row.textoTempo.text });
    }

    // The designer's tools as the start's inspector key calls them in the lobby; a
    // simulation with no stage is refused.
    [Fact]
    public void SimulationWithNoStageIsLogged()
    {
        DataCarrier data = Lobby();
        List<string> errors = Log(LogType.Error);
        Scenes.EditorCall("GameManager.BatchSimulations");                // the lobby holds none: a new one
        Assert.Equal("No stage assign.", errors[0]);
        GameManager game = UnityEngine.Object.FindObjectsOfType<GameManager>(true)[0];
        Assert.Equal(game.numberOfPlays, game.batchResults.Split('\n').Length);

        Scenes.EditorCall("DataCarrier.UnlockFullSave");
        Engine.Frame();
        Assert.True(data.characterInfo.characterList[(int)CharacterEnum.Akari].unlocked);
        Assert.True(SaveManager.LoadBool("Stage7Unlocker"));
        Scenes.EditorCall("DataCarrier.DeleteSave");
        Assert.False(SaveManager.LoadBool("Akari"));

        data.SelectStage(4);                                               // the Events stage on the Stages page
        Scenes.EditorCall("StageSO.ExportEventsData");
        Assert.Contains("KillEnemiesEvent", GUIUtility.systemCopyBuffer);
    }
}
