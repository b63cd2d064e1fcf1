using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays Unity's part for the game's scripts. Registers the scenes, runs the frame loop,
/// prints each scene as it opens, the game's log and the selected control, and turns the keyboard
/// into Input System actions (arrows / WASD: UI/Navigate, Enter or Space: UI/Submit and held
/// Player/Select, Escape: UI/Cancel, q: quit).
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
        Escape,
        Quit
    }

    static readonly ConcurrentQueue<Key> keys = new ConcurrentQueue<Key>();
    static readonly List<(InputAction action, double at)> releases = new List<(InputAction, double)>();
    static volatile bool inputEnded;
    // Game seconds run so far, and when the last key was delivered or the last scene opened.
    static double now;
    static double lastEvent;
    static GameObject shownSelection;
    static string shownLanguage;

    public static void Main()
    {
        Engine.Reset();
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
        Scenes.Start();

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
            ReleaseDue();
            if ((terminal || now - lastEvent >= 3) && keys.TryDequeue(out Key key))
            {
                Deliver(key);
                lastEvent = now;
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

    // A key as the Input System delivers it: the action goes to its value, and back to rest later.
    static void Deliver(Key key)
    {
        InputActionAsset asset = Scenes.Controls.asset;
        switch (key)
        {
            case Key.Quit:
                Application.Quit();
                break;
            case Key.Escape:
                Tap(asset.FindAction("UI/Cancel"), 0);
                break;
            case Key.Enter:
                Tap(asset.FindAction("UI/Submit"), 0);
                // A terminal gives no key-up: Select counts as held for a second.
                Tap(asset.FindAction("Player/Select"), 1);
                break;
            default:
                InputAction navigate = asset.FindAction("UI/Navigate");
                navigate.Press(key == Key.Up ? Vector2.up : key == Key.Down ? Vector2.down : key == Key.Left ? Vector2.left : Vector2.right);
                releases.Add((navigate, now));
                break;
        }
    }

    static void Tap(InputAction action, double hold)
    {
        action.Press();
        releases.Add((action, now + hold));
    }

    // Releases pressed on an earlier frame whose hold is over.
    static void ReleaseDue()
    {
        foreach (var release in releases.ToArray())
        {
            if (release.at < now)
            {
                release.action.Release();
                releases.Remove(release);
            }
        }
    }

    // The selected UI control and the language option, when they change.
    static void Show()
    {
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
        MenuComponent language = Scenes.LanguagePicker;
        string text = language != null && language.gameObject.activeInHierarchy ? language.valueText.text : null;
        if (text != shownLanguage)
        {
            shownLanguage = text;
            if (!string.IsNullOrEmpty(text))
            {
                Console.WriteLine("  Language: " + text);
            }
        }
    }

    static void ReadTerminal()
    {
        try
        {
            while (true)
            {
                ConsoleKeyInfo info = Console.ReadKey(true);
                switch (info.Key)
                {
                    case ConsoleKey.UpArrow: case ConsoleKey.W: keys.Enqueue(Key.Up); break;
                    case ConsoleKey.DownArrow: case ConsoleKey.S: keys.Enqueue(Key.Down); break;
                    case ConsoleKey.LeftArrow: case ConsoleKey.A: keys.Enqueue(Key.Left); break;
                    case ConsoleKey.RightArrow: case ConsoleKey.D: keys.Enqueue(Key.Right); break;
                    case ConsoleKey.Enter: case ConsoleKey.Spacebar: keys.Enqueue(Key.Enter); break;
                    case ConsoleKey.Escape: keys.Enqueue(Key.Escape); break;
                    case ConsoleKey.Q: keys.Enqueue(Key.Quit); break;
                }
            }
        }
        catch (InvalidOperationException)
        {
            inputEnded = true;
        }
    }

    // Piped input as characters: ESC [ A/B/C/D arrows, w/a/s/d, newline or space, ESC, q.
    static void ReadPipe()
    {
        int previous = -1;
        for (int c = Console.In.Read(); c >= 0; previous = c, c = Console.In.Read())
        {
            if (c == 27)
            {
                c = Console.In.Read();
                if (c != '[')
                {
                    keys.Enqueue(Key.Escape);
                    if (c < 0)
                    {
                        break;
                    }
                }
                else
                {
                    c = Console.In.Read();
                    if (c >= 'A' && c <= 'D')
                    {
                        keys.Enqueue(c == 'A' ? Key.Up : c == 'B' ? Key.Down : c == 'C' ? Key.Right : Key.Left);
                    }
                    continue;
                }
            }
            switch (c)
            {
                case 'w': keys.Enqueue(Key.Up); break;
                case 's': keys.Enqueue(Key.Down); break;
                case 'a': keys.Enqueue(Key.Left); break;
                case 'd': keys.Enqueue(Key.Right); break;
                case ' ': case '\r': keys.Enqueue(Key.Enter); break;
                case '\n': if (previous != '\r') keys.Enqueue(Key.Enter); break;
                case 'q': keys.Enqueue(Key.Quit); break;
            }
        }
        inputEnded = true;
    }
}
