// Stand-in for the SignalR 2.x server of hub "MoocHub": the long-polling protocol under /signalr (negotiate, connect,
// reconnect, start, poll, send, abort, ping), the open connections with their users, and server → client pushes.
// Hub methods the client invokes are registered by the area route files: HubMethods.Register("Name", (user, args) => result).
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

/// <summary>One SignalR connection: made by negotiate, open from connect until abort (or 40 s without a poll).</summary>
public class HubClient
{
    public string Id, Token, User;
    public bool Connected;
    public long MessageId;
    public int Polls;
    public DateTime LastSeen = DateTime.UtcNow;
    public readonly List<object> Pending = new();
    public readonly SemaphoreSlim Signal = new(0);
    public bool Alive => Polls > 0 || DateTime.UtcNow - LastSeen < TimeSpan.FromSeconds(40);
}

/// <summary>The MoocHub methods the client can invoke; each gets the caller's user name and the JSON arguments.</summary>
public static class HubMethods
{
    static readonly Dictionary<string, Func<string, JsonElement[], object>> Methods = new(StringComparer.OrdinalIgnoreCase);

    public static void Register(string name, Func<string, JsonElement[], object> method) => Methods[name] = method;

    public static object Invoke(string user, string name, JsonElement[] args) =>
        Methods.TryGetValue(name, out var m) ? m(user, args) : throw new InvalidOperationException("MoocHub has no method " + name);
}

public static class SignalRRoutes
{
    static readonly JsonSerializerOptions Exact = new(); // SignalR's names are PascalCase / single letters, as written

    static IResult Json(object o) => Results.Json(o, Exact);

    static JsonElement Data(object o) => JsonSerializer.SerializeToElement(o, Store.Json); // results and arguments: camelCase like the web API

    /// <summary>Queues a call of the client method on every open connection of the user.</summary>
    public static void Push(Store store, string user, string method, params object[] args)
    {
        lock (store.Lock)
            foreach (var c in store.Connections.Values.Where(c => c.Connected && c.User == user))
            {
                c.Pending.Add(new { H = "MoocHub", M = method, A = args.Select(Data).ToArray() });
                c.Signal.Release();
            }
    }

    static HubClient Find(Store store, HttpContext ctx)
    {
        lock (store.Lock)
        {
            foreach (var dead in store.Connections.Values.Where(c => !c.Alive).ToList()) store.Connections.Remove(dead.Token);
            return store.Connections.GetValueOrDefault(ctx.Request.Query["connectionToken"].ToString());
        }
    }

    public static void Map(WebApplication app, Store store)
    {
        var stopping = app.Lifetime.ApplicationStopping;
        var g = app.MapGroup("/signalr");

        g.MapGet("/negotiate", (HttpContext ctx) =>
        {
            var user = store.UserOf(ctx);
            if (user == null) return Results.Unauthorized();
            var c = new HubClient { Id = Guid.NewGuid().ToString(), Token = Store.NewId(), User = user.UserName };
            lock (store.Lock) store.Connections[c.Token] = c;
            return Json(new
            {
                Url = "/signalr", ConnectionToken = c.Token, ConnectionId = c.Id, KeepAliveTimeout = (double?)null,
                DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = "1.5",
                TransportConnectTimeout = 5.0, LongPollDelay = 0.0
            });
        });

        g.MapGet("/ping", () => Json(new { Response = "pong" }));

        g.MapGet("/start", (HttpContext ctx) => Find(store, ctx) == null ? Results.StatusCode(403) : Json(new { Response = "started" }));

        // connect answers at once with the init message (S = 1); reconnect and poll wait up to 25 s for messages.
        foreach (var op in new[] { "connect", "reconnect", "poll" })
            g.MapMethods("/" + op, new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var c = Find(store, ctx);
                if (c == null) return Results.StatusCode(403);
                if (op == "connect")
                {
                    lock (store.Lock) c.Connected = true;
                    return Json(new { C = c.MessageId.ToString(), S = 1, M = Array.Empty<object>() });
                }
                Interlocked.Increment(ref c.Polls);
                try
                {
                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, stopping);
                    await c.Signal.WaitAsync(TimeSpan.FromSeconds(25), cts.Token);
                }
                catch (OperationCanceledException) { }
                finally { Interlocked.Decrement(ref c.Polls); c.LastSeen = DateTime.UtcNow; }
                lock (store.Lock)
                {
                    if (!store.Connections.ContainsKey(c.Token)) return Json(new { D = 1 }); // aborted meanwhile
                    var messages = ctx.RequestAborted.IsCancellationRequested ? new List<object>() : c.Pending.ToList();
                    c.Pending.RemoveRange(0, messages.Count);
                    if (messages.Count > 0) c.MessageId++;
                    return Json(new { C = c.MessageId.ToString(), M = messages });
                }
            });

        // A hub call: form field data = {"H":"MoocHub","M":method,"A":[args],"I":n} → {"I":n,"R":result} or {"I":n,"E":error}.
        g.MapPost("/send", async (HttpContext ctx) =>
        {
            var c = Find(store, ctx);
            if (c == null) return Results.StatusCode(403);
            var form = QueryHelpers.ParseQuery(await new StreamReader(ctx.Request.Body).ReadToEndAsync()); // sent without a Content-Type
            var data = JsonDocument.Parse(form["data"].ToString()).RootElement;
            var id = data.GetProperty("I").ToString();
            try
            {
                if (!"MoocHub".Equals(data.GetProperty("H").GetString(), StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("No hub " + data.GetProperty("H"));
                var args = data.TryGetProperty("A", out var a) ? a.EnumerateArray().ToArray() : Array.Empty<JsonElement>();
                return Json(new { I = id, R = Data(HubMethods.Invoke(c.User, data.GetProperty("M").GetString(), args)) });
            }
            catch (Exception e) { return Json(new { I = id, E = e.Message }); }
        });

        g.MapPost("/abort", (HttpContext ctx) =>
        {
            var c = Find(store, ctx);
            if (c != null)
            {
                lock (store.Lock) store.Connections.Remove(c.Token);
                c.Signal.Release();
            }
            return Results.Ok();
        });
    }
}
