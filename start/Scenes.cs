using System.Collections.Generic;
using PrireliaPorting;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part for the scenes of the start: each setup creates the objects its scene holds and sets
/// their fields, as the scene files would.
/// </summary>
public static partial class Scenes
{
    /// <summary>The game's input actions: the asset of the UI modules and of the cutscene's PlayerInput.</summary>
    public static InputActions Controls { get; private set; }

    /// <summary>The first-launch language picker, while its scene is open.</summary>
    public static MenuComponent LanguagePicker { get; private set; }

    /// <summary>
    /// The actions a device's keys press: the keyboard's are the game's asset, the second device's
    /// those of the player that holds a gamepad (none while no player does).
    /// </summary>
    public static InputActionAsset DeviceActions(bool gamepad)
    {
        if (!gamepad)
        {
            return Controls.asset;
        }
        foreach (PlayerInput input in PlayerInput.all)
        {
            foreach (InputDevice device in input.devices)
            {
                if (device is Gamepad)
                {
                    return input.actions;
                }
            }
        }
        return null;
    }

    public static void Register()
    {
        Controls = new InputActions();
        Engine.RegisterScene("Boot", Boot, 0);
        Engine.RegisterScene("FirstLaunch", FirstLaunch, 1);
        Engine.RegisterScene("TitleScreen", TitleScreen, 2);
        Engine.RegisterScene("InitialCinematic", InitialCinematic, 3);
        Engine.RegisterScene("Menu", Menu, 4);
        Engine.RegisterScene("Stage1", Stage1, 5);
        // Held by no scene of the flow: opened by name (dotnet run --project start -- Login).
        Engine.RegisterScene("Login", Login);
        Engine.RegisterScene("Examples", Examples);
    }

    /// <summary>
    /// The host's bootstrap, like the editor helper that remembers the start scene: PlayerPrefs
    /// "Scene" names the first-launch scene, then the boot scene opens.
    /// </summary>
    public static void Start()
    {
        PlayerPrefs.SetString("Scene", "FirstLaunch");
        SceneManager.LoadScene("Boot");
    }

    // The porting layer that loads the save, and BootScene.
    public static void Boot()
    {
        var go = new GameObject("Boot");
        go.AddComponent<PrireliaManager>();
        go.AddComponent<BootScene>();
    }

    // Language panel (Previous / Confirm / Next buttons under idioma) and splash photo.
    public static void FirstLaunch()
    {
        var controller = new GameObject("FirstSceneController").AddComponent<FirstSceneController>();
        controller.idioma = new GameObject("Idioma", typeof(RectTransform)).AddComponent<CanvasGroup>();
        controller.photo = new GameObject("Photo", typeof(RectTransform)).AddComponent<CanvasGroup>();
        MenuComponent language = Child("Language", controller.idioma.transform, 0, 100).AddComponent<MenuComponent>();
        language.valueText = Child("LanguageText", language.transform, 0, 0).AddComponent<TextMeshProUGUI>();
        language.onChangeItem = new UnityEvent<string, int>();
        language.onChangeSliderValue = new UnityEvent<float>();
        controller.Language = language;
        LanguagePicker = language;
        NewButton("PreviousLanguage", controller.idioma.transform, -200, 0, language.PreviousItem);
        Button confirm = NewButton("Confirm", controller.idioma.transform, 0, 0, controller.ConfirmLanguage);
        NewButton("NextLanguage", controller.idioma.transform, 200, 0, language.NextItem);
        NewEventSystem(confirm.gameObject);
    }

    // Buttons, fish, birds; the intro and ending animations raise FinishInitial / FinishEnd.
    public static void TitleScreen()
    {
        var title = new GameObject("TitleScreenManager", typeof(RectTransform)).AddComponent<TitleScreenManager>();
        title.onPlay = new UnityEvent();
        title.buttonsParent = Child("Buttons", title.transform, 0, 0);
        Button play = NewButton("Play", title.buttonsParent.transform, 0, 0, title.Play);
        NewButton("Discord", title.buttonsParent.transform, 0, -100, title.Discord);
        NewButton("QQ", title.buttonsParent.transform, 0, -200, title.OpenQQ);
        NewButton("Quit", title.buttonsParent.transform, 0, -300, title.Quit);
        title.pressStart = Child("PressStart", title.transform, 0, -400).AddComponent<TextMeshProUGUI>();
        for (int i = 0; i < 3; i++)
        {
            title.fishs.Add(Child("Fish" + i, title.transform, 0, 200));
        }
        GameObject prefabs = Child("Prefabs", title.transform, 0, 0);
        prefabs.SetActive(false);
        title.birdPrefab = Child("Bird", prefabs.transform, 0, 0);
        title.birdPrefab.AddComponent<Image>();
        title.birdParent = Child("Birds", title.transform, 0, 0).transform;
        AnimationEnd.On(title.gameObject, 2f, title.FinishInitial);
        title.endAnim = Child("EndAnim", title.transform, 0, 0);
        AnimationEnd.On(title.endAnim, 1.5f, title.FinishEnd);
        title.endAnim.SetActive(false);
        NewEventSystem(play.gameObject);
    }

    // Holding Select fills the skip bar; the cinematic itself ends after 12 s.
    public static void InitialCinematic()
    {
        var go = new GameObject("Cutscene");
        var cutscene = go.AddComponent<CutsceneController>();
        cutscene.skipBar = Child("SkipBar", go.transform, 0, 0).AddComponent<Slider>();
        cutscene.skipBar.maxValue = 1f;
        var input = go.AddComponent<PlayerInput>();
        input.actions = Controls.asset;
        input.defaultActionMap = "Player";
        var select = new PlayerInput.ActionEvent { actionName = "Player/Select" };
        select.AddListener(cutscene.OnSelectPress);
        input.actionEvents.Add(select);
        AnimationEnd.On(go, 12f, cutscene.EndCutscene);
    }

    // The lobby with its kept managers (save data, settings, achievements, audio), its camera, players and NPCs,
    // and its pages, closed.
    public static void Menu()
    {
        var data = new GameObject("DataCarrier").AddComponent<DataCarrier>();
        data.dontDestroyOnLoad = true;
        data.characterInfo = GameData();
        data.charactersToStartEnable.Add(CharacterEnum.Sid);
        data.onCharacterUnlocked = new UnityEvent<CharacterEnum>();
        data.onRelicUnlocked = new UnityEvent<Relic>();
        data.onChangeMultiplayerState = new UnityEvent();
        data.onChangeRelics = new UnityEvent();
        var settings = new GameObject("SettingsManager").AddComponent<SettingsManager>();
        settings.dontDestroyOnLoad = true;
        settings.autoAim = new List<bool>();
        settings.onChangeSkillsAlpha = new UnityEvent<float>();
        settings.onChangeTurnOffProps = new UnityEvent<bool>();
        var achievements = new GameObject("AchievementManager").AddComponent<AchievementManager>();
        achievements.dontDestroyOnLoad = true;
        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.dontDestroyOnLoad = true;
        // The sound events (FMOD plays nothing here): the effects PlaySfx plays by index and the
        // end-of-run tracks, victory then defeat.
        for (int i = 0; i < 10; i++)
        {
            audio.SFXs.Add(new SFX { name = "Sfx" + i, eventReference = Sound("event:/Sfx/" + i) });
        }
        audio.musics.Add(Sound("event:/Music/Victory"));
        audio.musics.Add(Sound("event:/Music/Defeat"));
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";

        var lobby = new GameObject("LobbyManager", typeof(RectTransform)).AddComponent<LobbyManager>();
        lobby.blackScreen = Child("BlackScreen", lobby.transform, 0, 0).AddComponent<CanvasGroup>();
        lobby.noDevicesCG = Child("NoDevices", lobby.transform, 0, 0).AddComponent<CanvasGroup>();
        lobby.noDevicesCG.alpha = 0f;
        lobby.charactersMenu = CharactersPage(lobby);
        lobby.stageSelectionMenu = StagesPage(lobby);
        lobby.blessingsMenu = RecipesPage(lobby);
        lobby.relicManagerScreen = RelicsPage(lobby);
        lobby.settingsMenu = SettingsPage(lobby.transform);
        lobby.settingsMenu.gameObject.SetActive(false);
        lobby.creditScreen = CreditsMenu(lobby);
        lobby.unlockScreen = UnlockMenu(lobby);
        lobby.storyScreen = StoryPage(lobby);
        lobby.tutorialScreen = TutorialMenu(lobby);
        lobby.bestiaryScreen = BestiaryPage(lobby, data.characterInfo);
        InputSystemUIInputModule module = NewEventSystem(null).GetComponent<InputSystemUIInputModule>();
        var selector = new GameObject("MultiplayerUISelector").AddComponent<MultiplayerUISelector>();
        selector.inputActions = Controls.asset;
        selector.inputSystemUIInputModule = module;
        LobbyPlayers(selector);

        // The NPCs stand in a row to the left and right of where the players join.
        NPC(lobby, "Characters", 3, lobby.OpenCharactersMenu);
        NPC(lobby, "Stages", 6, lobby.OpenStageSelectionMenu);
        NPC(lobby, "Relics", 9, lobby.OpenRelicMenu);
        NPC(lobby, "Recipes", 12, lobby.OpenBlessingsMenu);
        NPC(lobby, "Coop", 15, lobby.ActivateMultiplayer);
        NPC(lobby, "Bestiary", -3, lobby.OpenBestiaryMenu);
        NPC(lobby, "Story", -6, lobby.OpenStoryMenu);
        NPC(lobby, "Credits", -9, lobby.OpenCreditsMenu);
        NPC(lobby, "Tutorial", -12, lobby.OpenTutorialMenu);
        NPC(lobby, "Discord", -15, index => lobby.OpenURL());
        NPC(lobby, "Wishlist", -18, index => lobby.OpenWish());
        LobbyExtras(lobby);
    }

    // The game data: every character in CharacterEnum order, the relics (entry 0 the empty one), the
    // recipes, the stages and the stories.
    static CharacterInfo GameData()
    {
        var info = ScriptableObject.CreateInstance<CharacterInfo>();
        Characters(info);
        Relics(info);
        Recipes(info);
        Stages(info);
        Stories(info);
        RunData(info);
        return info;
    }

    static FMODUnity.EventReference Sound(string path)
    {
        return new FMODUnity.EventReference { Path = path, Guid = new FMOD.GUID { Data1 = path.GetHashCode() | 1 } };
    }

    // A lobby page, closed, with the navigation of its controls.
    static T Page<T>(LobbyManager lobby, string name) where T : Component
    {
        GameObject go = Child(name, lobby.transform, 0, 0);
        go.SetActive(false);
        go.AddComponent<WelroVik.AmazingUINavigation.AmazingUINavigation>();
        return go.AddComponent<T>();
    }

    static GameObject Child(string name, Transform parent, float x, float y)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static Button NewButton(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        var button = Child(name, parent, x, y).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // An EventSystem whose Input System UI module reads the game's UI actions.
    static EventSystem NewEventSystem(GameObject firstSelected)
    {
        var go = new GameObject("EventSystem");
        var events = go.AddComponent<EventSystem>();
        go.AddComponent<InputSystemUIInputModule>().actionsAsset = Controls.asset;
        events.firstSelectedGameObject = firstSelected;
        return events;
    }
}

/// <summary>
/// Unity's Animator part: an animation that plays while its object is active and raises its event
/// when it would end.
/// </summary>
public class AnimationEnd : MonoBehaviour
{
    public float length;
    public UnityEvent onEnd = new UnityEvent();
    private float played;

    public static void On(GameObject go, float length, UnityAction onEnd)
    {
        var animation = go.AddComponent<AnimationEnd>();
        animation.length = length;
        animation.onEnd.AddListener(onEnd);
    }

    private void Update()
    {
        if (played >= length)
        {
            return;
        }
        played += Time.deltaTime;
        if (played >= length)
        {
            onEnd.Invoke();
        }
    }
}
