/*
 * Drives the lobby pages of the Menu scene and checks Lobby.currentPage, the save flags that gate
 * each page's content, and the settings written to QualitySettings, PlayerPrefs and Screen.
 * ReloadLobby loads Menu and runs 1.5 s, so pages that open by themselves on arrival, such as the
 * unlock reveal, are already current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The credits, unlock, tutorial and settings pages of the lobby the start opens.
public class LobbyScreensTests
{
    static LobbyManager Lobby => LobbyManager.Instance;

    // The lobby again, as after a run or a cutscene: its kept managers stay, the rest is new.
    static void ReloadLobby()
    {
        SceneManager.LoadScene("Menu");
        Engine.Run(1.5f);
    }

    [Fact]
    public void CreditsGalleryHidesSpoilersUntilTheMainStoryIsFinished()
    {
        TestHost.Menu();
        TestHost.Talk("Credits");
        var page = (CreditsMenuPage)Lobby.creditScreen;
        // Talking sets currentPage at once, before any frame runs.
        Assert.Same(page, Lobby.currentPage);
        Assert.True(page.Cutscenes[0].activeSelf);
        Assert.False(page.Cutscenes[1].activeSelf || page.Cutscenes[2].activeSelf);

        Engine.Run(0.6f);
        TestHost.Tap("Menu/Cancel");
        // Saved while the page is closed; the next Talk reads it and shows the two hidden
        // cutscenes.
        SaveManager.SaveBool("FinishedMainHistory", true);
        Engine.Run(0.5f);
        TestHost.Talk("Credits");
        Assert.True(page.Cutscenes[1].activeSelf && page.Cutscenes[2].activeSelf);

        // onClick is invoked directly instead of through input, and one frame is enough for the
        // scene change.
        page.OpenCutscenesPanelButton.onClick.Invoke();
        page.Cutscenes[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Equal("FinalCinematic", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnlockRevealShowsAnEarnedUnlockOnceAndAnEmptyQueueClosesAtOnce()
    {
        TestHost.Menu();
        // A saved unlocker flag makes the reloaded lobby open the reveal; closing it saves "Braut"
        // and empties the queue.
        SaveManager.SaveBool("Braut_unlocker", true);
        ReloadLobby();
        Assert.Same(Lobby.unlockScreen, Lobby.currentPage);
        Engine.Run(2.5f);
        TestHost.Tap("Menu/Triangle");
        Assert.True(TestHost.Wait(() => Lobby.currentPage == null));
        Assert.True(SaveManager.LoadBool("Braut"));
        Assert.Empty(UnlockManager.Instance.unlocksList);

        ReloadLobby();
        Assert.Null(Lobby.currentPage);
        // With an empty queue the screen never shows, and 0.2 s later the lobby is not left
        // paused.
        Lobby.OpenUnlockMenu(0);
        Assert.False(Lobby.unlockScreen.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(Lobby.paused);
    }

    [Fact]
    public void LobbyTipIsShownOnceAndNotOnTheNextVisit()
    {
        // On a first visit the tip opens and tutorial_lobby is saved at once. Each Submit moves to
        // the next tip, and after the second tip the page closes.
        TestHost.Menu(firstVisit: true);
        TutorialTipsCanvas tips = Lobby.tutorialScreen;
        Assert.Same(tips, Lobby.currentPage);
        Assert.True(SaveManager.LoadBool("tutorial_lobby"));
        Assert.Equal("Walk with the arrows.", tips.tipDisplay.text);

        Engine.Run(0.5f);
        TestHost.Tap("UI/Submit");
        Assert.Equal("Stand by someone and press Confirm to talk.", tips.tipDisplay.text);
        TestHost.Tap("UI/Submit");
        Assert.Null(Lobby.currentPage);

        ReloadLobby();
        Assert.Null(Lobby.currentPage);
        // On the next visit not even the tutorial manager exists.
        Assert.Null(Object.FindObjectOfType<MenuTutorialManager>());
    }

    [Fact]
    public void SettingsApplyAndSaveButResolutionIsLockedInExclusiveFullscreen()
    {
        TestHost.Menu();
        TestHost.Tap("Menu/Start");
        SettingsMenu page = Lobby.settingsMenu;
        Assert.Same(page, Lobby.currentPage);

        // One step back turns Vsync off, applying it and saving it under "Vsync", whose fallback
        // here is 1.
        page.Vsync.PreviousItem();
        page.GeralVolume.slider.value = 0.2f;
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(0, PlayerPrefs.GetInt("Vsync", 1));
        Assert.Equal(0.2f, SaveManager.LoadFloat("master"));

        page.DisplayMode.PreviousItem();
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal("Windowed", page.DisplayMode.valueText.text);     // its Menu/ term translated
        page.Resolution.NextItem();
        // In windowed mode the next resolution gives a width of 1600.
        Assert.Equal(1600, Screen.width);

        page.DisplayMode.NextItem();
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        // Exclusive fullscreen forces a width of 1920 and hides the resolution picker.
        Assert.Equal(1920, Screen.width);
        Assert.False(page.Resolution.gameObject.activeSelf);
        // A step while locked keeps the width at 1920 and leaves the saved index at 2.
        page.Resolution.NextItem();
        Assert.Equal(1920, Screen.width);
        Assert.Equal(2, PlayerPrefs.GetInt("Resolution", 1));
    }
}
