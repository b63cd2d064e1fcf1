/*
 * Runs a settings page with three tabbed panels (game, audio, video) and a quit confirmation
 * popup. Each MenuComponent is initialised with its options and current value, read from
 * SettingsManager, SaveManager or PlayerPrefs. Each also gets a listener that writes the choice
 * back and applies it. Start wires the tab buttons and initialises all three panels. OpenPage and
 * OpenPageGame record which player opened the menu, select the game tab button and rebuild the
 * game options for that player. Panel switches and changes to the Resolution row's visibility are
 * followed by RefreshNavigation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using I2.Loc;
using SimpleSettings;
using Steamworks;

public class SettingsMenu : BaseMenuPage
{
    /// <summary>
    /// Index of the player who opened the page. AutoAim reads it for its starting value, and its
    /// listener reads the field when fired, so it follows later OpenPage calls.
    /// </summary>
    public int currentPlayer;

    [Header("Game Panel")]
    public Button OpenGamePanelButton;
    public GameObject GameOptionsPanel;
    public MenuComponent Language;
    public MenuComponent AutoAim, ShowDamage, Vibration, ScreenShake, TurnOffProps;
    public MenuComponent SkillAlpha;

    [Header("Quit Panel")]
    public GameObject quitPopup;
    public Button confirmQuitButton, continueButton;

    [Header("Audio Panel")]
    public Button OpenAudioPanelButton;
    public GameObject AudioOptionsPanel;
    public MenuComponent GeralVolume;
    public MenuComponent MusicVolume;
    public MenuComponent SfxVolume;

    [Header("Video Panel")]
    public Button OpenVideoPanelButton;
    public GameObject VideoOptionsPanel;
    public MenuComponent DisplayMode;
    public MenuComponent Resolution;
    public MenuComponent RefreshRate;
    public MenuComponent Vsync;

    public override void OpenPage(int playerIndex)
    {
        // Set before InitializeGameOptions runs so AutoAim shows this player's setting.
        currentPlayer = playerIndex;

        base.OpenPage(playerIndex);
        // Clearing first matters because EventSystem ignores a request to select the object
        // already selected; this way the button gets a fresh select event.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(OpenGamePanelButton.gameObject);
        SetPanelActive(GameOptionsPanel);
        InitializeGameOptions();
        RefreshNavigation();
    }

    /// <summary>
    /// Reopening path that hides the quit popup and skips base.OpenPage, otherwise repeating
    /// OpenPage's steps.
    /// </summary>
    public void OpenPageGame(int playerIndex)
    {
        quitPopup?.SetActive(false);

        currentPlayer = playerIndex;

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(OpenGamePanelButton.gameObject);
        SetPanelActive(GameOptionsPanel);
        InitializeGameOptions();
        RefreshNavigation();
    }

    void Start()
    {
        // The tab buttons go through SetPanelActive, the same path as SelectGame, SelectAudio and
        // SelectVideo.
        OpenGamePanelButton.onClick.AddListener(() => SetPanelActive(GameOptionsPanel));
        OpenAudioPanelButton.onClick.AddListener(() => SetPanelActive(AudioOptionsPanel));
        OpenVideoPanelButton.onClick.AddListener(() => SetPanelActive(VideoOptionsPanel));
        InitializeGameOptions();
        InitializeAudioOptions();
        InitializeVideoOptions();
        SetPanelActive(GameOptionsPanel);
        RefreshNavigation();
    }

    public void SelectGame() { SetPanelActive(GameOptionsPanel); }
    public void SelectAudio() { SetPanelActive(AudioOptionsPanel); }
    public void SelectVideo() { SetPanelActive(VideoOptionsPanel); }

    /// <summary>
    /// Hides all three panels, then shows the requested one, so only that panel is visible
    /// afterwards when it is one of the three.
    /// </summary>
    void SetPanelActive(GameObject panel)
    {
        GameOptionsPanel.SetActive(false);
        AudioOptionsPanel.SetActive(false);
        VideoOptionsPanel.SetActive(false);
        panel.SetActive(true);
        RefreshNavigation();
    }

    void InitializeGameOptions()
    {
        // Loads localization sources if none are registered yet, so GetAllLanguages has languages
        // to return.
        if (LocalizationManager.Sources.Count == 0)
            LocalizationManager.UpdateSources();

        List<string> languages = LocalizationManager.GetAllLanguages();
        // The starting index is the current language's position in the returned list.
        Language.Init(languages, languages.IndexOf(LocalizationManager.CurrentLanguage));

        Language.onChangeItem.AddListener((selectedLanguage, index) =>
        {
            LocalizationManager.CurrentLanguage = selectedLanguage;
        });

        // Two-option toggles map index 0 to OFF and 1 to ON, so a stored true becomes 1, and a
        // change writes back index == 1.
        AutoAim.Init(new List<string> { "OFF", "ON" }, SettingsManager.Instance.autoAim[currentPlayer] ? 1 : 0);
        AutoAim.onChangeItem.AddListener((selectedOption, index) =>
        {
            SettingsManager.Instance.ChangeAutoAim(currentPlayer, index == 1);
        });

        // ShowDamage and ScreenShake default to ON and TurnOffProps to OFF when nothing is saved
        // under their keys.
        ShowDamage.Init(new List<string> { "OFF", "ON" }, SaveManager.LoadBool("ShowDamage", true) ? 1 : 0);
        ShowDamage.onChangeItem.AddListener((selectedOption, index) =>
        {
            SettingsManager.Instance.SetShowDamage(index == 1);
        });

        // ScreenShake and TurnOffProps are optional; when unassigned their rows are left
        // uninitialised.
        if (ScreenShake != null)
        {
            ScreenShake.Init(new List<string> { "OFF", "ON" }, SaveManager.LoadBool("ScreenShake", true) ? 1 : 0);
            ScreenShake.onChangeItem.AddListener((selectedOption, index) =>
            {
                SettingsManager.Instance.SetScreenShake(index == 1);
            });
        }

        if (TurnOffProps != null)
        {
            TurnOffProps.Init(new List<string> { "OFF", "ON" }, SaveManager.LoadBool("TurnOffProps", false) ? 1 : 0);
            TurnOffProps.onChangeItem.AddListener((selectedOption, index) =>
            {
                SettingsManager.Instance.SetTurnOffProps(index == 1);
            });
        }

        // Vibration keeps the raw index as an int, default 1 (ON), and the listener saves it
        // directly rather than through SettingsManager.
        Vibration.Init(new List<string> { "OFF", "ON" }, SaveManager.LoadInt("Vibration", 1));
        Vibration.onChangeItem.AddListener((selectedOption, index) =>
        {
            SaveManager.SaveInt("Vibration", index);
        });

        // Slider components take one starting value instead of a list and report changes through
        // onChangeSliderValue.
        SkillAlpha.Init(SettingsManager.Instance.SkillsAlpha);
        SkillAlpha.onChangeSliderValue.AddListener((value) =>
        {
            SettingsManager.Instance.SetSkillsAlpha(value);
        });
    }

    void InitializeAudioOptions()
    {
        // Each volume slider starts from SettingsManager's current value and sends every change
        // straight back to it.
        GeralVolume.Init(SettingsManager.Instance.GetMasterVolume());
        GeralVolume.onChangeSliderValue.AddListener((value) =>
        {
            SettingsManager.Instance.SetMasterVolume(value);
        });

        MusicVolume.Init(SettingsManager.Instance.GetMusicVolume());
        MusicVolume.onChangeSliderValue.AddListener((value) =>
        {
            SettingsManager.Instance.SetMusicVolume(value);
        });

        SfxVolume.Init(SettingsManager.Instance.GetSFXVolume());
        SfxVolume.onChangeSliderValue.AddListener((value) =>
        {
            SettingsManager.Instance.SetSFXVolume(value);
        });
    }

    void InitializeVideoOptions()
    {
        // List order fixes the index saved under DisplayMode: 0 exclusive fullscreen, 1 borderless
        // window, 2 windowed.
        List<string> displayModes = new List<string> { "fullscreen_setting_option", "borderless_window_option", "windowed_setting_option" };
        DisplayMode.Init(displayModes, PlayerPrefs.GetInt("DisplayMode", 0));
        DisplayMode.onChangeItem.AddListener((selectedMode, index) =>
        {
            PlayerPrefs.SetInt("DisplayMode", index);

            switch (index)
            {
                case 0:
                    Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                    // Exclusive fullscreen uses the monitor's current resolution and hides the
                    // Resolution row, matching the resolution listener, which ignores picks in
                    // this mode.
                    Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.ExclusiveFullScreen);
                    Resolution.gameObject.SetActive(false);
                    RefreshNavigation();
                    break;
                case 1:
                    // The windowed modes keep the current resolution and show the Resolution row
                    // again.
                    Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                    Resolution.gameObject.SetActive(true);
                    RefreshNavigation();
                    break;
                case 2:
                    Screen.fullScreenMode = FullScreenMode.Windowed;
                    Resolution.gameObject.SetActive(true);
                    RefreshNavigation();
                    break;
            }
        });

        // Entries are parsed by splitting on 'x', e.g. "1600x900" gives width 1600 and height 900.
        // The default index 1 is 1920x1080.
        List<string> resolutions = new List<string> { "2560x1440", "1920x1080", "1600x900", "1366x768", "1280x720" };
        Resolution.Init(resolutions, PlayerPrefs.GetInt("Resolution", 1));
        Resolution.onChangeItem.AddListener((selectedResolution, index) =>
        {
            // In exclusive fullscreen the chosen resolution is neither saved nor applied.
            if (Screen.fullScreenMode != FullScreenMode.ExclusiveFullScreen)
            {
                PlayerPrefs.SetInt("Resolution", index);
                string[] dimensions = resolutions[index].Split('x');
                Screen.SetResolution(int.Parse(dimensions[0]), int.Parse(dimensions[1]), Screen.fullScreenMode);
            }
        });

        List<string> refreshRates = new List<string> { "Unlimited", "60Hz", "75Hz", "120Hz", "144Hz" };
        RefreshRate.Init(refreshRates, PlayerPrefs.GetInt("RefreshRate", 0));
        RefreshRate.onChangeItem.AddListener((selectedRate, index) =>
        {
            PlayerPrefs.SetInt("RefreshRate", index);

            switch (index)
            {
                case 0:
                    // Unity treats -1 as the platform default rather than a fixed cap. The other
                    // indices cap at 60, 75, 120 or 144.
                    Application.targetFrameRate = -1;
                    break;
                case 1:
                    Application.targetFrameRate = 60;
                    break;
                case 2:
                    Application.targetFrameRate = 75;
                    break;
                case 3:
                    Application.targetFrameRate = 120;
                    break;
                case 4:
                    Application.targetFrameRate = 144;
                    break;
            }
        });

        // The index doubles as vSyncCount: 0 turns VSync off, and 1 syncs to every vertical blank.
        // The default is ON.
        Vsync.Init(new List<string> { "OFF", "ON" }, PlayerPrefs.GetInt("Vsync", 1));
        Vsync.onChangeItem.AddListener((selectedOption, index) =>
        {
            PlayerPrefs.SetInt("Vsync", index);
            QualitySettings.vSyncCount = index;
        });

        // Sets the Resolution row's visibility from the current screen mode at startup, by the
        // same rule the DisplayMode listener applies.
        Resolution.gameObject.SetActive(Screen.fullScreenMode != FullScreenMode.ExclusiveFullScreen);
    }

    public void OpenQuitPopup()
    {
        // Focus moves to the confirm button so a controller lands on it; closing returns focus to
        // continueButton.
        quitPopup.gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(confirmQuitButton.gameObject);
    }

    public void CloseQuitPopup()
    {
        quitPopup.gameObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(continueButton.gameObject);
    }

    public void ExitToWindows()
    {
        // Shuts down the Steam API only when SteamManager reports it initialised, then quits.
        if (SteamManager.Initialized)
        {
            SteamAPI.Shutdown();
        }

        Application.Quit();
    }
}
