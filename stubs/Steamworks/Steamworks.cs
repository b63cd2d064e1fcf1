// Stand-in for Steamworks.NET : a signed-in platform service in memory; the user comes from STEAM_USER_NAME / STEAM_USER_ID.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public partial struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
        public override bool Equals(object obj) => obj is CSteamID other && Equals(other);
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }

    public partial struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public static partial class SteamAPI
    {
        // Host: false plays a machine without the Steam client, where Init fails (STEAM_RUNNING=0 starts so).
        public static bool ClientRunning { get; set; } = Environment.GetEnvironmentVariable("STEAM_RUNNING") != "0";

        internal static bool Initialized { get; private set; }
        // Callbacks wait here until RunCallbacks, as Steam delivers them.
        private static readonly Queue<Action> s_Pending = new Queue<Action>();

        public static bool Init()
        {
            Initialized = ClientRunning;
            return Initialized;
        }

        public static void Shutdown()
        {
            Initialized = false;
            s_Pending.Clear();
        }

        internal static void Enqueue(Action callback)
        {
            s_Pending.Enqueue(callback);
        }

        public static void RunCallbacks()
        {
            while (s_Pending.Count > 0)
            {
                s_Pending.Dequeue()();
            }
        }
    }

    // A handler for one kind of callback; it stays registered while something holds it (Steam drops collected ones).
    public sealed partial class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<WeakReference<Callback<T>>> s_Registered = new List<WeakReference<Callback<T>>>();
        private readonly DispatchDelegate m_Func;

        private Callback(DispatchDelegate func)
        {
            m_Func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            s_Registered.Add(new WeakReference<Callback<T>>(callback));
            return callback;
        }

        // Steam raising this callback: each handler still held runs at the next RunCallbacks.
        internal static void Post(T param)
        {
            foreach (WeakReference<Callback<T>> registered in s_Registered)
            {
                if (registered.TryGetTarget(out Callback<T> callback))
                {
                    SteamAPI.Enqueue(() => callback.m_Func(param));
                }
            }
        }
    }

    public static partial class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            // Answers even before Init, with STEAM_USER_ID when it parses as a number and
            // otherwise one fixed id; Steamworks.NET throws when the API is not initialized.
            return new CSteamID(ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_USER_ID"), out ulong id) ? id : 76561190000000001UL);
        }
    }

    public static partial class SteamFriends
    {
        private static readonly Dictionary<string, string> s_RichPresence = new Dictionary<string, string>();

        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_USER_NAME");
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }

        // Host: the user opens the Steam overlay (Shift+Tab); Steam reports it as GameOverlayActivated_t.
        public static void ActivateGameOverlay(string pchDialog)
        {
            if (SteamAPI.Initialized)
            {
                // pchDialog is ignored and only an opening is posted; Steam sends a second
                // GameOverlayActivated_t with m_bActive 0 when the overlay closes.
                Callback<GameOverlayActivated_t>.Post(new GameOverlayActivated_t { m_bActive = 1 });
            }
        }

        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (string.IsNullOrEmpty(pchValue))
            {
                s_RichPresence.Remove(pchKey);
            }
            else
            {
                s_RichPresence[pchKey] = pchValue;
            }
            // Always true here; Steam returns false for a key or value that is too long or once
            // too many keys are set.
            return true;
        }
    }

    public static partial class SteamUserStats
    {
        private static readonly HashSet<string> s_Achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            // No UserStatsReceived_t callback follows here, while Steam answers this request with
            // one.
            return SteamAPI.Initialized;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_Achieved.Contains(pchName);
            return SteamAPI.Initialized;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.Initialized)
            {
                return false;
            }
            s_Achieved.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return SteamAPI.Initialized;
        }

        // No stats are kept besides achievements, so bAchievementsToo decides whether anything is cleared.
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamAPI.Initialized)
            {
                return false;
            }
            if (bAchievementsToo)
            {
                s_Achieved.Clear();
            }
            return true;
        }
    }
}
