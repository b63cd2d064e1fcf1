/*
 * Coordinates the lobby: it holds the ten menu pages, hands control to the player who opened one,
 * toggles coop and fades the black overlay. Each Open method runs the same steps: return if
 * blockInput is set, give control to the calling player, start a 0.3 s input block, close every
 * page, set paused, record currentPage, then activate the page and call its OpenPage. blockInput
 * is read by the Open methods and ActivateMultiplayer, and paused by OnStart. paused goes up at
 * once but comes down only 0.1 s after Unpause. Any coop change restarts LobbyPlayersManager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class LobbyManager : Singleton<LobbyManager>
{
    [Header("Character Selection")]
    public CharactersMenuPage charactersMenu;

    [Header("Stage Selection")]
    public StageSelectionMenu stageSelectionMenu;

    [Header("Recipe Selection")]
    public RecipesMenuPage blessingsMenu;
    [Header("Relic Selection")]
    public RelicManager relicManagerScreen;
    [Header("Settings Screen")]
    public SettingsMenu settingsMenu;
    [Header("Credits Screen")]
    public BaseMenuPage creditScreen;
    [Header("Unlock Screen")]
    public UnlockScreen unlockScreen;
    [Header("Story Screen")]
    public StoryMenuPage storyScreen;
    [Header("Tutorial Screen")]
    public TutorialTipsCanvas tutorialScreen;
    [Header("Bestiary Screen")]
    public BestiaryMenuPage bestiaryScreen;

    [Header("Coop")] public CanvasGroup noDevicesCG;

    [Header("NPCS")]
    public List<LobbyNPC> npcs = new();

    [Header("General")]
    public BaseMenuPage currentPage;

    /// <summary>
    /// Full-screen overlay; alpha 1 hides the scene.
    /// </summary>
    public CanvasGroup blackScreen;
    /// <summary>
    /// True during the 0.3 s after BlockInput; the Open methods and ActivateMultiplayer return
    /// while it is set.
    /// </summary>
    public bool blockInput;
    /// <summary>
    /// Set by Pause; OnStart opens the settings only while this is false.
    /// </summary>
    public bool paused;

    /// <summary>
    /// Unpauses the SFX bus and the game settings before revealing the lobby with a 1 s fade.
    /// </summary>
    private void Start()
    {
        RuntimeManager.GetBus("bus:/SFX").setPaused(false);
        SettingsManager.Instance.ResumeGame();
        FadeIn(1);
    }

    /// <summary>
    /// Alpha jumps to its start value first, so a fade called mid-fade starts over from fully
    /// opaque (FadeIn) or fully clear (FadeOut).
    /// </summary>
    public void FadeIn(float time)
    {
        blackScreen.alpha = 1;
        blackScreen.DOFade(0, time);
    }

    public void FadeOut(float time)
    {
        blackScreen.alpha = 0;
        blackScreen.DOFade(1, time);
    }

    public void OnChangeMultiplayerState()
    {
        //Reativa todas as janelas de mudar personagem
        LobbyPlayersManager.Instance.Start();
    }

    /// <summary>
    /// True only when none of the ten pages is active in the hierarchy; these are the same pages
    /// CloseMenus hides.
    /// </summary>
    public bool MenusClosed()
    {
        return !charactersMenu.gameObject.activeInHierarchy &&
               !stageSelectionMenu.gameObject.activeInHierarchy &&
               !blessingsMenu.gameObject.activeInHierarchy &&
               !unlockScreen.gameObject.activeInHierarchy &&
               !relicManagerScreen.gameObject.activeInHierarchy &&
               !settingsMenu.gameObject.activeInHierarchy &&
               !creditScreen.gameObject.activeInHierarchy &&
               !storyScreen.gameObject.activeInHierarchy &&
               !tutorialScreen.gameObject.activeInHierarchy &&
               !bestiaryScreen.gameObject.activeInHierarchy;
    }

    public void OnCancel()
    {
        // Checks SettingsManager's pause state, not this class's paused field.
        if (SettingsManager.Instance.isPaused) CloseMenus(); //Se o jogo está pausado, volta a página do lobby
    }

    public void OnStart(int index)
    {
        // paused is cleared only by Unpause, so after CloseMenus alone Start does nothing.
        if (!paused) OpenSettingsMenu(index); //Se estou no lobby, abro a janela de opções;
    }

    #region Open Pages

    /// <summary>
    /// The controlling player is set before the block and close steps; CloseMenus then hides every
    /// page and clears currentPage before the new page is assigned and activated.
    /// </summary>
    public void OpenUnlockMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = unlockScreen;
        unlockScreen.gameObject.SetActive(true);
        unlockScreen.OpenPage(index);
    }

    public void OpenBlessingsMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = blessingsMenu;
        blessingsMenu.gameObject.SetActive(true);
        blessingsMenu.OpenPage(index);
    }

    /// <summary>
    /// Also reached from OnStart while not paused.
    /// </summary>
    public void OpenSettingsMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = settingsMenu;
        settingsMenu.gameObject.SetActive(true);
        settingsMenu.OpenPage(index);
        Debug.Log(3);
    }

    public void OpenStageSelectionMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = stageSelectionMenu;
        stageSelectionMenu.gameObject.SetActive(true);
        stageSelectionMenu.OpenPage(index);
    }

    public void OpenRelicMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = relicManagerScreen;
        relicManagerScreen.gameObject.SetActive(true);
        relicManagerScreen.OpenPage(index);
    }

    /// <summary>
    /// CharactersMenuPage.OpenPage then reloads the slots and the saved character for this player
    /// index.
    /// </summary>
    public void OpenCharactersMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = charactersMenu;
        charactersMenu.gameObject.SetActive(true);
        charactersMenu.OpenPage(index);
    }

    public void OpenCreditsMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = creditScreen;
        creditScreen.gameObject.SetActive(true);
        creditScreen.OpenPage(index);
    }

    public void OpenTutorialMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = tutorialScreen;
        tutorialScreen.gameObject.SetActive(true);
        tutorialScreen.OpenPage(index);
    }

    public void OpenStoryMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = storyScreen;
        storyScreen.gameObject.SetActive(true);
        storyScreen.OpenPage(index);
    }
    
    public void OpenBestiaryMenu(int index)
    {
        if (blockInput) return;
        MultiplayerUISelector.Instance.PlayerToControl(index);
        BlockInput();
        CloseMenus();
        Pause();
        currentPage = bestiaryScreen;
        bestiaryScreen.gameObject.SetActive(true);
        bestiaryScreen.OpenPage(index);
    }
 
    
    #endregion

    /// <summary>
    /// Deactivates the same ten pages MenusClosed checks and clears MultiplayerUISelector. paused
    /// stays set; CloseMenusAndUnpause adds the delayed Unpause.
    /// </summary>
    public void CloseMenus()
    {
        charactersMenu.gameObject.SetActive(false);
        stageSelectionMenu.gameObject.SetActive(false);
        settingsMenu.gameObject.SetActive(false);
        blessingsMenu.gameObject.SetActive(false);
        unlockScreen.gameObject.SetActive(false);
        relicManagerScreen.gameObject.SetActive(false);
        creditScreen.gameObject.SetActive(false);
        storyScreen.gameObject.SetActive(false);
        tutorialScreen.gameObject.SetActive(false);
        bestiaryScreen.gameObject.SetActive(false);

        currentPage = null;
        Singleton<MultiplayerUISelector>.Instance.Clear();
    }

    public void CloseMenusAndUnpause()
    {
        CloseMenus();
        Unpause();
    }

    public void OpenURL()
    {
        Application.OpenURL("https://community.example/invite");
    }
    
    public void OpenWish()
    {
        Application.OpenURL("https://store.steampowered.com/app/0000000/");
    }

    public void ExitToWindows()
    {
        // The Steam API is shut down only when SteamManager reports it initialised; the
        // application quits either way.
        if (SteamManager.Initialized)
            Steamworks.SteamAPI.Shutdown();
        Application.Quit();
    }

    public void BlockInput()
    {
        // Each call starts its own coroutine, and the first to finish clears the flag: with two
        // calls 0.2 s apart, input reopens 0.1 s into the second block.
        StartCoroutine(BlockInputCorou());
    }

    public IEnumerator BlockInputCorou()
    {
        blockInput = true;
        yield return new WaitForSeconds(0.3f);
        blockInput = false;
    }

    #region Multiplayer

    /// <summary>
    /// Works as a toggle: when coop is already on it is turned off; otherwise it is turned on only
    /// if DataCarrier allows it, and if not, the no-devices notice is shown.
    /// </summary>
    public void ActivateMultiplayer(int index)
    {
        if (blockInput) return;
        BlockInput();
        if (DataCarrier.Instance.isMultiplayer)
        {
            DeactivateCoop();
            return;
        }

        if (!DataCarrier.Instance.CanMultiplayer())
        {
            // Finishing any running tween and resetting alpha to 0 makes the notice start again
            // from hidden: 0.3 s fade in, 2 s hold, 0.3 s fade out.
            noDevicesCG.DOComplete();
            noDevicesCG.alpha = 0;

            var sequence = DOTween.Sequence();

            sequence.Append(noDevicesCG.DOFade(1 , 0.3f));
            sequence.AppendInterval(2f);
            sequence.Append(noDevicesCG.DOFade(0, 0.3f));
            return;
        }

        // Enables multiplayer, then LobbyPlayersManager.Start rebuilds the lobby players before
        // the fade reveals them.
        DataCarrier.Instance.ActivateMultiplayer();
        LobbyPlayersManager.Instance.Start();
        FadeIn(1);
    }

    public void DeactivateCoop()
    {
        StartCoroutine(DeactivateCoopCorou());
    }

    public IEnumerator DeactivateCoopCorou()
    {
        FadeIn(1);
        LobbyPlayersManager.Instance.ClearInfo();
        // Waits one frame between clearing player info and switching multiplayer off and
        // restarting the players.
        yield return null;
        DataCarrier.Instance.DeactivateMultiplayer();
        LobbyPlayersManager.Instance.Start();
    }

    #endregion

    public void Pause()
    {
        paused = true;
    }

    public void Unpause()
    {
        StartCoroutine(UnpauseCorou());
    }

    public IEnumerator UnpauseCorou()
    {
        // paused stays true for 0.1 s, so a Start press in that window doesn't reopen the
        // settings.
        yield return new WaitForSeconds(.1f);
        paused = false;
    }

    public LobbyNPC GetNPC(string id)
    {
        // Linear search: the first NPC with a matching id is returned, or null if there is none.
        foreach (var npc in npcs)
            if (npc.npcID == id)
                return npc;

        return null;
    }
}
