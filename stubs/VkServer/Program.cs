// Stand-in for every server the game talks to: VK's sign-in and API, the game's score server, the online
// check and the photo host. Its state lives in memory, seeded from users.json; every answer is computed
// from the request and that state. The game's fixed http URLs reach it as an HTTP proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class VkServer {
    static readonly JsonSerializerOptions vkStyle = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly byte[] gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

    public readonly List<string> log = new List<string>();
    public readonly Dictionary<string, long> tokens = new Dictionary<string, long>();
    public readonly Dictionary<string, int> scores = new Dictionary<string, int>();
    public readonly List<JsonNode> users;
    readonly long me;
    readonly List<long> friendsWithoutApp;
    readonly Dictionary<string, HashSet<long>> groupMembers;
    readonly Dictionary<string, string> storage = new Dictionary<string, string>();
    readonly HashSet<string> sentRequests = new HashSet<string>();
    int lastRequestId;

    public static void Main(string[] args) {
        string url = args.Length > 1 && args[0] == "--urls" ? args[1] : "http://127.0.0.1:5080";
        new VkServer().Start(url).WaitForShutdown();
    }

    public VkServer() {
        JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")));
        me = (long)data["me"];
        users = data["users"].AsArray().ToList();
        friendsWithoutApp = data["friendsWithoutApp"].AsArray().Select(n => (long)n).ToList();
        groupMembers = data["groupMembers"].AsObject().ToDictionary(g => g.Key, g => g.Value.AsArray().Select(n => (long)n).ToHashSet());
    }

    public WebApplication Start(string url) {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        app.Run(Answer);
        app.Start();
        return app;
    }

    Task Answer(HttpContext ctx) {
        string path = ctx.Request.Path.Value;
        Dictionary<string, string> q = ctx.Request.Query.ToDictionary(p => p.Key, p => p.Value.ToString());
        lock (this) {
            string line = path + Uri.UnescapeDataString(ctx.Request.QueryString.Value);
            Console.WriteLine(line);
            log.Add(line);
            if (path == "/authorize") return Send(ctx, SignIn());
            if (path.StartsWith("/method/")) return Send(ctx, Method(path.Substring(8), q));
            if (path == "/and/api.php") return Send(ctx, Score(q));
            if (path == "/__utm.gif") return ctx.Response.Body.WriteAsync(gif, 0, gif.Length);
            if (path.EndsWith(".jpg")) return ctx.Response.WriteAsync(path);
            ctx.Response.StatusCode = 404;
            return Task.CompletedTask;
        }
    }

    static Task Send(HttpContext ctx, JsonNode answer) {
        ctx.Response.ContentType = "application/json; charset=utf-8";
        return ctx.Response.WriteAsync(answer.ToJsonString(vkStyle));
    }

    static JsonNode Response(JsonNode value) { return new JsonObject { ["response"] = value }; }

    static JsonNode Error(int code, string message) {
        return new JsonObject { ["error"] = new JsonObject { ["error_code"] = code, ["error_msg"] = message } };
    }

    JsonNode User(long id) { return users.First(u => (long)u["id"] == id).DeepClone(); }

    JsonNode SignIn() {
        string token = Guid.NewGuid().ToString("N");
        tokens[token] = me;
        return new JsonObject { ["access_token"] = token, ["expires_in"] = 86400, ["user_id"] = me.ToString() };
    }

    JsonNode Score(Dictionary<string, string> q) {
        string viewer = q.GetValueOrDefault("viewer_id", "");
        if (q.GetValueOrDefault("method") == "put") scores[viewer] = int.Parse(q["score"]);
        return Response(new JsonArray(new JsonObject { ["score"] = scores.GetValueOrDefault(viewer).ToString() }));
    }

    JsonNode Method(string name, Dictionary<string, string> q) {
        if (!tokens.TryGetValue(q.GetValueOrDefault("access_token", ""), out long user)) {
            return Error(5, "User authorization failed: invalid access_token.");
        }
        return Run(name, q, user);
    }

    JsonNode Run(string name, Dictionary<string, string> a, long user) {
        switch (name) {
            case "users.get":
                IEnumerable<long> ids = a.ContainsKey("user_ids") ? a["user_ids"].Split(',').Select(long.Parse) : new[] { user };
                return Response(new JsonArray(ids.Select(User).ToArray()));
            case "apps.getFriendsList":
                return Response(new JsonObject { ["count"] = friendsWithoutApp.Count, ["items"] = new JsonArray(friendsWithoutApp.Select(User).ToArray()) });
            case "apps.sendRequest":
                if (!friendsWithoutApp.Contains(long.Parse(a["user_id"]))) return Error(15, "Access denied: user is not a friend without the app.");
                if (!sentRequests.Add(user + ">" + a["user_id"] + ":" + a["type"] + ":" + a["name"])) return Error(15, "Access denied: this request was already sent.");
                return Response(++lastRequestId);
            case "groups.join":
                Members(a["group_id"]).Add(user);
                return Response(1);
            case "groups.isMember":
                return Response(Members(a["group_id"]).Contains(user) ? 1 : 0);
            case "storage.get":
                return Response(storage.GetValueOrDefault(user + ":" + a["key"], ""));
            case "storage.set":
                storage[user + ":" + a["key"]] = a["value"];
                return Response(1);
            case "execute":
                return Execute(a["code"], user);
            default:
                return Error(3, "Unknown method passed.");
        }
    }

    HashSet<long> Members(string group) {
        if (!groupMembers.ContainsKey(group)) groupMembers[group] = new HashSet<long>();
        return groupMembers[group];
    }

    // Runs "var x = API.method({json args})[index];" statements, then "return {"key": x, ...};".
    JsonNode Execute(string code, long user) {
        Dictionary<string, string> vars = new Dictionary<string, string>();
        // VK's execute runs general VKScript, but this stub reads only statements of exactly this
        // shape, with a JSON object literal as the arguments and at most one array index on the
        // result; any other text in the code is skipped without an error, and only a missing
        // return gives error 12.
        foreach (Match m in Regex.Matches(code, @"var\s+(\w+)\s*=\s*API\.([\w.]+)\((\{.*?\})\)(?:\[(\d+)\])?\s*;")) {
            Dictionary<string, string> args = JsonNode.Parse(m.Groups[3].Value).AsObject().ToDictionary(p => p.Key, p => p.Value.ToString());
            JsonNode result = Run(m.Groups[2].Value, args, user);
            if (result["error"] != null) return result;
            JsonNode value = result["response"];
            if (m.Groups[4].Success) value = value[int.Parse(m.Groups[4].Value)];
            vars[m.Groups[1].Value] = value.ToJsonString(vkStyle);
        }
        Match ret = Regex.Match(code, @"return\s*(\{.*\})\s*;");
        if (!ret.Success) return Error(12, "Unable to compile code.");
        return Response(JsonNode.Parse(Regex.Replace(ret.Groups[1].Value, @":\s*(\w+)", v => ":" + vars[v.Groups[1].Value])));
    }
}
