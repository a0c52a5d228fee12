/*
 * Reports the player's presence to a game server over a WebSocketSharp socket. ConnectToServer
 * skips Android below version 7 and any missing token, then opens a TLS 1.2 socket whose query
 * carries the token and gameName. Once the socket is open it sends an "online" status and starts a
 * heartbeat that repeats it every heartbeatInterval seconds while the socket stays open. Incoming
 * messages are parsed as StatusData and logged. DisconnectFromServer and OnDestroy send "offline"
 * before closing, and BuildStatusJson builds every outgoing message.
 */
using UnityEngine;
using WebSocketSharp;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;

public class UserStatus : MonoBehaviour
{
    [System.Serializable]
    private class StatusData
    {
        public string type;
        public string userId;
        public string siteStatus;
        public string gameStatus;
    }
    [System.Serializable]
    private class GameStatusUpdate
    {

        public string siteStatus;
        public string gameStatus;
        public string gameName;
        public string type;
    }

    public string gameName = "Grammar Arena";

    private WebSocket ws;
    private string authToken;

    private float heartbeatInterval = 5f;
    void Start()
    {
        // Keeps the object, and with it the socket, alive across scene loads; Start also connects
        // at once if a token is already stored.
        DontDestroyOnLoad(gameObject);
        ConnectToServer();
    }
    public void ConnectToServer()
    {
        if (IsOldAndroidVersion())
        {
            Debug.Log("WebSocket disabled: Old Android version detected.");
            return;
        }

        authToken = AuthToken.instance.GetToken();
        // After logout the token is an empty string, so this check also keeps that case from
        // connecting.
        if (authToken == null || authToken == "")
        {
            return;
        }
        string wsUrl = $"wss://portal.example:3001/?&token={authToken}&gameName={gameName}";
        ws = new WebSocket(wsUrl);

        ws.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls12;
        // Accepts the server certificate only when .NET reports no SSL policy errors.
        ws.SslConfiguration.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

        ws.OnOpen += (sender, e) =>
        {
            Debug.Log("Connected to game server");
            SendGameStatus("online");
            // The heartbeat starts only after the handshake, because its loop stops as soon as the
            // state is no longer Open.
            StartCoroutine(SendHeartbeat());
        };

        ws.OnMessage += (sender, e) =>
        {
            Debug.Log($"Received message: {e.Data}");
            StatusData response = JsonUtility.FromJson<StatusData>(e.Data);
            Debug.Log($"Status update: {response.userId} - {response.gameStatus}");
        };

        ws.OnError += (sender, e) => Debug.LogError($"WebSocket error: {e.Message}");
        ws.OnClose += (sender, e) => Debug.Log($"WebSocket disconnected: {e.Reason}");

        ws.Connect();
    }
    /// <summary>
    /// Builds the status JSON; siteStatus is always offline and gameStatus is the value passed in.
    /// </summary>
    private string BuildStatusJson(string status)
    {
        GameStatusUpdate data = new GameStatusUpdate
        {
            siteStatus = "offline",
            gameStatus = status,
            gameName = gameName,
            type = "STATUS_UPDATE",
        };

        return JsonUtility.ToJson(data);
    }
    private async void SendGameStatus(string status)
    {
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(BuildStatusJson(status));

        await System.Threading.Tasks.Task.Run(() =>
        {
            // WebSocket operation in a background thread
            try
            {
                // SendAsync reports through its callback whether the send completed, and the catch
                // covers exceptions thrown while starting it.
                ws.SendAsync(buffer, (bool completed) =>
                {
                    if (completed)
                    {
                        Debug.Log("JSON data sent successfully.");
                    }
                    else
                    {
                        Debug.LogError("Failed to send JSON data.");
                    }
                });
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Error sending WebSocket message: {ex.Message}");
            }
        });
    }

    void OnDestroy()
    {
        // IsAlive guards against a socket that was never created, as on old Android or without a
        // token, or that is already closed.
        if (ws != null && ws.IsAlive)
        {
            // Sent synchronously: a queued send is dropped once Close starts.
            ws.Send(BuildStatusJson("offline"));
            ws.Close();
        }
    }
    public void DisconnectFromServer()
    {
        if (ws != null && ws.IsAlive)
        {
            // Sent synchronously: a queued send is dropped once Close starts.
            ws.Send(BuildStatusJson("offline"));
            ws.Close();
        }
    }
    private System.Collections.IEnumerator SendHeartbeat()
    {
        // Each pass queues an "online" status, then waits; with 5 seconds, a socket open for 12
        // seconds sends three.
        while (ws.ReadyState == WebSocketState.Open)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                SendGameStatus("online");
            });
            yield return new WaitForSeconds(heartbeatInterval);
        }
    }
    private bool IsOldAndroidVersion()
    {
        string osInfo = SystemInfo.operatingSystem; // Example: "Android OS 5.1.1 / API-22 (LMY48Z/1630181150)"

        if (osInfo.Contains("Android"))
        {
            // Trace with "Android OS 5.1.1 / API-22 ...": versionStart points past the prefix and
            // versionEnd at the next space, giving "5.1.1".
            int versionStart = osInfo.IndexOf("Android OS ") + "Android OS ".Length;
            int versionEnd = osInfo.IndexOf(' ', versionStart);
            string versionString = osInfo.Substring(versionStart, versionEnd - versionStart);

            int majorVersion = int.Parse(versionString.Split('.')[0]); // Get the first part (e.g., "5")

            // Major version 5 returns true and disables the socket; versions 7 and above return
            // false.
            return majorVersion < 7;
        }

        // Non-Android systems are never treated as old.
        return false;
    }
}
