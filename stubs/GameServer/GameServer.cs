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
    // Paths (GAME_SERVER_URL replaces the host of the game's URLs, the path is kept):
    //   POST /partidas/  a match's StatisticsData JSON, kept; answers {"id": n}
    //   GET  /ranking/{version}/{stage}/{coop}/{steamId}/{difficulty}  {"minha_posicao": row or null, "ranking": [rows]}
    //   GET  /score      every kept match in the older SendJson shape, best first (a top-level array)
    //   GET  /status     {"status": Version}
    public partial class GameServer
    {
        // Rows in a ranking answer.
        const int RankingSize = 10;

        // What a ranking row carries of a kept match (StatisticsData field names, posicao added).
        static readonly string[] RowFields = { "version", "steam_name", "steam_id", "multiplayer", "stage", "difficulty", "win", "wave", "total_seconds", "end_time_text", "final_level", "characters_damage_data" };

        // The older SendJson names for some of the same fields.
        static readonly string[] SummaryFields = { "versao", "nome", "nome_pc", "start_time", "end_time", "win", "coop", "final_level", "stage", "wave", "enemies_quantity" };
        static readonly string[] SummarySources = { "version", "steam_name", "nome_pc", "start_time", "end_time_text", "win", "multiplayer", "final_level", "stage", "wave", "enemies_quantity" };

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
            HttpListener current = listener = new HttpListener();
            current.Prefixes.Add(url);
            current.Start();
            Task.Run(async () =>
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
            });
            return url;
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        void Answer(HttpListenerContext context)
        {
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string method = context.Request.HttpMethod;
            int status = 200;
            JToken body;
            try
            {
                if (method == "POST" && path[0] == "partidas")
                {
                    JObject match = JObject.Parse(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    lock (matches)
                    {
                        matches.Add(match);
                        body = new JObject { ["id"] = matches.Count };
                    }
                    status = 201;
                }
                else if (method == "GET" && path[0] == "ranking" && path.Length == 6)
                {
                    body = Ranking(path[1], path[2], path[3], path[4], path[5]);
                }
                else if (method == "GET" && path[0] == "score")
                {
                    body = new JArray(Ordered(Matches).Select(m => Pick(m, SummaryFields, SummarySources)));
                }
                else if (method == "GET" && path[0] == "status")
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

        // Each player's (steam_id's) best match for this version, stage, mode and difficulty, numbered from 1.
        JObject Ranking(string version, string stage, string coop, string steamId, string difficulty)
        {
            IEnumerable<JObject> same = Matches.Where(m => (string)m["version"] == version && (string)m["stage"] == stage
                && string.Equals((string)m["multiplayer"], coop, StringComparison.OrdinalIgnoreCase) && (string)m["difficulty"] == difficulty);
            List<JObject> rows = Ordered(Ordered(same).GroupBy(m => (string)m["steam_id"]).Select(g => g.First()))
                .Select((m, i) =>
                {
                    JObject row = Pick(m, RowFields, RowFields);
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

        // The fields of m named in from, under the names in to; fields m lacks are left out.
        static JObject Pick(JObject m, string[] to, string[] from)
        {
            var picked = new JObject();
            for (int i = 0; i < to.Length; i++)
            {
                if (m[from[i]] != null && m[from[i]].Type != JTokenType.Null)
                {
                    picked[to[i]] = m[from[i]];
                }
            }
            return picked;
        }
    }
}
