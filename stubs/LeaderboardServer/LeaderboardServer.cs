// Stand-in for the game's leaderboard server, on 127.0.0.1: POST leaderboard/add_result keeps the
// posted user_name and score; GET leaderboard/get_result answers them as a JSON array of objects with
// username and score, best score first. Results are kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class LeaderboardServer
{
    readonly HttpListener listener = new HttpListener();
    readonly List<(string name, int score)> results = new List<(string, int)>();

    public LeaderboardServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() => listener.Close();

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            var request = context.Request;
            var answer = "not found";
            lock (results)
            {
                if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/leaderboard/add_result")
                {
                    var posted = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd());
                    results.Add(((string)posted["user_name"], (int)posted["score"]));
                    answer = "ok";
                }
                else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/leaderboard/get_result")
                    answer = new JsonArray(results.OrderByDescending(r => r.score)
                        .Select(r => (JsonNode)new JsonObject { ["username"] = r.name, ["score"] = r.score }).ToArray()).ToJsonString();
            }
            context.Response.StatusCode = answer == "not found" ? 404 : 200;
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 9000;
        new LeaderboardServer(port);
        Console.WriteLine("leaderboard server on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
