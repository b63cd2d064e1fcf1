/*
 * Runs the in-run menus: skill capture, upgrade, reward, event, tutorial, settings, the trait info
 * panel and the end-of-run screens. The menu openers close every menu first and hand UI control to
 * one player through MultiplayerUISelector. They then pause the game through SettingsManager,
 * activate the menu and fill it. CloseMenus undoes all of this and resumes the game. The reroll
 * count lives in GameManager.Rerolls and is shared by the capture and upgrade menus. Victory and
 * defeat run as coroutines that zoom the camera, show a banner and then open the statistics
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelroVik.AmazingUINavigation;
using ES3Internal;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZLinq;

public class UIManager : Singleton<UIManager>
{
    #region Variables
    #region Inspector variables

    [SerializeField] private GameObject statisticMenu;

    [Header("Final Menu")]
    public EndgameStatsScreen endgameStatsScreen;
    public TMPro.TextMeshProUGUI finalCrystalReward;
    public TMPro.TextMeshProUGUI finalTime;
    public TMPro.TextMeshProUGUI finalEnemiesKiled;
    public TMPro.TextMeshProUGUI finalDamageTaken;
    public TMPro.TextMeshProUGUI finalDamageHealed;
    [SerializeField] private GameObject victory;
    [SerializeField] private GameObject defeat;
    public UnityEngine.UI.Button restartEnd;

    [Header("Menu Settings")]
    [SerializeField] private SettingsMenu settings;
    [SerializeField] Button settingsContinue;
    [SerializeField] public GameObject traitInfoMenu;

    const float AFTER_MENU_INVINCIBILITY = 2f;

    [Header("Menu Reward")]
    [SerializeField] NewRewardCardMenu rewardsMenu;
    [SerializeField] List<EventCardPrefab> rewardCardsPrefabs;
    [SerializeField] Image rewardPlayerText;
    [SerializeField] CharacterVisualSelector rewardPlayerCharacter;

    AmazingUINavigation rewardNavigation;

    [Header("Menu Event")]
    [SerializeField] EventScreen eventsMenu;

    [Header("Tutorial Event")]
    [SerializeField] public TutorialTipsCanvas tutorialMenu;
    [SerializeField] Tutorial tutorial;

    [SerializeField] NewSquadMemberCardSelectionMenu captureMenu;
    [SerializeField] Image capturePlayerText;
    [SerializeField] CharacterVisualSelector capturePlayerCharacter;
    [Header("Menu Capture")]
    public List<Sprite> playerTextImages = new List<Sprite>();
    
    /// <summary>
    /// Cached in Start and refreshed after a capture reroll, so controller navigation follows the
    /// newly activated skill slots.
    /// </summary>
    AmazingUINavigation captureNavigation;

    [SerializeField] List<SkillSuppCaptureUI> skillsUI;
    [SerializeField] Button rerollCapture;

    [Header("Menu Upgrade")]
    [SerializeField] NewUpgradeCardSelectionMenu upgradesMenu;
    [SerializeField] Image upgradePlayerText;
    [SerializeField] CharacterVisualSelector upgradePlayerCharacter;

    /// <summary>
    /// Cached in Start and refreshed after an upgrade reroll, so navigation follows the rebuilt
    /// upgrade cards.
    /// </summary>
    AmazingUINavigation upgradeNavigation;

    [SerializeField] List<UpgradePrefab> upgradesPrefabs;
    [SerializeField] Button rerollUpg;

    #endregion

    #region Internal variables

    /// <summary>
    /// Created and enabled in Start and kept as a field for the lifetime of this manager.
    /// </summary>
    InputActions inputActions;
    /// <summary>
    /// Set by OpenUpgradesMenuCorou and OpenRewardsMenu. RerollUpgrades rebuilds cards for this
    /// player, so an upgrade menu must have been opened before a reroll.
    /// </summary>
    Player currentPlayer;
    /// <summary>
    /// Written by both capture entry points and read by RandomSkills to choose the level of the
    /// offered skills.
    /// </summary>
    PokeballType currentPokeball;

    /// <summary>
    /// Parity of this counter makes BuyRandomUpgrade alternate between a main-skill upgrade and an
    /// item or support upgrade.
    /// </summary>
    int randomUpgradesCount = 0;

    #endregion 
    #endregion

    /// <summary>
    /// Caches the navigation components of the three card menus, hides settings, wires both reroll
    /// buttons and syncs their labels. The reroll methods depend on the navigation fields set here.
    /// </summary>
    void Start()
    {

        inputActions = new InputActions();
        inputActions.Enable();

        captureNavigation = captureMenu.GetComponent<AmazingUINavigation>();
        upgradeNavigation = upgradesMenu.GetComponent<AmazingUINavigation>();
        rewardNavigation = rewardsMenu.GetComponent<AmazingUINavigation>();

        settings.gameObject.SetActive(false);

        rerollCapture.onClick.AddListener(() => { RerollSkills(); });

        rerollUpg.onClick.AddListener(() => { RerollUpgrades(); });

        UpdateRerollText();
    }

    /// <summary>
    /// Maps the ball to a tier: ULTRABALL gives 1, MASTERBALL gives 2, and every other ball,
    /// POKEBALL and GREATBALL included, gives 0. Unlike InitializeSkillsUI, it passes a fixed
    /// character and grants no after-menu invincibility.
    /// </summary>
    public void CaptureSpecificCharacter(PokeballType pokeballType, CharacterEnum characterEnum)
    {
        currentPokeball = pokeballType;
        int type = 0;

        switch (pokeballType)
        {
            case PokeballType.ULTRABALL:
                type = 1;
                break;
            case PokeballType.MASTERBALL:
                type = 2;
                break;
            default:
                break;
        }

        // CloseMenus resumes the game, so it has to run before PauseGame(true); the reverse order
        // would leave the capture menu open with the game running.
        CloseMenus();
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(Singleton<PlayersManager>.Instance.playerToCollect.playerIndex);
        Singleton<SettingsManager>.Instance.PauseGame(true);
        captureMenu.gameObject.SetActive(true);
        captureMenu.InitializeNewSpecificSquadMember(Singleton<PlayersManager>.Instance.playerToCollect, type, characterEnum);
    }

    public void InitializeSkillsUI(PokeballType pokeballType)
    {
        currentPokeball = pokeballType;
        int type = 0;

        switch (pokeballType)
        {
            case PokeballType.ULTRABALL:
                type = 1;
                break;
            case PokeballType.MASTERBALL:
                type = 2;
                break;
            default:
                break;
        }

        CloseMenus();
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(Singleton<PlayersManager>.Instance.playerToCollect.playerIndex);
        Singleton<SettingsManager>.Instance.PauseGame(true);
        captureMenu.gameObject.SetActive(true);
        captureMenu.InitializeNewSquadMember(Singleton<PlayersManager>.Instance.playerToCollect, type);
        // Called only after the capture menu is up, so the collecting player gets protection when
        // the menu later closes.
        Singleton<PlayersManager>.Instance.AfterMenuInvencibility();
    }

    /// <summary>
    /// Shows the shared count as "x" plus the number, for example "x3". The buttons stay clickable
    /// only while the count is not zero; AddReroll keeps it from going below zero.
    /// </summary>
    public void UpdateRerollText()
    {
        rerollCapture.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "x" + Singleton<GameManager>.Instance.Rerolls;
        rerollUpg.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "x" + Singleton<GameManager>.Instance.Rerolls;
        if (Singleton<GameManager>.Instance.Rerolls == 0)
        {
            rerollCapture.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "x" + 0;
            rerollUpg.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "x" + 0;
        }

        rerollCapture.interactable = Singleton<GameManager>.Instance.Rerolls != 0;
        rerollUpg.interactable = Singleton<GameManager>.Instance.Rerolls != 0;
    }

    /// <summary>
    /// Rebuilds the cards from the first item of currentPlayer.GetUpgrades(), adds 1 to the saved
    /// "Rerolls" value and spends one shared reroll. The method does not check the count itself;
    /// the buttons disabled at zero keep it from running.
    /// </summary>
    public void RerollUpgrades()
    {
        RandomUpgrades(currentPlayer.GetUpgrades().Item1, currentPlayer);

        SaveManager.AddInt("Rerolls", 1);
        Singleton<GameManager>.Instance.Rerolls--;
        UpdateRerollText();
        if (Singleton<GameManager>.Instance.Rerolls == 0)
        {
            rerollCapture.interactable = false;
            rerollUpg.interactable = false;
        }
        else
        {
            upgradeNavigation.RefreshNavigation();
            // Clearing the selection before selecting the first card makes the EventSystem
            // register the new selection even when the same object was selected before.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(upgradesPrefabs[0].upgradeButton.gameObject);
        }
    }

    /// <summary>
    /// Same flow as RerollUpgrades but for the capture slots. It spends from the same pool, so a
    /// reroll here also disables the upgrade reroll at zero.
    /// </summary>
    public void RerollSkills()
    {
        RandomSkills();
        
        SaveManager.AddInt("Rerolls", 1);
        Singleton<GameManager>.Instance.Rerolls--;
        UpdateRerollText();
        if (Singleton<GameManager>.Instance.Rerolls == 0)
        {
            rerollCapture.interactable = false;
            rerollUpg.interactable = false;
        }
        else
        {
            captureNavigation.RefreshNavigation();
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(skillsUI[0].captureButton.gameObject);
        }
    }

    /// <summary>
    /// Collects unlocked skills and shuffles them. It drops any skill the collecting player already
    /// owns, matched by characterSupp.skill, and shows up to four.
    /// </summary>
    public void RandomSkills()
    {
        foreach (SkillSuppCaptureUI skillSuppCaptureUI in skillsUI)
        {
            skillSuppCaptureUI.gameObject.SetActive(false);
        }

        List<Character> possibleSkills = new List<Character>();

        foreach (Character character in Singleton<PlayersManager>.Instance.skills)
        {
            // Levels below are written onto the values returned by Clone, not onto the entries of
            // PlayersManager.skills.
            if (character.unlocked) possibleSkills.Add((Character)character.Clone());
        }
        // Shuffling before filtering still leaves a random order, so the first four survivors are
        // a random pick.
        possibleSkills.Shuffle();

        possibleSkills = possibleSkills.AsValueEnumerable().Where(skill => !Singleton<PlayersManager>.Instance.playerToCollect.AdquiredSkills.AsValueEnumerable().Any(ps => ps.skill == skill.characterSupp.skill)).ToList();

        foreach(Character item in possibleSkills)
        {
            // Level follows the ball: POKEBALL 0, GREATBALL 1, ULTRABALL 2, MASTERBALL 3; any
            // other value leaves the cloned level as it was.
            switch (currentPokeball)
            {
                case PokeballType.POKEBALL:
                    item.characterSupp.skillLevel = 0;
                    break;
                case PokeballType.GREATBALL:
                    item.characterSupp.skillLevel = 1;
                    break;
                case PokeballType.ULTRABALL:
                    item.characterSupp.skillLevel = 2;
                    break;
                case PokeballType.MASTERBALL:
                    item.characterSupp.skillLevel = 3;
                    break;
                default:
                    break;
            }
        }

        // Caps the slots shown: six candidates fill four slots, while two candidates fill two and
        // leave the rest hidden from the loop above.
        int count = 4;

        if (possibleSkills.Count < 4)
        {
            count = possibleSkills.Count;
        }

        rerollCapture.gameObject.SetActive(true);
        for(int i = 0; i < count; ++i)
        {
            skillsUI[i].gameObject.SetActive(true);
            skillsUI[i].Initialize(possibleSkills[i]);
        }
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(skillsUI[0].captureButton.gameObject);
    }

    #region Menus Openers

    /// <summary>
    /// Clears the black screen before pausing so the event menu is not drawn behind it.
    /// </summary>
    public void OpenEventMenu(BaseEvent _event)
    {
        CloseMenus();
        Singleton<NewUIManager>.Instance.ClearBlackScreen();
        Singleton<SettingsManager>.Instance.PauseGame(true);
        eventsMenu.gameObject.SetActive(true);
        eventsMenu.Initialize(_event);
    }
    /// <summary>
    /// Opens the tutorial assigned in the inspector field, so it can be called without an argument.
    /// </summary>
    public void tuto()
    {
        OpenTutorialMenu(tutorial);
    }

    public void OpenTutorialMenu(Tutorial _tutorial)
    {
        CloseMenus();
        Singleton<SettingsManager>.Instance.PauseGame(true);
        tutorialMenu.gameObject.SetActive(true);
        tutorialMenu.Set(_tutorial);
    }

    public void OpenUpgradesMenu(List<Upgrade> upgrades, Player player)
    {
        StartCoroutine(OpenUpgradesMenuCorou(upgrades, player));
    }

    /// <summary>
    /// Waits while the game is paused or all menus are locked, so an upgrade offer never replaces
    /// another open menu. Once that clears, it takes control, sets currentPlayer and fills the
    /// cards from the player.
    /// </summary>
    public IEnumerator OpenUpgradesMenuCorou(List<Upgrade> upgrades, Player player)
    {
        yield return new WaitWhile(() => Singleton<SettingsManager>.Instance.isPaused || Singleton<SettingsManager>.Instance.lockAllMenus);

        CloseMenus();
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(player.playerIndex);
        Singleton<SettingsManager>.Instance.PauseGame(true);
        upgradesMenu.gameObject.SetActive(true);
        currentPlayer = player;
        upgradesMenu.InitializeUpgrades(player);
    }

    public void OpenRewardsMenu()
    {
        // The controlling index is read before CloseMenus calls Clear on the selector, then passed
        // back to PlayerToControl so the same player keeps control.
        currentPlayer = Singleton<PlayersManager>.Instance.playerList[Singleton<MultiplayerUISelector>.Instance.playerToControlIndex];

        CloseMenus();
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(Singleton<MultiplayerUISelector>.Instance.playerToControlIndex);
        Singleton<SettingsManager>.Instance.PauseGame(true);
        rewardsMenu.gameObject.SetActive(true);
        rewardsMenu.InitializeNewRewards(currentPlayer);
        Singleton<PlayersManager>.Instance.AfterMenuInvencibility();
    }

    /// <summary>
    /// Hides every card, then shows one card per upgrade, so upgrades.Count must not exceed
    /// upgradesPrefabs.Count. An empty list heals the player by 10 and closes the menus.
    /// </summary>
    public void RandomUpgrades(List<Upgrade> upgrades, Player player)
    {
        foreach (UpgradePrefab item in upgradesPrefabs)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < upgrades.Count; i++)
        {
            var count = i;
            // upg is a fresh local each iteration, so each button's listener applies its own
            // upgrade rather than the last one.
            var upg = upgrades[count];

            upgradesPrefabs[count].gameObject.SetActive(true);

            if (upgrades[count] is UpgradeSkill s && s.maxLevel == 10)
            {
                upgradesPrefabs[count].StartUpgrade(upg);
            }
            else
            {
                upgradesPrefabs[count].StartUpgrade(upg);
            }
            
            
            // Removing old listeners first stops handlers from earlier opens or rerolls stacking
            // on the same button.
            upgradesPrefabs[count].upgradeButton.onClick.RemoveAllListeners();
            upgradesPrefabs[count].upgradeButton.onClick.AddListener(() =>
            {
                upg.ApplyUpgrade(player);
                Singleton<AudioManager>.Instance.PlaySfx(8, null);
                CloseMenus();
            });

            
        }


        if (upgrades.Count == 0)
        {
            player.Heal(10, true);
            CloseMenus();
        }
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(upgradesPrefabs[0].upgradeButton.gameObject);

    }

    #endregion


    /// <summary>
    /// Unpauses the SFX bus that OpenSettings pauses, hides every menu panel and releases player
    /// control before resuming. The endgame, victory and defeat objects are not touched here.
    /// </summary>
    public void CloseMenus()
    {
        RuntimeManager.GetBus("bus:/SFX").setPaused(false);
        settings.gameObject.SetActive(false);
        rewardsMenu.gameObject.SetActive(false);
        captureMenu.gameObject.SetActive(false);
        upgradesMenu.gameObject.SetActive(false);
        eventsMenu.gameObject.SetActive(false);
        tutorialMenu.gameObject.SetActive(false);
        traitInfoMenu.SetActive(false);
        Singleton<MultiplayerUISelector>.Instance.Clear();
        Singleton<SettingsManager>.Instance.ResumeGame();
    }

    /// <summary>
    /// Blocks the pause menu after the game ends or while any card, event, reward or tutorial menu
    /// is open. Settings is not checked, so StartButton can still close it.
    /// </summary>
    public bool CanPause()
    {
        if (Singleton<GameManager>.Instance.gameFinished)
        {
            return false;
        }

        if (captureMenu.gameObject.activeSelf)
        {
            return false;
        }

        if (upgradesMenu.gameObject.activeSelf)
        {
            return false;
        }

        if (eventsMenu.gameObject.activeSelf)
        {
            return false;
        }

        if (rewardsMenu.gameObject.activeSelf)
        {
            return false;
        }

        if (tutorialMenu.gameObject.activeSelf)
        {
            return false;
        }

        return true;
    }

    void Update()
    {
        if (Singleton<GameManager>.Instance.gameFinished)
        {
            return;
        }
    }

    /// <summary>
    /// On even counts, while the main skill is below level 10, it upgrades that skill of
    /// GameManager.player with a random option from 0 to 2. Otherwise it applies one random item or
    /// support upgrade to playerToCollect, or nothing if there are none. With a low skill level,
    /// calls 1 to 4 go skill, other, skill, other.
    /// </summary>
    public void BuyRandomUpgrade()
    {
        UpgradeSkill upgradeSkill = new UpgradeSkill(Singleton<GameManager>.Instance.player.character);

        upgradeSkill.currentLevel = Singleton<GameManager>.Instance.player.Skills[0].skillLevel;

        if (randomUpgradesCount % 2 == 0 && upgradeSkill.currentLevel < 10)
        {
            upgradeSkill.selectedOption = Random.Range(0, 3);
            upgradeSkill.ApplyUpgrade(Singleton<GameManager>.Instance.player);
        }
        else
        {
            List<Upgrade> itensUpgrades = Singleton<PlayersManager>.Instance.playerToCollect.GetItensUpgrades();
            List<Upgrade> suppUpgrades = Singleton<PlayersManager>.Instance.playerToCollect.GetSuppsUpgrades();
            List<Upgrade> upgrades = new List<Upgrade>();
            upgrades.AddRange(itensUpgrades);
            upgrades.AddRange(suppUpgrades);
            if (upgrades.Count > 0)
            {
                upgrades.GetRandomElement().ApplyUpgrade(Singleton<PlayersManager>.Instance.playerToCollect);
            }
            
        }
        randomUpgradesCount++;
    }

    #region Selection Traits
    
    /// <summary>
    /// Ignored unless settings, capture or upgrade is open. Only the controlling player toggles the
    /// trait panel, and closing it goes through CloseTraitInfo to restore focus.
    /// </summary>
    public void SelectButtonPress(Player play)
    {
        if (!settings.gameObject.activeInHierarchy &&
            !captureMenu.gameObject.activeInHierarchy &&
            !upgradesMenu.gameObject.activeInHierarchy)
        {
            return;
        }

        if (play.playerIndex == Singleton<MultiplayerUISelector>.Instance.playerToControlIndex)
        {
            if (traitInfoMenu.gameObject.activeInHierarchy)
            {
                CloseTraitInfo();
            }
            else
            {
                traitInfoMenu.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the trait panel and returns focus to the open menu's first control: the settings
    /// continue button, or the first card. If none of the three menus is open, the panel is left as
    /// it is.
    /// </summary>
    public void CloseTraitInfo()
    {
        if (settings.gameObject.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(settingsContinue.gameObject);
            traitInfoMenu.gameObject.SetActive(false);
        }
        else if (captureMenu.gameObject.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(captureMenu.cards[0].gameObject);
            traitInfoMenu.gameObject.SetActive(false);
        }
        else if (upgradesMenu.gameObject.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(upgradesMenu.cards[0].gameObject);
            traitInfoMenu.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the trait panel to open only for the controlling player. When no eligible menu is open,
    /// it hides the panel for anyone.
    /// </summary>
    public void SelectButton(Player play, bool open)
    {
        if (!settings.gameObject.activeInHierarchy &&
            !captureMenu.gameObject.activeInHierarchy &&
            !upgradesMenu.gameObject.activeInHierarchy)
        {
            traitInfoMenu.gameObject.SetActive(false);
            return;
        }

        if (play.playerIndex == Singleton<MultiplayerUISelector>.Instance.playerToControlIndex)
        {
            traitInfoMenu.gameObject.SetActive(open);
        }
    }
    #endregion
    /// <summary>
    /// Any player can open settings, and that player takes control. Only the controlling player can
    /// close it again.
    /// </summary>
    public void StartButton(Player play)
    {
        if (CanPause() == false)
        {
            return;
        }

        if (!settings.gameObject.activeInHierarchy)
        {
            OpenSettings(play);
        }
        else
        {
            if (play.playerIndex == Singleton<MultiplayerUISelector>.Instance.playerToControlIndex)
            {
                CloseMenus();
            }
        }
    }

    public void StartGame()
    {
        Singleton<SettingsManager>.Instance.ResumeGame();
        Singleton<UIManager>.Instance.CloseMenus();
    }

    /// <summary>
    /// Accepts negative values and clamps the result at zero: with 1 reroll and value -3, the sum
    /// is -2, which is stored as 0.
    /// </summary>
    public void AddReroll(int value)
    {
        Singleton<GameManager>.Instance.Rerolls += value;
        if (Singleton<GameManager>.Instance.Rerolls < 0)
        {
            Singleton<GameManager>.Instance.Rerolls = 0;
        }
        UpdateRerollText();
    }

    /// <summary>
    /// Does nothing while all menus are locked. The SFX bus is paused after CloseMenus because
    /// CloseMenus unpauses it.
    /// </summary>
    public void OpenSettings(Player play)
    {
        if (Singleton<SettingsManager>.Instance.lockAllMenus)
        {
            return;
        }

        Singleton<NewUIManager>.Instance.ClearBlackScreen();
        CloseMenus();
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(play.playerIndex);
        RuntimeManager.GetBus("bus:/SFX").setPaused(true);
        settings.gameObject.SetActive(true);
        settings.OpenPageGame(play.playerIndex);
        Singleton<SettingsManager>.Instance.PauseGame(true);

    }

    /// <summary>
    /// Stops every event on the master FMOD bus immediately so sounds from the current run stop
    /// before the active scene reloads.
    /// </summary>
    public void Restart()
    {
        RuntimeManager.GetBus("bus:/").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void MainMenu()
    {
        RuntimeManager.GetBus("bus:/").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        // When this GameManager flag is set, it stores "Credits" under "NextSceneAfterCutscene" in
        // PlayerPrefs and plays the final cinematic instead of going straight to the menu.
        if (Singleton<GameManager>.Instance.zerouOJogo)
        {
            PlayerPrefs.SetString("NextSceneAfterCutscene", "Credits");
            SceneManager.LoadScene("FinalCinematic");
        }
        else
        {
            SceneManager.LoadScene("Menu");
        }
        
    }

    /// <summary>
    /// Zeroing revives as well as HP before calling Death means no player can come back, so the run
    /// ends.
    /// </summary>
    public void Surrender()
    {
        foreach (Player play in Singleton<PlayersManager>.Instance.playerList)
        {
            play.status.currentHp = 0;
            play.status.currentRevives = 0;
            play.Death(false);
        }
    }

    /// <summary>
    /// Gives UI control to player 0, then runs the victory or defeat sequence.
    /// </summary>
    public void OpenStatisticsFinal(bool victory = false)
    {
        Singleton<MultiplayerUISelector>.Instance.PlayerToControl(0);
        if (victory) StartCoroutine(VictoryCoroutine());
        else StartCoroutine(GameOverCoroutine());
    }

    /// <summary>
    /// The first wait uses scaled time while the camera zooms. The pause comes after it, and the
    /// second wait uses real time, so it still elapses if the pause stops scaled time.
    /// </summary>
    public IEnumerator GameOverCoroutine()
    {
        CloseMenus();

        Singleton<AudioManager>.Instance.Stop();
        Singleton<NewUIManager>.Instance.CloseInfoOnEnd();
        Singleton<GameCameraManager>.Instance.SmoothZoom(1.5f, 1f);

        yield return new WaitForSeconds(1);

        defeat.SetActive(true);
        Singleton<SettingsManager>.Instance.PauseGame(false);

        yield return new WaitForSecondsRealtime(3);

        Singleton<AudioManager>.Instance.PlayEndMusic(false);
        OpenNewStatistics(false);
        yield return null;
    }

    /// <summary>
    /// Same sequence as GameOverCoroutine, but each player first gets one second of invulnerability
    /// covering the zoom.
    /// </summary>
    public IEnumerator VictoryCoroutine()
    {
        CloseMenus();

        Singleton<AudioManager>.Instance.Stop();
        Singleton<NewUIManager>.Instance.CloseInfoOnEnd();
        Singleton<GameCameraManager>.Instance.SmoothZoom(1.5f, 1f);

        foreach (Player play in Singleton<PlayersManager>.Instance.playerList)
        {
            play.Ivulnerability(1f);
        }

        yield return new WaitForSeconds(1);

        victory.SetActive(true);
        Singleton<SettingsManager>.Instance.PauseGame(false);

        yield return new WaitForSecondsRealtime(3);

        Singleton<AudioManager>.Instance.PlayEndMusic(true);
        OpenNewStatistics(true);
        yield return null;
    }

    /// <summary>
    /// Asks StatisticsManager for the finished run's data, then shows and fills the end screen with
    /// it.
    /// </summary>
    public void OpenNewStatistics(bool victory)
    {
        StatisticsData statisticsData = Singleton<StatisticsManager>.Instance.OnFinishGame(victory);
        endgameStatsScreen.gameObject.SetActive(true);
        endgameStatsScreen.UpdateEndStats(statisticsData);
    }

    /// <summary>
    /// Only toggles the panel; focus is left unchanged, unlike CloseTraitInfo.
    /// </summary>
    public void OpenTraitInfoMenu()
    {
        traitInfoMenu.SetActive(true);
    }

    public void CloseTraitInfoMenu()
    {
        traitInfoMenu.SetActive(false);
    }
}
