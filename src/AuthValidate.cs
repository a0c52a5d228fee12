/*
 * Checks a stored token against the auth endpoint and, if it holds, loads the user's profile.
 * ValidateToken posts action "validate". On success it logs the user id and starts a second
 * coroutine, which GETs the user data with the token as a Bearer header and passes the avatar and
 * username to AuthUI. A failed request or a rejected token makes the callback open the login
 * panel. The data classes mirror the server's JSON keys, which JsonUtility matches by field name.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class ValidateRequestData
{
    public string action;
    public string authToken;

    public ValidateRequestData(string action, string authToken)
    {
        this.action = action;
        this.authToken = authToken;
    }
}

[System.Serializable]
public class ValidationResponse
{
    public bool success;
    public string message;
    public int user_id;
}

[System.Serializable]
public class UserData
{
    public int id;
    public string username;
    public string email;
    public string avatar;
}

[System.Serializable]
public class UserDataResponse
{
    public bool success;
    public UserData user;
}


public class AuthValidate : MonoBehaviour
{
    private const string API_URL = "https://portal.example/scripts/auth_api.php";

    public void ValidateToken(string _authToken)
    {
        // The callback acts only on false; the valid case continues inside the coroutine through
        // LoadUserData.
        StartCoroutine(ValidateTokenCoroutine((isValid) =>
            {
                if (!isValid)
                {
                    // Handle login failure (e.g., show login screen)
                    ShowLoginScreen();
                }
            }, _authToken));
    }

    private void ShowLoginScreen()
    {
        AuthUI.instance.ShowLoginPanel();
    }

    IEnumerator ValidateTokenCoroutine(Action<bool> callback, string authToken)
    {
        var requestData = JsonUtility.ToJson(new ValidateRequestData(
            "validate",
            authToken
        ));

        byte[] bodyRaw = Encoding.UTF8.GetBytes(requestData);

        using UnityWebRequest request = new UnityWebRequest(API_URL, "POST");
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            var response = JsonUtility.FromJson<ValidationResponse>(request.downloadHandler.text);
            if (response.success)
            {
                Debug.Log($"Valid token for user {response.user_id}");
                callback?.Invoke(true);

                // This starts a separate coroutine, so the current one finishes while the profile
                // is still loading.
                LoadUserData(authToken);
            }
            else
            {
                Debug.LogError($"Invalid token: {response.message}");
                callback?.Invoke(false);
            }
        }
        else
        {
            Debug.LogError($"Validation failed: {request.error}");
            callback?.Invoke(false);
        }
    }

    private void LoadUserData(string authToken)
    {
        StartCoroutine(FetchUserDataCoroutine(authToken));
    }

    IEnumerator FetchUserDataCoroutine(string authToken)
    {
        using UnityWebRequest request = UnityWebRequest.Get("https://portal.example/scripts/auth_api.php?action=get_user_data");
        // Unlike the validation call, here the token travels in the Authorization header and the
        // action in the query string.
        request.SetRequestHeader("Authorization", "Bearer " + authToken);

        yield return request.SendWebRequest();

        // Any failure, of the request or reported by the server, is ignored here, leaving the UI in
        // its logged-out state.
        if(request.result == UnityWebRequest.Result.Success)
        {
            // UserData is marked serializable, so JsonUtility fills the nested user object too.
            var response = JsonUtility.FromJson<UserDataResponse>(request.downloadHandler.text);

            Debug.Log(request.downloadHandler.text);

            if (response.success)
            {
                // Here the username comes from the server, whereas a fresh login shows the name
                // the user typed.
                AuthUI.instance.DisplayUserData(response.user.avatar, response.user.username);
            }
        }
    }
}
