using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The lobby's relics, recipes, bestiary and story pages as the start's Menu scene
// holds them, opened from their NPCs and driven with the UI's Submit.
public class CollectionPagesTests
{
    // Selects the control and presses Submit on it.
    private static void Submit(Component control)
    {
        EventSystem.current.SetSelectedGameObject(control.gameObject);
        TestHost.Tap("UI/Submit");
    }

    [Fact]
    public void RelicsEquipSwapAndRemoveButLockedOnesStayOff()
    {
        TestHost.Menu();
        DataCarrier.Instance.UnlockRelic("023");
        TestHost.Talk("Relics");
        Engine.Run(0.6f);
        RelicManager page = LobbyManager.Instance.relicManagerScreen;
        Button[] equip = page.popupScreen.GetComponentsInChildren<Button>(true);

        // Relic 23's description formats its skill's cooldown.
        Submit(page.RelicButtons[23]);
        Assert.Equal("Fires a shot every 3 s.", page.relicDescription.text);
        Submit(equip[0]);
        Assert.Equal(23, SaveManager.LoadInt("Relic0"));

        Submit(page.RelicButtons[1]);
        Submit(equip[0]);
        Submit(page.RelicButtons[2]);
        Submit(equip[1]);
        Assert.Equal(1, SaveManager.LoadInt("Relic0"));
        Assert.Equal(2, SaveManager.LoadInt("Relic1"));
        Assert.Equal("ChanceDropItemRelic", page.relicsImages[1].sprite.name);

        // Equipping slot 0's relic to slot 1 swaps them.
        Submit(page.RelicButtons[1]);
        Submit(equip[1]);
        Assert.Equal(2, SaveManager.LoadInt("Relic0"));
        Assert.Equal(1, SaveManager.LoadInt("Relic1"));

        Submit(page.relicsImages[0].transform.parent);
        Submit(page.removeRelicButton);
        Assert.Equal(0, SaveManager.LoadInt("Relic0"));
        Assert.Equal("Empty", page.relicsImages[0].sprite.name);

        // A locked relic opens no equip popup.
        Submit(page.RelicButtons[4]);
        Assert.False(page.popupScreen.activeSelf);
        Assert.Equal("???", page.relicName.text);
    }

    [Fact]
    public void RecipesBuyAndSellLevelsButNotPastTheCoins()
    {
        TestHost.Menu();
        TestHost.Talk("Recipes");
        Engine.Run(0.6f);
        RecipesMenuPage page = LobbyManager.Instance.blessingsMenu;
        int coins = SaveManager.LoadInt("coins");

        Submit(page.blessingUI[0].button);
        Submit(page.buyBlessing);
        Submit(page.buyBlessing);
        Assert.Equal(2, SaveManager.LoadInt("recipe_0"));
        Assert.Equal(coins - 300, SaveManager.LoadInt("coins"));

        TestHost.Tap("Menu/Triangle");
        Assert.Equal(0, SaveManager.LoadInt("recipe_0"));
        Assert.Equal(coins, SaveManager.LoadInt("coins"));

        // The revive recipe costs more than the coins there are.
        Submit(page.blessingUI[3].button);
        Submit(page.buyBlessing);
        Assert.Equal(0, SaveManager.LoadInt("recipe_3"));
        Assert.Equal(coins, SaveManager.LoadInt("coins"));
    }

    [Fact]
    public void BestiaryShowsKillCountsAndHidesUnseenEntries()
    {
        // A run's first wave defeats slimes (the skill on auto-aim), then the lobby's bestiary.
        TestHost.Run();
        TestHost.Tap("Player/AutoAim");
        Assert.True(Engine.RunUntil(() => GameManager.Instance.defeatedEnemies > 0, 20f));
        UIManager.Instance.Surrender();
        Assert.True(Engine.RunUntil(() => UIManager.Instance.endgameStatsScreen.gameObject.activeSelf, 8f));
        int kills = GameManager.Instance.defeatedEnemies;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Run(1.6f);
        TestHost.Tap("Menu/Cancel");                                   // the first visit's tip
        TestHost.Talk("Bestiary");
        Engine.Run(0.6f);
        BestiaryMenuPage page = LobbyManager.Instance.bestiaryScreen;

        Submit(page.BeastsButtons[0].button);
        Assert.Equal(kills.ToString(), page.beastdeathCounter.text);
        Assert.Equal("Slime", page.beastImage.sprite.name);

        Submit(page.BeastsButtons[1].button);                          // the bats of wave 2: unseen
        Assert.Equal("???", page.beastName.text);
        Assert.Equal("", page.beastdeathCounter.text);
    }

    [Fact]
    public void StoriesOpenOnceUnlocked()
    {
        TestHost.Menu();
        DataCarrier.Instance.UnlockStory(2);
        TestHost.Talk("Story");
        Engine.Run(0.6f);
        StoryMenuPage page = LobbyManager.Instance.storyScreen;

        // Story 0 is unlocked on a first open; story 1 stays closed.
        Submit(page.storyUIList[1].button);
        Assert.False(page.popupStory.activeSelf);
        Assert.Equal("???", page.storyUIList[1].storyName.text);

        Submit(page.storyUIList[2].button);
        Assert.True(page.popupStory.activeSelf);
        Assert.Same(page.closePopupButton.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}
