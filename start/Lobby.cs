/*
 * Builds the lobby's parts in code. LobbyPlayers sets up a PlayerInputManager whose player prefab
 * is an avatar with physics, input and a MenuCharacter, and subscribes BindLobbyPlayer so that
 * each joined PlayerInput gets its Menu actions wired through Bind. NPC places talkable characters
 * and adds them to the lobby's list. SettingsPage builds the three option panels from Option and
 * SliderOption rows, plus the quit popup.
 */
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using WelroVik.AmazingUINavigation;

public static partial class Scenes
{
    // The lobby's players: LobbyPlayersManager joins one avatar per selected character from the
    // lobby player prefab (kept inactive here), and MultiplayerUISelector learns of each.
    static void LobbyPlayers(MultiplayerUISelector selector)
    {
        var go = new GameObject("LobbyPlayersManager");
        var manager = go.AddComponent<PlayerInputManager>();
        // The selector hears joins through the serialized playerJoinedEvent, and BindLobbyPlayer
        // through the C# onPlayerJoined event. Both receive the joined PlayerInput.
        manager.playerJoinedEvent.AddListener(selector.OnNewPlayerJoin);
        manager.onPlayerJoined += BindLobbyPlayer;
        go.AddComponent<LobbyPlayersManager>();

        var prefab = new GameObject("LobbyPlayer");
        // The template itself stays inactive, so its own MenuCharacter never runs and its collider
        // never takes part in the scene.
        prefab.SetActive(false);
        prefab.tag = "Player";
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<CircleCollider2D>().radius = 0.3f;
        var input = prefab.AddComponent<PlayerInput>();
        // Every action bound in BindLobbyPlayer lives in the "Menu" map, which is why that map is
        // the default.
        input.actions = Controls.asset;
        input.defaultActionMap = "Menu";
        var character = prefab.AddComponent<MenuCharacter>();
        // Reuses the Rigidbody2D added above rather than adding a second one.
        character.rb = prefab.GetComponent<Rigidbody2D>();
        character.anim = prefab.AddComponent<Animator>();
        character.rend = prefab.AddComponent<SpriteRenderer>();
        // Offsets are relative to the avatar: the shadow sits at its origin, the center 0.4 above
        // it and the interact prompt 1 above it.
        character.center = Child("Center", prefab.transform, 0, 0.4f).transform;
        character.shadow = Child("Shadow", prefab.transform, 0, 0).transform;
        character.interactButton = Child("InteractButton", prefab.transform, 0, 1f);
        // Every event gets an empty UnityEvent now, so later AddListener or Invoke calls on the
        // avatar's copies always have an object to work on.
        character.onPlayerStart = new UnityEvent();
        character.onPlayerConfirm = new UnityEvent();
        character.onPlayerCancel = new UnityEvent();
        character.onPlayerSelect = new UnityEvent();
        character.onPlayerSquare = new UnityEvent();
        character.onPlayerTriangle = new UnityEvent();
        character.onRightButton = new UnityEvent();
        character.onLeftButton = new UnityEvent();
        // Assigned last, after the prefab is fully built, so every joined player is a copy of the
        // finished object.
        manager.playerPrefab = prefab;
    }

    // The prefab's PlayerInput events, bound to the joined avatar's handlers.
    static void BindLobbyPlayer(PlayerInput input)
    {
        MenuCharacter character = input.GetComponent<MenuCharacter>();
        // A joined input without a MenuCharacter gets no bindings at all.
        if (character == null)
        {
            return;
        }
        Bind(input, "Menu/Move", character.OnPlayerMove);
        Bind(input, "Menu/Confirm", character.OnConfirm);
        Bind(input, "Menu/Cancel", character.OnCancel);
        Bind(input, "Menu/Start", character.OnStart);
        Bind(input, "Menu/LeftButton", character.OnLeftButton);
        Bind(input, "Menu/RightButton", character.OnRightButton);
        Bind(input, "Menu/Select", character.OnSelectButton);
        Bind(input, "Menu/Square", character.OnSquareButton);
        Bind(input, "Menu/Triangle", character.OnTriangleButton);
    }

    internal static void Bind(PlayerInput input, string action, UnityAction<InputAction.CallbackContext> handler)
    {
        // Each call appends a new entry and never checks for an existing entry for the same
        // action.
        var actionEvent = new PlayerInput.ActionEvent { actionName = action };
        actionEvent.AddListener(handler);
        input.actionEvents.Add(actionEvent);
    }

    // An NPC in the lobby, 3 units from the next along the walk: near enough to talk to within 2.
    static LobbyNPC NPC(LobbyManager lobby, string id, float x, UnityAction<int> onInteract)
    {
        var go = new GameObject(id);
        // NPCs stand on the x axis at y 0. Their spacing comes entirely from the x the caller
        // passes.
        go.transform.position = new Vector3(x, 0f, 0f);
        // The trigger keeps the collider's default size.
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        var npc = go.AddComponent<LobbyNPC>();
        npc.npcID = id;
        npc.baloon = Child("Baloon", go.transform, 0, 1f);
        // OnInteract carries the caller's handler. OnUnlock starts with no listeners.
        npc.OnInteract = new UnityEvent<int>();
        npc.OnInteract.AddListener(onInteract);
        npc.OnUnlock = new UnityEvent<string>();
        // Registration in lobby.npcs is what lets the lobby find the NPC later by id, for example
        // GetNPC("Tutorial").
        lobby.npcs.Add(npc);
        return npc;
    }

    // The settings page (the lobby's, and a run's pause menu): game, audio and video panels of
    // options, and the quit popup.
    static SettingsMenu SettingsPage(Transform parent)
    {
        GameObject go = Child("Settings", parent, 0, 0);
        go.AddComponent<AmazingUINavigation>();
        var page = go.AddComponent<SettingsMenu>();
        page.GameOptionsPanel = Child("GamePanel", go.transform, 0, 0);
        page.AudioOptionsPanel = Child("AudioPanel", go.transform, 0, 0);
        page.VideoOptionsPanel = Child("VideoPanel", go.transform, 0, 0);
        // The four tabs sit in a row at y 480, from x -300 to 300 in steps of 200. Quit has no
        // field of its own.
        page.OpenGamePanelButton = NewButton("Game", go.transform, -300, 480, page.SelectGame);
        page.OpenAudioPanelButton = NewButton("Audio", go.transform, -100, 480, page.SelectAudio);
        page.OpenVideoPanelButton = NewButton("Video", go.transform, 100, 480, page.SelectVideo);
        NewButton("Quit", go.transform, 300, 480, page.OpenQuitPopup);
        // Back has an empty click listener, and continueButton is the same button.
        page.backButton = NewButton("Back", go.transform, 0, -480, () => { });
        page.continueButton = page.backButton;

        Transform game = page.GameOptionsPanel.transform;
        // Rows step down by 120 from 360. The game panel's seven rows therefore run from Language
        // at 360 to SkillAlpha at -360.
        page.Language = Option("Language", game, 360);
        page.AutoAim = Option("AutoAim", game, 240);
        page.ShowDamage = Option("ShowDamage", game, 120);
        page.Vibration = Option("Vibration", game, 0);
        page.ScreenShake = Option("ScreenShake", game, -120);
        page.TurnOffProps = Option("TurnOffProps", game, -240);
        page.SkillAlpha = SliderOption("SkillAlpha", game, -360);
        Transform audio = page.AudioOptionsPanel.transform;
        page.GeralVolume = SliderOption("MasterVolume", audio, 360);
        page.MusicVolume = SliderOption("MusicVolume", audio, 240);
        page.SfxVolume = SliderOption("SfxVolume", audio, 120);
        Transform video = page.VideoOptionsPanel.transform;
        page.DisplayMode = Option("DisplayMode", video, 360);
        // Resolutions and refresh rates are shown as raw values rather than "Menu/" terms.
        page.Resolution = Option("Resolution", video, 240, false);
        page.RefreshRate = Option("RefreshRate", video, 120, false);
        page.Vsync = Option("Vsync", video, 0);

        page.quitPopup = Child("QuitPopup", go.transform, 0, -600);
        page.confirmQuitButton = NewButton("ConfirmQuit", page.quitPopup.transform, -100, 0, page.ExitToWindows);
        NewButton("CancelQuit", page.quitPopup.transform, 100, 0, page.CloseQuitPopup);
        // The popup is hidden only after its buttons have been created under it.
        page.quitPopup.SetActive(false);
        return page;
    }

    // A row that cycles its options with a Previous and a Next button; its options are "Menu/"
    // terms unless localize is off (resolutions and refresh rates).
    static MenuComponent Option(string name, Transform parent, float y, bool localize = true)
    {
        MenuComponent option = Child(name, parent, 0, y).AddComponent<MenuComponent>();
        option.localize = localize;
        option.valueText = Child(name + "Text", option.transform, 0, 0).AddComponent<TextMeshProUGUI>();
        // Localize is added even when localize is off.
        option.valueText.gameObject.AddComponent<Localize>();
        option.onChangeItem = new UnityEvent<string, int>();
        option.onChangeSliderValue = new UnityEvent<float>();
        // Previous sits 100 to the left of the row and Next 100 to the right.
        NewButton(name + "Previous", option.transform, -100, 0, option.PreviousItem);
        NewButton(name + "Next", option.transform, 100, 0, option.NextItem);
        return option;
    }

    // A row with a slider from 0 to 1, moved by left and right (no neighbours on those sides).
    static MenuComponent SliderOption(string name, Transform parent, float y)
    {
        MenuComponent option = Child(name, parent, 0, y).AddComponent<MenuComponent>();
        option.onChangeItem = new UnityEvent<string, int>();
        option.onChangeSliderValue = new UnityEvent<float>();
        // Slider rows get no valueText, so Program.Show prints no value line when one of them is
        // selected.
        option.slider = Child(name + "Slider", option.transform, 0, 0).AddComponent<Slider>();
        // Only the maximum is set here; the minimum keeps the Slider's own default.
        option.slider.maxValue = 1f;
        var sides = option.slider.gameObject.AddComponent<NavigationSettings>();
        sides.acceptsLeftAssignments = false;
        sides.acceptsRightAssignments = false;
        return option;
    }
}
