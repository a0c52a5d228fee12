/*
 * Posts a score, together with the stored token, to the score endpoint as JSON built from
 * ScoreRequestData, and refuses when no token is held. The reply is logged raw and then checked
 * for success; failures and network errors are only logged.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Text;

[System.Serializable]
public class ScoreRequestData
{
    public string token;
    public int score;

    public ScoreRequestData(string token, int score)
    {
        this.token = token;
        this.score = score;
    }
}

[System.Serializable]
public class ScoreResponse
{
    public bool success;
    public string message;
}

public class LeaderboardAddScore : MonoBehaviour
{
    public void SubmitScore(int score)
    {
        // Covers both the null returned when no token was ever stored and the empty string
        // DeleteToken leaves after logout.
        if (string.IsNullOrEmpty(AuthToken.instance.GetToken()))
        {
            Debug.LogError("User not authenticated. Please log in first.");
            return;
        }

        StartCoroutine(SubmitScoreCoroutine(score));
    }
    IEnumerator SubmitScoreCoroutine(int score)
    {
        // The token is read again here, but the body runs up to its first yield inside
        // StartCoroutine, so it sees the value just checked.
        string jsonData = JsonUtility.ToJson(new ScoreRequestData(
            AuthToken.instance.GetToken(),
            score
        ));

        byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);

        using UnityWebRequest request = new UnityWebRequest("https://portal.example/scripts/grammarArena/AddNewScore", "POST");
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            // The raw text is logged before parsing, so a reply JsonUtility cannot read still
            // shows in the console.
            Debug.Log(request.downloadHandler.text);
            ScoreResponse response = JsonUtility.FromJson<ScoreResponse>(request.downloadHandler.text);
            if (response.success)
            {
                Debug.Log("Score submitted successfully!");
            }
            else
            {
                Debug.LogError($"Failed to submit score: {response.message}");
            }
        }
        else
        {
            Debug.LogError($"Network error: {request.error}");
        }
    }
}
