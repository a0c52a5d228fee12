/*
 * Rebuilds the leaderboard rows. Old children of objectsParent are destroyed, then each entry gets
 * one scoreUI instance labelled with its 1-based rank, name and score.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class LeaderboardUI : MonoBehaviour
{
    [SerializeField] private GameObject scoreUI;
    [SerializeField] private Transform objectsParent;
    public void UpdateLeaderboard(List<LeaderboardEntry> list)
    {
        for (int i = 0; i < objectsParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // fixed during this loop.
            Destroy(objectsParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < list.Count; i++)
        {
            CreateScoreObject(list[i], i + 1);
        }
    }
    private void CreateScoreObject(LeaderboardEntry data, int index)
    {
        ScoreObjectUI _scoreUI = Instantiate(scoreUI, objectsParent).GetComponent<ScoreObjectUI>();
        // Entry 0 with username "player" gets the label "1.player".
        _scoreUI.UsernameText.text = index.ToString() + "." + data.username.ToString();
        _scoreUI.ScoreText.text = data.score.ToString();
    }
}
public class ScoreObjectUI : MonoBehaviour
{
    public TextMeshProUGUI UsernameText;
    public TextMeshProUGUI ScoreText;
}
