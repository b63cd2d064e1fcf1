using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays Unity's part for the game's scripts. Registers the scenes, runs the frame loop,
/// prints each scene as it opens, the game's log and the selected control, and turns the keyboard
/// into Input System actions (README lists the keys).
/// </summary>
public static class Program
{
    enum Key
    {
        Up,
        Down,
        Left,
        Right,
        Enter,
        Click,
        Escape,
        Select,
        Start,
        Dash,
        AutoAim,
        Square,
        Triangle,
        LeftButton,
        RightButton,
        Gamepad,
        Device,
        Overlay,
        Quit,
        EditorCall
    }

    static readonly ConcurrentQueue<Key> keys = new ConcurrentQueue<Key>();
    // Each pressed action and the game time after which it goes back to rest.
    static readonly Dictionary<InputAction, double> releases = new Dictionary<InputAction, double>();
    static volatile bool inputEnded;
    // Game seconds run so far, and when the last key was delivered or the last scene opened.
    static double now;
    static double lastEvent;
    static GameObject shownSelection;
    static string shownLanguage;
    static string shownRow;
    static string shownNpc;
    static string shownPage;
    static bool shownNotice;
    // After `n` the keys press the second device's actions (the gamepad's player), until `n` again.
    static bool secondDevice;

    public static void Main(string[] args)
    {
        Engine.Reset();
        // The statistics/ranking server stand-in, in-process, unless GAME_SERVER_URL names a server.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            Console.WriteLine("  Server: " + Scenes.StartServer());
        }
        // A delayed save runs from OnGameSaving to OnGameSaved (a cancelled one is replaced by the next).
        var saveDone = new ManualResetEventSlim(true);
        LocalPlayerPrefs.OnGameSaving += saveDone.Reset;
        LocalPlayerPrefs.OnGameSaved += saveDone.Set;
        InputSystem.AddDevice<Keyboard>();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("== Scene: " + scene.name + " ==");
            lastEvent = now;
        };
        Scenes.Register();
        // A scene named on the command line opens first, as in a build that starts with it.
        if (args.Length > 0)
        {
            SceneManager.LoadScene(args[0]);
        }
        else
        {
            Scenes.Start();
        }

        // A terminal plays in real time and each key acts at once; piped input runs on simulated
        // time, one key every 3 game seconds, and ends 5 game seconds after the input does.
        bool terminal = !Console.IsInputRedirected;
        new Thread(terminal ? ReadTerminal : ReadPipe) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        double real = 0;
        while (!Engine.QuitRequested)
        {
            float dt = 1f / 60f;
            if (terminal)
            {
                Thread.Sleep(15);
                double elapsed = clock.Elapsed.TotalSeconds;
                dt = (float)Math.Clamp(elapsed - real, 0.001, 0.1);
                real = elapsed;
                if (inputEnded && keys.IsEmpty)
                {
                    break;
                }
            }
            // Simulated time does not run ahead of a web request: it is answered within the frame.
            for (int wait = 0; !terminal && UnityEngine.Networking.UnityWebRequest.InFlight > 0 && wait < 10000; wait++)
            {
                Thread.Sleep(1);
            }
            ReleaseDue();
            if ((terminal || now - lastEvent >= 3) && keys.TryDequeue(out Key key))
            {
                Deliver(key);
                lastEvent = now;
                // Quit (q) ends the loop at once: no frame runs after the game's OnApplicationQuit.
                if (Engine.QuitRequested)
                {
                    break;
                }
            }
            else if (!terminal && inputEnded && keys.IsEmpty && now - lastEvent >= 5)
            {
                break;
            }
            Engine.Frame(dt);
            now += dt;
            Show();
        }
        // The save is written 2 s after a change: the host writes what is pending now, and lets a
        // write already under way finish before exiting.
        Task.Run(() => LocalPlayerPrefs.Save()).Wait();
        saveDone.Wait(TimeSpan.FromSeconds(5));
    }

    // A key as the Input System delivers it: the actions go to their value, and back to rest later.
    static void Deliver(Key key)
    {
        // A printable key types into the selected input field, as the engine does; else it is its letter's key.
        if ((int)key >= ' ')
        {
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            TMP_InputField field = selected != null ? selected.GetComponent<TMP_InputField>() : null;
            if (field != null && field.IsInteractable())
            {
                field.text += (char)key;
                Console.WriteLine("  " + field.name + ": " + field.text);
                return;
            }
            if (!Letters.TryGetValue(char.ToLowerInvariant((char)key), out key))
            {
                return;
            }
        }
        switch (key)
        {
            case Key.Quit: Application.Quit(); break;
            case Key.Escape: Hold(0, "UI/Cancel", "Menu/Cancel"); break;
            case Key.Enter: Hold(0, "UI/Submit", "Menu/Confirm"); break;
            // A mouse click on the selected control: UI/Submit alone.
            case Key.Click: Hold(0, "UI/Submit"); break;
            // A terminal gives no key-up: Select counts as held for a second.
            case Key.Select: Hold(1, "Menu/Select", "Player/Select"); break;
            case Key.Start: Hold(0, "Menu/Start", "Player/Start"); break;
            case Key.Dash: Hold(0, "Player/Dash"); break;
            case Key.AutoAim: Hold(0, "Player/AutoAim"); break;
            case Key.Square: Hold(0, "Menu/Square", "Player/Square"); break;
            case Key.Triangle: Hold(0, "Menu/Triangle"); break;
            case Key.LeftButton: Hold(0, "Menu/LeftButton"); break;
            case Key.RightButton: Hold(0, "Menu/RightButton"); break;
            // The designer hotkeys (b, v, g, h) and the library example's (g, f) read legacy Input keys: held for one frame.
            case Key k when (int)k >= 'a':
                Input.SetKey((KeyCode)k, true);
                Engine.Frame();
                Input.SetKey((KeyCode)k, false);
                break;
            // The Steam overlay opened (Shift+Tab in Steam).
            case Key.Overlay: Steamworks.SteamFriends.ActivateGameOverlay(""); break;
            // The inspector's button: the designer's tool that GAME_EDITOR_CALL names.
            case Key.EditorCall: Scenes.EditorCall(Environment.GetEnvironmentVariable("GAME_EDITOR_CALL")); break;
            case Key.Gamepad:
                Console.WriteLine("  Plugged in: " + InputSystem.AddDevice<Gamepad>().name);
                break;
            case Key.Device:
                secondDevice = !secondDevice;
                Console.WriteLine("  Keys: " + (secondDevice ? "Gamepad" : "Keyboard"));
                break;
            default:
                Vector2 direction = key == Key.Up ? Vector2.up : key == Key.Down ? Vector2.down : key == Key.Left ? Vector2.left : Vector2.right;
                Press("UI/Navigate", direction, 0);
                // Walking: a key moves for half a second, and a repeated key keeps walking.
                Press("Menu/Move", direction, 0.5);
                Press("Player/Move", direction, 0.5);
                break;
        }
    }

    static void Hold(double seconds, params string[] actions)
    {
        foreach (string action in actions)
        {
            InputAction found = Scenes.DeviceActions(secondDevice)?.FindAction(action);
            if (found != null)
            {
                found.Press();
                releases[found] = now + seconds;
            }
        }
    }

    static void Press(string action, Vector2 value, double seconds)
    {
        InputAction found = Scenes.DeviceActions(secondDevice)?.FindAction(action);
        if (found != null)
        {
            found.Press(value);
            releases[found] = now + seconds;
        }
    }

    // Releases pressed on an earlier frame whose hold is over.
    static void ReleaseDue()
    {
        foreach (var release in new List<KeyValuePair<InputAction, double>>(releases))
        {
            if (release.Value < now)
            {
                release.Key.Release();
                releases.Remove(release.Key);
            }
        }
    }

    // The selected UI control (and its settings row's value), the language option, the NPC near the first lobby player, the
    // lobby's open page and its notice, when they change.
    static void Show()
    {
        LobbyPlayersManager players = LobbyPlayersManager.Instance;
        MenuCharacter first = players != null && players.playerList.Count > 0 ? players.playerList[0] : null;
        string npc = first != null && first.nearestNpc != null ? first.nearestNpc.npcID : null;
        if (npc != shownNpc)
        {
            shownNpc = npc;
            Console.WriteLine(npc != null ? "  Near: " + npc : "  Near: nobody");
        }
        LobbyManager lobby = LobbyManager.Instance;
        string page = lobby != null && lobby.currentPage != null ? lobby.currentPage.name : null;
        if (page != shownPage)
        {
            shownPage = page;
            Console.WriteLine(page != null ? "  Page open: " + page : "  Page closed");
        }
        bool notice = lobby != null && lobby.noDevicesCG.alpha > 0.5f;
        if (notice != shownNotice && (shownNotice = notice))
        {
            Console.WriteLine("  Notice: " + lobby.noDevicesCG.name);
        }
        EventSystem events = EventSystem.current;
        GameObject selected = events != null ? events.currentSelectedGameObject : null;
        if (selected != shownSelection)
        {
            shownSelection = selected;
            if (selected != null && selected.activeInHierarchy)
            {
                Console.WriteLine("> " + selected.name);
            }
        }
        // The value of the settings row whose control is selected.
        MenuComponent row = selected != null ? selected.GetComponentInParent<MenuComponent>() : null;
        string value = row != null && row != Scenes.LanguagePicker && row.valueText != null ? row.name + ": " + row.valueText.text : null;
        if (value != shownRow && (shownRow = value) != null)
        {
            Console.WriteLine("  " + value);
        }
        MenuComponent language = Scenes.LanguagePicker;
        string text = language != null && language.gameObject.activeInHierarchy ? language.valueText.text : null;
        if (Scenes.LanguagePickers != null)
        {
            text = I2.Loc.LocalizationManager.CurrentLanguage;
        }
        if (text != shownLanguage)
        {
            shownLanguage = text;
            if (!string.IsNullOrEmpty(text))
            {
                Console.WriteLine("  Language: " + text);
            }
        }
    }

    // The letter keys: w/a/s/d walk and navigate, the rest are the game's buttons; space is Enter.
    static readonly Dictionary<char, Key> Letters = new Dictionary<char, Key>
    {
        ['w'] = Key.Up, ['a'] = Key.Left, ['s'] = Key.Down, ['d'] = Key.Right,
        ['e'] = Key.Select, ['p'] = Key.Start, ['j'] = Key.Dash, ['o'] = Key.AutoAim,
        ['r'] = Key.Square, ['t'] = Key.Triangle, ['z'] = Key.LeftButton, ['x'] = Key.RightButton,
        ['c'] = Key.Gamepad, ['n'] = Key.Device, ['m'] = Key.Click, ['i'] = Key.Overlay, ['q'] = Key.Quit,
        ['k'] = Key.EditorCall,
        ['b'] = (Key)KeyCode.B, ['v'] = (Key)KeyCode.V, ['g'] = (Key)KeyCode.G, ['h'] = (Key)KeyCode.H,
        ['f'] = (Key)KeyCode.F, [' '] = Key.Enter
    };

    static void ReadTerminal()
    {
        try
        {
            while (true)
            {
                ConsoleKeyInfo info = Console.ReadKey(true);
                switch (info.Key)
                {
                    case ConsoleKey.UpArrow: keys.Enqueue(Key.Up); break;
                    case ConsoleKey.DownArrow: keys.Enqueue(Key.Down); break;
                    case ConsoleKey.LeftArrow: keys.Enqueue(Key.Left); break;
                    case ConsoleKey.RightArrow: keys.Enqueue(Key.Right); break;
                    case ConsoleKey.Enter: keys.Enqueue(Key.Enter); break;
                    case ConsoleKey.Escape: keys.Enqueue(Key.Escape); break;
                    default: if (!char.IsControl(info.KeyChar)) keys.Enqueue((Key)info.KeyChar); break;
                }
            }
        }
        catch (InvalidOperationException)
        {
            inputEnded = true;
        }
    }

    // Piped input as characters: ESC [ A/B/C/D arrows, newline, ESC, printable keys (w/a/s/d, space, q...).
    static void ReadPipe()
    {
        int previous = -1;
        // One character read ahead tells an arrow (ESC [ A) from a lone ESC before the next key.
        for (int c = Console.In.Read(), next = Console.In.Read(); c >= 0; previous = c, c = next, next = Console.In.Read())
        {
            if (c == 27 && next == '[')
            {
                c = Console.In.Read();
                if (c >= 'A' && c <= 'D')
                {
                    keys.Enqueue(c == 'A' ? Key.Up : c == 'B' ? Key.Down : c == 'C' ? Key.Right : Key.Left);
                }
                next = Console.In.Read();
                continue;
            }
            switch (c)
            {
                case 27: keys.Enqueue(Key.Escape); break;
                case '\r': keys.Enqueue(Key.Enter); break;
                case '\n': if (previous != '\r') keys.Enqueue(Key.Enter); break;
                default: if (!char.IsControl((char)c)) keys.Enqueue((Key)c); break;
            }
        }
        inputEnded = true;
    }
}
