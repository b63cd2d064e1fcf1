using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The characters and stage selection pages of the start's Menu scene, opened from their NPCs.
public class LobbyPagesTests
{
    static void Select(GameObject go)
    {
        EventSystem.current.SetSelectedGameObject(go);
        Engine.Frame();
    }

    // A character picked on the page is saved and the lobby player turns into it; a locked one is refused.
    [Fact]
    public void CharacterSelectionSavesAndTurnsThePlayer()
    {
        MenuCharacter player = TestHost.Menu();
        DataCarrier.Instance.UnlockCharacter(CharacterEnum.Haus);
        TestHost.Talk("Characters");
        CharactersMenuPage page = LobbyManager.Instance.charactersMenu;
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);

        Select(page.personagemUIList[(int)CharacterEnum.Haus].gameObject);
        TestHost.Tap("Menu/Confirm");
        Assert.Equal((int)CharacterEnum.Haus, SaveManager.LoadInt("SelectedCharacter0"));
        Assert.Equal("HausSkin", player.anim.runtimeAnimatorController.name);
        Assert.False(page.gameObject.activeSelf);

        // Check: Braut is still locked; neither Confirm nor Start takes him or closes the page.
        Engine.Run(0.5f);
        TestHost.Talk("Characters");
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);
        Select(page.personagemUIList[(int)CharacterEnum.Braut].gameObject);
        TestHost.Tap("Menu/Confirm");
        TestHost.Tap("Menu/Start");
        Assert.Equal((int)CharacterEnum.Haus, SaveManager.LoadInt("SelectedCharacter0"));
        Assert.Equal("HausSkin", player.anim.runtimeAnimatorController.name);
        Assert.True(page.gameObject.activeSelf);
    }

    // Up from a character reaches the upgrade button, which spends the upgrade cost and saves <Char>SP:
    // the page and the next run use the character's upgraded skills; with too few coins, or bought before,
    // nothing is spent.
    [Fact]
    public void UpgradeSpendsCoinsOnlyWhenThereAreEnough()
    {
        TestHost.Menu();
        DataCarrier.Instance.UnlockCharacter(CharacterEnum.Braut);
        TestHost.Talk("Characters");
        CharactersMenuPage page = LobbyManager.Instance.charactersMenu;
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);
        int cost = DataCarrier.Instance.characterInfo.upgradeCost.coins;
        int coins = DataCarrier.Instance.GetCoins();

        Select(page.personagemUIList[(int)CharacterEnum.Braut].gameObject);
        var navigate = Scenes.Controls.asset.FindAction("UI/Navigate");
        navigate.Press(Vector2.up);
        Engine.Frame();
        navigate.Release();
        Assert.Same(page.buyUpgrade.gameObject, EventSystem.current.currentSelectedGameObject);

        // Check: one coin short of the cost.
        SaveManager.SaveInt("coins", cost - 1);
        TestHost.Tap("UI/Submit");
        Assert.Equal(cost - 1, DataCarrier.Instance.GetCoins());
        Assert.False(SaveManager.LoadBool("BrautSP"));

        SaveManager.SaveInt("coins", coins);
        TestHost.Tap("UI/Submit");
        Assert.Equal(coins - cost, DataCarrier.Instance.GetCoins());
        Assert.True(SaveManager.LoadBool("BrautSP"));
        Assert.Equal("BrautSP", page.skillsMenu[0].skillImage.sprite.name);

        // Bought twice, charged once.
        Select(page.buyUpgrade.gameObject);
        TestHost.Tap("UI/Submit");
        Assert.Equal(coins - cost, DataCarrier.Instance.GetCoins());

        TestHost.Tap("Menu/Confirm");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage1");
        Engine.Run(0.5f);
        Assert.Equal("BrautSP", PlayersManager.Instance.playerList[0].Skills[0].skill.name);
    }

    static StageSelectionMenu OpenStages()
    {
        TestHost.Talk("Stages");
        StageSelectionMenu page = LobbyManager.Instance.stageSelectionMenu;
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);
        return page;
    }

    // Paging, difficulty and Play on the first stage; the second is locked until the first is won. The
    // run won, the page shows the medal of its difficulty lit and the winner's portrait.
    [Fact]
    public void StageSelectionPagesAndPlays()
    {
        TestHost.Menu();
        Scenes.StartServer();
        StageSelectionMenu page = OpenStages();
        Assert.True(page.playButton.interactable);

        TestHost.Tap("Menu/Triangle");
        Assert.Equal(2, SaveManager.LoadInt("DifficultyLevelSt0"));
        Assert.Equal(2, SaveManager.LoadInt("DifficultyLevelSt1"));

        // Check: the second stage can't be played.
        TestHost.Tap("Menu/RightButton");
        Assert.Equal(1, DataCarrier.Instance.selectedStage);
        Assert.Equal("???", page.StageNameText.text);
        Assert.False(page.playButton.interactable);
        TestHost.Tap("UI/Submit");
        Engine.Run(1.5f);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        TestHost.Tap("Menu/LeftButton");
        TestHost.Tap("UI/Submit");
        TestHost.Tap("Menu/RightButton");
        Assert.Equal(0, DataCarrier.Instance.selectedStage);
        Assert.True(TestHost.Wait(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Stage1"));

        GameManager game = GameManager.Instance;
        while (!game.gameFinished)
        {
            game.SkipWave();
            Engine.RunUntil(() => game.gameFinished, 2f);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Run(1.1f);
        TestHost.Tap("Menu/Cancel");                                  // Stage 2's unlock reveal
        Engine.Run(0.5f);
        page = OpenStages();
        Assert.Equal(new[] { 0f, 0f, 1f }, page.medalDisplays.ConvertAll(m => m.material.GetFloat("_Brightness")));
        Assert.True(page.charactersPortraits[(int)CharacterEnum.Sid].gameObject.activeSelf);
        Assert.False(page.charactersPortraits[(int)CharacterEnum.Braut].gameObject.activeSelf);
    }

    // The ranking popup asks the server stand-in for the stage's ranking and shows the top 5 and
    // the player's own row (6th); while it is open, paging is blocked.
    [Fact]
    public void RankingPopupShowsTopFiveAndOwnRow()
    {
        var server = new StubServer.GameServer();
        string url = server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        try
        {
            TestHost.Menu();
            ulong me = Steamworks.SteamUser.GetSteamID().m_SteamID;
            using (var http = new System.Net.Http.HttpClient())
            {
                for (int i = 1; i <= 6; i++)
                {
                    ulong id = i == 6 ? me : (ulong)i;
                    string match = "{\"version\":\"0.6\",\"steam_name\":\"P" + i + "\",\"steam_id\":" + id + ",\"multiplayer\":false,\"stage\":0,"
                        + "\"difficulty\":\"1\",\"win\":true,\"total_seconds\":" + (100 * i) + ",\"characters_damage_data\":[{\"character\":0}]}";
                    http.Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url + "partidas/") { Content = new System.Net.Http.StringContent(match) }).EnsureSuccessStatusCode();
                }
            }
            StageSelectionMenu page = OpenStages();
            foreach (Transform child in page.transform)
            {
                if (child.name == "Ranking") Select(child.gameObject);
            }
            TestHost.Tap("UI/Submit");
            Assert.True(TestHost.Wait(() => page.myRank.gameObject.activeSelf));
            for (int i = 0; i < 5; i++)
            {
                Assert.True(page.rankingUI[i].gameObject.activeSelf);
                Assert.Equal("P" + (i + 1), page.rankingUI[i].nameText.text);
            }
            Assert.Equal("6", page.myRank.positionText.text);

            // Check: paging while the popup is open.
            TestHost.Tap("Menu/RightButton");
            Assert.Equal(0, DataCarrier.Instance.selectedStage);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            server.Stop();
        }
    }
}
