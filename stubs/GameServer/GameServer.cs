// Stand-in for the game's statistics/ranking server : an HttpListener on 127.0.0.1 that keeps the posted match statistics in memory and answers the ranking and version requests from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    // Paths (the host part of the game's URLs is replaced through GAME_SERVER_URL):
    //   POST /partidas/                                         a match's StatisticsData JSON, kept; answers {"id": n}
    //   GET  /ranking/{version}/{stage}/{coop}/{steamId}/{difficulty}  {"minha_posicao": row or null, "ranking": [rows]}
    //   GET  /score                                             every kept match as a SendJson-shaped array, best first
    //   GET  /status                                            {"status": Version}
    public partial class GameServer
    {
        // Rows in a ranking answer.
        const int RankingSize = 10;

        readonly List<JObject> matches = new List<JObject>();
        HttpListener listener;

        // What GET /status answers; the game compares it with Application.version (0 reads as "server offline").
        public int Version { get; set; }

        // The posted statistics, oldest first.
        public IReadOnlyList<JObject> Matches
        {
            get { lock (matches) { return matches.ToList(); } }
        }

        // Listens on 127.0.0.1 (a free port when 0) and returns the base URL to put in GAME_SERVER_URL.
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            HttpListener current = listener;
            Task.Run(() => Listen(current));
            return url;
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        async Task Listen(HttpListener current)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            bool get = context.Request.HttpMethod == "GET";
            int status = 200;
            JToken body;
            try
            {
                if (context.Request.HttpMethod == "POST" && path[0] == "partidas")
                {
                    string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JObject match = JObject.Parse(text);
                    lock (matches)
                    {
                        matches.Add(match);
                        body = new JObject { ["id"] = matches.Count };
                    }
                    status = 201;
                }
                else if (get && path[0] == "ranking" && path.Length == 6)
                {
                    body = Ranking(path[1], path[2], path[3], path[4], path[5]);
                }
                else if (get && path[0] == "score")
                {
                    body = new JArray(Ordered(Matches).Select(Summary));
                }
                else if (get && path[0] == "status")
                {
                    body = new JObject { ["status"] = Version };
                }
                else
                {
                    status = 404;
                    body = new JObject { ["detail"] = "Not Found" };
                }
            }
            catch (JsonException e)
            {
                status = 400;
                body = new JObject { ["detail"] = e.Message };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // Each player's best match for this version, stage, mode and difficulty, numbered from 1.
        JObject Ranking(string version, string stage, string coop, string steamId, string difficulty)
        {
            IEnumerable<JObject> same = Matches.Where(m => (string)m["version"] == version && (string)m["stage"] == stage
                && string.Equals((string)m["multiplayer"], coop, StringComparison.OrdinalIgnoreCase) && (string)m["difficulty"] == difficulty);
            List<JObject> rows = Ordered(Ordered(same).GroupBy(m => (string)m["steam_id"]).Select(g => g.First()))
                .Select((m, i) =>
                {
                    var row = (JObject)m.DeepClone();
                    row["posicao"] = i + 1;
                    return row;
                })
                .ToList();
            return new JObject
            {
                ["minha_posicao"] = rows.FirstOrDefault(r => (string)r["steam_id"] == steamId),
                ["ranking"] = new JArray(rows.Take(RankingSize))
            };
        }

        // Best first: won matches by the shortest time, then the others by the furthest wave.
        static IEnumerable<JObject> Ordered(IEnumerable<JObject> list)
        {
            return list.OrderBy(m => (bool?)m["win"] == true ? 0 : 1)
                .ThenBy(m => (bool?)m["win"] == true ? (double?)m["total_seconds"] ?? 0 : -((double?)m["wave"] ?? 0));
        }

        // A kept match under the field names of the older summary (SendJson).
        static JObject Summary(JObject m)
        {
            return new JObject
            {
                ["versao"] = m["version"],
                ["nome"] = m["steam_name"],
                ["nome_pc"] = m["nome_pc"],
                ["start_time"] = m["start_time"],
                ["end_time"] = m["end_time_text"],
                ["win"] = m["win"],
                ["coop"] = m["multiplayer"],
                ["final_level"] = m["final_level"],
                ["stage"] = m["stage"],
                ["wave"] = m["wave"],
                ["enemies_quantity"] = m["enemies_quantity"]
            };
        }
    }
}
