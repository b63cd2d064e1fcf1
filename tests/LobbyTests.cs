/*
 * Drives the lobby through TestHost and Engine. Each test starts from the menu, taps or holds
 * input actions by their map path, and advances simulated time. It then reads LobbyManager,
 * LobbyPlayersManager, DataCarrier and the settings menu through their Instance properties. The
 * gaps of Engine.Run between presses matter: the lobby ignores a repeat press within 0.3 s, so a
 * test that acts twice must let that time pass first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;

// The lobby hub, local co-op and devices, links and quit.
public class LobbyTests
{
    [Fact]
    public void WalkingToAnNpcAndConfirmingOpensItsPageAndCancelClosesIt()
    {
        // TestHost.Menu hands back the lobby's walking character, whose nearestNpc decides what a
        // Confirm tap opens.
        MenuCharacter player = TestHost.Menu();
        LobbyManager lobby = LobbyManager.Instance;
        TestHost.Tap("Menu/Confirm");                                     // no NPC near: nothing opens
        Assert.Null(lobby.currentPage);

        // Press holds Move until Release, so the character keeps walking left on every frame that
        // Wait runs, until some NPC is in range.
        InputAction move = Scenes.Controls.asset.FindAction("Menu/Move");
        move.Press(Vector2.left);
        Assert.True(TestHost.Wait(() => player.nearestNpc != null));
        move.Release();
        // Walking left from the start reaches the Bestiary NPC first; the asserts below depend on
        // that lobby layout.
        Assert.Equal("Bestiary", player.nearestNpc.npcID);
        TestHost.Tap("Menu/Confirm");
        Assert.Same(lobby.bestiaryScreen, lobby.currentPage);
        Assert.True(lobby.bestiaryScreen.gameObject.activeSelf);

        // Time passes before Cancel is tapped; the 0.2 s after closing then shows that leaving the
        // page does not leave the lobby paused.
        Engine.Run(0.6f);
        TestHost.Tap("Menu/Cancel");
        Assert.Null(lobby.currentPage);
        Assert.False(lobby.bestiaryScreen.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(lobby.paused);

        // A second press within 0.3 s is ignored: the co-op switch toggles once.
        InputSystem.AddDevice<Gamepad>();
        // A gamepad is added first because co-op needs a second device. Talk and the Tap right
        // after it are two presses inside the 0.3 s window, so only one toggle lands and
        // isMultiplayer ends true.
        TestHost.Talk("Coop");
        TestHost.Tap("Menu/Confirm");
        Assert.True(DataCarrier.Instance.isMultiplayer);
    }

    [Fact]
    public void CoopNeedsASecondDeviceThenJoinsASecondPlayer()
    {
        TestHost.Menu();
        LobbyManager lobby = LobbyManager.Instance;
        TestHost.Talk("Coop");
        // With one device, the co-op NPC shows the noDevicesCG notice instead of joining; after
        // 0.5 s it has faded in past 0.9 and still only one player exists.
        Engine.Run(0.5f);
        Assert.True(lobby.noDevicesCG.alpha > 0.9f);                       // the notice
        Assert.Single(LobbyPlayersManager.Instance.playerList);

        InputSystem.AddDevice<Gamepad>();
        TestHost.Talk("Coop");
        Engine.Frame();
        Assert.Equal(2, LobbyPlayersManager.Instance.playerList.Count);
        // The stored bindings list one entry per joined player in join order: the keyboard owner
        // first, then the new gamepad.
        List<PlayerDeviceBinding> bindings = DeviceBindingStorage.Load();
        Assert.Equal(new[] { "Keyboard", "Gamepad" }, bindings.ConvertAll(b => b.deviceLayout));
        Assert.Equal(2, MultiplayerUISelector.Instance.Inputs.Count);

        // 0.4 s passes so the next Talk is not swallowed by the 0.3 s repeat guard.
        Engine.Run(0.4f);
        TestHost.Talk("Coop");                                             // off again
        Engine.Run(0.1f);
        Assert.Single(LobbyPlayersManager.Instance.playerList);
        Assert.False(DataCarrier.Instance.isMultiplayer);
    }

    [Fact]
    public void LinksAreOpenedAndQuitAsksFirst()
    {
        TestHost.Menu();
        var logs = new List<string>();
        // The handler collects every log line; the Wishlist NPC is checked through the OpenURL
        // line it logs.
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        TestHost.Talk("Wishlist");
        Assert.Contains(logs, l => l.StartsWith("OpenURL: https://store"));

        Engine.Run(0.4f);
        TestHost.Tap("Menu/Start");                                        // the settings page
        Engine.Run(0.6f);
        Submit("Quit");
        Assert.True(LobbyManager.Instance.settingsMenu.quitPopup.activeSelf);
        Assert.Equal("ConfirmQuit", EventSystem.current.currentSelectedGameObject.name);
        Submit("CancelQuit");                                              // no: the popup closes
        Assert.False(LobbyManager.Instance.settingsMenu.quitPopup.activeSelf);
        Assert.True(EventSystem.current.currentSelectedGameObject.activeInHierarchy);   // on the page
        Assert.False(Engine.QuitRequested);
        Submit("Quit");
        InputAction submit = Scenes.Controls.asset.FindAction("UI/Submit");
        submit.Press();                                                    // Yes: the quit comes as the frame ends
        // The frame lets the held Submit be read and the quit request be raised at its end;
        // QuitRequested is read only after it.
        Engine.Frame();
        submit.Release();
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain(logs, l => l.Contains("Exception"));
    }

    /// <summary>
    /// Selects the named button under the settings menu, then taps Submit. Array.Find returns null
    /// for an unknown name, so a wrong name fails with a NullReferenceException.
    /// </summary>
    static void Submit(string button)
    {
        var buttons = LobbyManager.Instance.settingsMenu.GetComponentsInChildren<UnityEngine.UI.Button>();
        EventSystem.current.SetSelectedGameObject(System.Array.Find(buttons, b => b.name == button).gameObject);
        TestHost.Tap("UI/Submit");
    }
}
