using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Jobs 7–10: the characters and stage selection pages of the start's Menu scene, opened from their NPCs.
public class LobbyPagesTests
{
    static void Select(GameObject go)
    {
        EventSystem.current.SetSelectedGameObject(go);
        Engine.Frame();
    }

    // Job 7: a character picked on the page is saved and the lobby player turns into it; a locked one is refused.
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

        // Check: Braut is still locked.
        Engine.Run(0.5f);
        TestHost.Talk("Characters");
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);
        Select(page.personagemUIList[(int)CharacterEnum.Braut].gameObject);
        TestHost.Tap("Menu/Confirm");
        Assert.Equal((int)CharacterEnum.Haus, SaveManager.LoadInt("SelectedCharacter0"));
        Assert.Equal("HausSkin", player.anim.runtimeAnimatorController.name);
    }

    // Job 8: the upgrade button spends the upgrade cost and saves <Char>SP; with too few coins nothing is spent.
    [Fact]
    public void UpgradeSpendsCoinsOnlyWhenThereAreEnough()
    {
        TestHost.Menu();
        TestHost.Talk("Characters");
        CharactersMenuPage page = LobbyManager.Instance.charactersMenu;
        Assert.True(TestHost.Wait(() => page.gameObject.activeSelf));
        Engine.Run(0.6f);
        int cost = DataCarrier.Instance.characterInfo.upgradeCost.coins;
        int coins = DataCarrier.Instance.GetCoins();

        Select(page.buyUpgrade.gameObject);
        TestHost.Tap("UI/Submit");
        Assert.Equal(coins - cost, DataCarrier.Instance.GetCoins());
        Assert.True(SaveManager.LoadBool("SidSP"));

        // Check: one coin short of the cost.
        SaveManager.SaveInt("coins", cost - 1);
        Select(page.buyUpgrade.gameObject);
        TestHost.Tap("UI/Submit");
        Assert.Equal(cost - 1, DataCarrier.Instance.GetCoins());
    }
}
