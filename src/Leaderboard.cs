/*
 * Fetches the leaderboard once on Start with a GET request and hands the parsed entries to
 * LeaderboardUI. The response classes mirror the server's JSON, and JsonUtility fills the entry
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
[System.Serializable]
public class LeaderboardResponse
{
    public bool success;
    public List<LeaderboardEntry> data;
}

[System.Serializable]
public class LeaderboardEntry
{
    public int id;
    public string username;
    public int score;
}
public class Leaderboard : MonoBehaviour
{
    [SerializeField] private string apiUrl = "https://portal.example/scripts/grammarArena/getLeaderboard";
    [SerializeField] private LeaderboardUI UI;
    [SerializeField] private AuthManager authManager;
    void Start()
    {
        StartCoroutine(GetLeaderboard());
    }

    IEnumerator GetLeaderboard()
    {
        using UnityWebRequest www = UnityWebRequest.Get(apiUrl);

        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.Success)
        {
            var response = JsonUtility.FromJson<LeaderboardResponse>(www.downloadHandler.text);
            if (response.success)
            {
                // Each call gets the whole list and rebuilds every row, so the screen ends up
                // showing the list once.
                for (int i = 0; i < response.data.Count; i++)
                {
                    UI.UpdateLeaderboard(response.data);
                }
            }
        }
        else
        {
            // A response parsed with success false is neither shown nor logged.
            Debug.LogError($"Network error!: {www.error}");
        }
    }
}
