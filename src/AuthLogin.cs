/*
 * Logs a user in by posting a JSON body with action "login", username and password to the auth
 * endpoint from a coroutine. When the server reports success, the returned token is kept in a
 * field and in PlayerPrefs under "auth_token". AuthUI then shows the avatar and the typed
 * username, and AuthManager is told so it can connect the status socket. Other outcomes are only
 * logged.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class LoginRequestData
{
    public string action;
    public string username;
    public string password;

    public LoginRequestData(string action, string username, string password)
    {
        this.action = action;
        this.username = username;
        this.password = password;
    }
}

[System.Serializable]
public class AuthResponse
{
    public bool success;
    public string message;
    public string token;
    public int user_id;
    public string avatar;
}
public class AuthLogin : MonoBehaviour
{
    private const string API_URL = "https://portal.example/scripts/auth_api.php";
    private string _authToken;


    public void Login(string username, string password)
    {
        StartCoroutine(LoginCoroutine(username, password));
    }

    IEnumerator LoginCoroutine(string username, string password)
    {
        // JsonUtility writes the public fields, so the body is an object with the keys action,
        // username and password.
        var requestData = JsonUtility.ToJson(new LoginRequestData(
            "login",
            username,
            password
        ));

        byte[] bodyRaw = Encoding.UTF8.GetBytes(requestData);

        using UnityWebRequest request = new UnityWebRequest(API_URL, "POST");
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        // The coroutine resumes here once the request finishes, and the using declaration disposes
        // the request when the coroutine ends.
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            var response = JsonUtility.FromJson<AuthResponse>(request.downloadHandler.text);

            if (response.success)
            {
                Debug.Log("Login successful!");
                _authToken = response.token;
                // Storing under auth_token lets AuthToken.GetToken and AuthManager.Start find the
                // token again in later sessions.
                PlayerPrefs.SetString("auth_token", _authToken);
                AuthUI.instance.DisplayUserData(response.avatar, username);
                AuthManager.instance.OnLoginSuccess();
            }
            else
            {
                Debug.LogError($"Login failed: {response.message}");
            }
        }
        else
        {
            Debug.LogError($"Network error: {request.error}");
        }
    }
}
