using System;
using StubServer;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The statistics/ranking server stand-in, once started.</summary>
    public static GameServer Server { get; private set; }

    /// <summary>
    /// Starts the statistics/ranking server stand-in in this process (stopping one started before),
    /// points GAME_SERVER_URL at it and returns its address. Its status answers the game's version
    /// when that is a whole number (else 0, "server offline").
    /// </summary>
    public static string StartServer()
    {
        Server?.Stop();
        Server = new GameServer { Version = int.TryParse(Application.version, out int version) ? version : 0 };
        string url = Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        return url;
    }
}
