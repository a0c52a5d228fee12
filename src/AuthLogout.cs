/*
 * Logs a user out by posting action "logout" with the current token to the auth endpoint. Only
 * when the server reports success is the token removed from PlayerPrefs and the cache and the UI
 * switched to its logged-out look. Errors are logged and leave everything in place.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;


[System.Serializable]
public class LogoutRequestData
{
    public string action;
    public string authToken;

    public LogoutRequestData(string action, string authToken)
    {
        this.action = action;
        this.authToken = authToken;
    }
}
[System.Serializable]
public class LogoutResponse
{
    public bool success;
    public string message;
}
public class AuthLogout : MonoBehaviour
{
    /// <summary>
    /// This field is serialized, so a value set in the Inspector replaces this default.
    /// </summary>
    [SerializeField] private string API_URL = "https://portal.example/scripts/auth_api.php";

    public void Logout(AuthToken token)
    {
        // Only null stops the request; an empty string, as DeleteToken leaves it, still passes and
        // is sent.
        if(token.GetToken() == null)
        {
            return;
        }
        StartCoroutine(LogoutAccount(token));
    }

    IEnumerator LogoutAccount(AuthToken token)
    {
        var requestData = JsonUtility.ToJson(new LogoutRequestData(
            "logout", 
            token.GetToken())
        );

        byte[] bodyRaw = Encoding.UTF8.GetBytes(requestData);

        using UnityWebRequest request = new UnityWebRequest(API_URL, "POST");
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            var response = JsonUtility.FromJson<LogoutResponse>(request.downloadHandler.text);
            if (response.success)
            {
                Debug.Log($"logout success");
                // The key is removed first because GetToken reloads from PlayerPrefs while the key
                // exists and would otherwise bring the token back.
                PlayerPrefs.DeleteKey("auth_token");
                token.DeleteToken();
                AuthUI.instance.UpdateLogoutUI();
            }
            else
            {
                Debug.LogError($"Invalid token: {response.message}");
            }
        }
        else
        {
            Debug.LogError($"Validation failed: {request.error}");
        }
    }
}
