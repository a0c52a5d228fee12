// Stand-in for the game's portal server: not the real server, a plain replacement that answers the
// calls the game makes, for the users in users.json, on 127.0.0.1 only (https 443, http 80, wss 3001).
// Tokens and best scores are kept in the data folder given as the first argument, beside the
// self-signed certificate for portal.example that it makes there.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var here = AppContext.BaseDirectory;
var dataFolder = Directory.CreateDirectory(args.Length > 0 ? args[0] : Path.Combine(here, "data")).FullName;
var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(here, "users.json")))!;
var statePath = Path.Combine(dataFolder, "state.json");
var state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath))! : new State();
var certificate = Certificate(dataFolder);
var sockets = new ConcurrentDictionary<WebSocket, SemaphoreSlim>();

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.Listen(IPAddress.Loopback, 443, o => o.UseHttps(certificate));
    kestrel.Listen(IPAddress.Loopback, 80);
    kestrel.Listen(IPAddress.Loopback, 3001, o => o.UseHttps(certificate));
});
var app = builder.Build();
app.UseWebSockets();

app.MapPost("/scripts/auth_api.php", async (HttpRequest request) =>
{
    var body = await JsonNode.ParseAsync(request.Body);
    string? token = (string?)body?["authToken"];
    switch ((string?)body?["action"])
    {
        case "login":
            var user = users.Find(u => u.username == (string?)body?["username"] && u.password == (string?)body?["password"]);
            if (user == null) return Refused("Invalid username or password");
            token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            Change(() => state.Tokens[token] = user.id);
            return Results.Json(new { success = true, message = "Login successful", token, user_id = user.id, avatar = user.avatar });
        case "logout":
            if (ByToken(token) == null) return Refused("Invalid token");
            Change(() => state.Tokens.Remove(token!));
            return Results.Json(new { success = true, message = "Logged out" });
        case "validate":
            var valid = ByToken(token);
            return valid == null ? Refused("Invalid or expired token") : Results.Json(new { success = true, message = "Token is valid", user_id = valid.id });
        default:
            return Refused("Unknown action");
    }
});

app.MapGet("/scripts/auth_api.php", (HttpRequest request, string? action) =>
{
    var user = ByToken(request.Headers.Authorization.ToString().Replace("Bearer ", ""));
    if (action != "get_user_data" || user == null) return Refused("Invalid token");
    return Results.Json(new { success = true, user = new { user.id, user.username, user.email, user.avatar } });
});

app.MapGet("/scripts/grammarArena/getLeaderboard", () =>
{
    lock (state)
        return Results.Json(new
        {
            success = true,
            data = state.Scores.OrderByDescending(s => s.Value)
                .Select(s => new { id = s.Key, users.Find(u => u.id == s.Key)?.username, score = s.Value }).ToList()
        });
});

app.MapPost("/scripts/grammarArena/AddNewScore", async (HttpRequest request) =>
{
    var body = await JsonNode.ParseAsync(request.Body);
    var user = ByToken((string?)body?["token"]);
    if (user == null) return Refused("Invalid token");
    if (body?["score"] is not JsonValue value || !value.TryGetValue(out int score) || score < 0) return Refused("Invalid score");
    Change(() => state.Scores[user.id] = Math.Max(score, state.Scores.GetValueOrDefault(user.id)));
    return Results.Json(new { success = true, message = "Score saved" });
});

app.MapGet("/avatar/{file}", (string file) =>
{
    var path = Path.Combine(here, "avatars", Path.GetFileName(file));
    return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
});

// The status connection: every status message is printed and sent on to every open connection.
app.Map("/", async (HttpContext context) =>
{
    var user = ByToken(context.Request.Query["token"]);
    if (!context.WebSockets.IsWebSocketRequest || user == null)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    using var socket = await context.WebSockets.AcceptWebSocketAsync();
    sockets[socket] = new SemaphoreSlim(1);
    try
    {
        for (var message = new MemoryStream(); ; message.SetLength(0))
        {
            WebSocketReceiveResult part;
            var buffer = new byte[4096];
            do
            {
                part = await socket.ReceiveAsync(buffer, CancellationToken.None);
                message.Write(buffer, 0, part.Count);
            } while (!part.EndOfMessage);
            if (part.MessageType == WebSocketMessageType.Close) break;
            var status = JsonNode.Parse(message.ToArray());
            var update = JsonSerializer.Serialize(new
            {
                type = (string?)status?["type"], userId = user.id, siteStatus = (string?)status?["siteStatus"], gameStatus = (string?)status?["gameStatus"]
            });
            Console.WriteLine($"portal: status from {user.username} ({context.Request.Query["gameName"]}): {update}");
            foreach (var (other, sending) in sockets)
            {
                await sending.WaitAsync();
                try { if (other.State == WebSocketState.Open) await other.SendAsync(Encoding.UTF8.GetBytes(update), WebSocketMessageType.Text, true, CancellationToken.None); }
                catch (WebSocketException) { }
                finally { sending.Release(); }
            }
        }
        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
    }
    catch (WebSocketException) { }
    finally { sockets.TryRemove(socket, out _); }
});

Console.WriteLine($"portal: stand-in listening on 127.0.0.1 (443, 80, 3001), data in {dataFolder}");
app.Run();

IResult Refused(string message) => Results.Json(new { success = false, message });

User? ByToken(string? token)
{
    lock (state) return token != null && state.Tokens.TryGetValue(token, out var id) ? users.Find(u => u.id == id) : null;
}

void Change(Action change)
{
    lock (state)
    {
        change();
        File.WriteAllText(statePath, JsonSerializer.Serialize(state));
    }
}

static X509Certificate2 Certificate(string folder)
{
    var pfx = Path.Combine(folder, "portal.example.pfx");
    if (!File.Exists(pfx))
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=portal.example", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("portal.example");
        request.CertificateExtensions.Add(names.Build());
        using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
        File.WriteAllText(Path.Combine(folder, "portal.example.pem"), made.ExportCertificatePem());
        File.WriteAllBytes(pfx, made.Export(X509ContentType.Pfx));
    }
    return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
}

record User(int id, string username, string password, string email, string avatar);

class State
{
    public Dictionary<string, int> Tokens { get; set; } = new();
    public Dictionary<int, int> Scores { get; set; } = new();
}
