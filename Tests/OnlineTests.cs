using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;
using Xunit;
using static Game;

/// <summary>What the game does with the portal: run beside the portal stand-in (portal.sh).</summary>
public class OnlineTests
{
    private const string Api = "https://portal.example/scripts/";

    private static string Post(string path, string json)
    {
        using (var client = new WebClient()) return client.UploadString(Api + path, json);
    }

    private static List<LeaderboardEntry> Board()
    {
        using (var client = new WebClient())
            return JsonUtility.FromJson<LeaderboardResponse>(client.DownloadString(Api + "grammarArena/getLeaderboard")).data;
    }

    private static string Token(string username, string password) => JsonUtility.FromJson<AuthResponse>(
        Post("auth_api.php", $"{{\"action\":\"login\",\"username\":\"{username}\",\"password\":\"{password}\"}}")).token;

    /// <summary>A second status connection, as bob, that sees every status the portal passes on.</summary>
    private static WebSocket Watch(List<string> seen)
    {
        var socket = new WebSocket($"wss://portal.example:3001/?token={Token("bob", "builder")}&gameName=Tests");
        socket.SslConfiguration.EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12;
        socket.OnMessage += (_, e) => { lock (seen) seen.Add(e.Data); };
        socket.Connect();
        return socket;
    }

    private static bool Saw(List<string> seen, string status)
    {
        lock (seen) return seen.Any(s => s.Contains("\"userId\":1,") && s.Contains($"\"gameStatus\":\"{status}\""));
    }

    [Fact]
    public void A_login_shows_the_user_saves_the_token_and_goes_online()
    {
        Start();
        LogIn("alice", "wonderland");
        var avatar = Find("Avatar").GetComponent<RawImage>();
        Until(() => avatar.texture != null, true);
        Assert.Equal("alice", Text("UserName"));
        Assert.Equal((200, 100), (avatar.texture.width, avatar.texture.height));
        Assert.Equal(new Rect(0.25f, 0, 0.5f, 1), avatar.uvRect);
        Assert.NotEmpty(PlayerPrefs.GetString("auth_token"));
        Assert.Equal((true, false), (Find("Logout") != null, Find("Login") != null));
        Assert.Equal("", Find("Username").GetComponent<TMPro.TMP_InputField>().text);
        Assert.True(Logged("Connected to game server"));
    }

    [Fact]
    public void A_wrong_password_is_logged_and_changes_nothing()
    {
        Start();
        LogIn("alice", "wrong");
        Until(() => Logged("Login failed: Invalid username or password"), true);
        Assert.Equal("Login to load avatar", Text("UserName"));
        Assert.False(PlayerPrefs.HasKey("auth_token"));
        Assert.NotNull(Find("Login"));
    }

    [Fact]
    public void A_saved_session_is_restored_at_the_next_start()
    {
        var prefs = Start();
        LogIn("bob", "builder");
        Until(() => Text("UserName") == "bob", true);
        Start(prefs);
        Until(() => Text("UserName") == "bob" && Find("Avatar").GetComponent<RawImage>().texture != null, true);
        Assert.True(Logged("Valid token for user 2"));
        Assert.NotNull(Find("Logout"));
    }

    [Fact]
    public void A_saved_token_the_server_refuses_opens_the_login_panel()
    {
        var prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".json");
        PlayerPrefs.path = prefs;
        PlayerPrefs.SetString("auth_token", "expired");
        Start(prefs);
        Until(() => Find("LoginPanel") != null, true);
        Assert.True(Logged("Invalid token: Invalid or expired token"));
        Assert.Equal("Login to load avatar", Text("UserName"));
    }

    [Fact]
    public void A_logout_goes_offline_ends_the_session_and_clears_the_token()
    {
        var seen = new List<string>();
        Start();
        using (var watcher = Watch(seen))
        {
            LogIn("alice", "wonderland");
            Until(() => Saw(seen, "online"), true);
            var token = PlayerPrefs.GetString("auth_token");
            Do("click Logout");
            Until(() => Text("UserName") == "Login to load avatar", true);
            Assert.True(Saw(seen, "offline"));
            Assert.False(PlayerPrefs.HasKey("auth_token"));
            Assert.Equal((false, true), (Find("Logout") != null, Find("Login") != null));
            Assert.Null(Find("Avatar").GetComponent<RawImage>().texture);
            Assert.Contains("\"success\":false", Post("auth_api.php", $"{{\"action\":\"validate\",\"authToken\":\"{token}\"}}"));
        }
    }

    [Fact]
    public void The_status_connection_reports_online_with_a_heartbeat_and_offline_on_quit()
    {
        var seen = new List<string>();
        Start();
        using (var watcher = Watch(seen))
        {
            LogIn("alice", "wonderland");
            Until(() => Logged("Status update: 1 - online"), true);
            int count() { lock (seen) return seen.Count(s => s.Contains("\"userId\":1,")); }
            int before = count();
            Until(() => count() > before, true);
            Engine.Quit();
            Until(() => Saw(seen, "offline"), true);
        }
    }

    [Fact]
    public void The_menu_shows_the_leaderboard_in_the_servers_order()
    {
        Post("grammarArena/AddNewScore", $"{{\"token\":\"{Token("alice", "wonderland")}\",\"score\":5}}");
        var board = Board();
        Start();
        Until(() => Find("Row(Clone)") != null, true);
        Assert.Equal(board.Select((e, i) => ($"{i + 1}.{e.username}", $"{e.score}")),
            Enumerable.Range(1, board.Count).Select(i => (Text($"Name#{i}"), Text($"Score#{i}"))));
    }

    [Fact]
    public void A_leaderboard_that_cannot_be_reached_is_logged()
    {
        Start();
        var holder = new GameObject("Board");
        holder.SetActive(false);
        holder.AddComponent<Leaderboard>().Set("apiUrl", "https://portal.example:1/getLeaderboard");
        holder.SetActive(true);
        Until(() => Logged("Network error!: "), true);
    }

    [Fact]
    public void A_new_best_is_posted_to_the_leaderboard_when_logged_in()
    {
        Start();
        LogIn("bob", "builder");
        Until(() => Text("UserName") == "bob", true);
        Do("click Play");
        Until(() => Find("Question") != null);
        Answer(true);
        while (Find("GameOver") == null) Answer(false);
        Until(() => Logged("Score submitted successfully!"), true);
        var board = Board();
        Assert.True(board.Single(e => e.username == "bob").score >= 20);
    }
}
