/*
 * Tracks the run's score, which grows by each damage amount dealt, along with the saved high
 * score. CheckHighScore saves and submits a strictly higher score, updates the score screen, and
 * returns the high score.
 */
using TMPro;
using UnityEngine;

public class Score : MonoBehaviour
{
    [SerializeField] private ScoreUI scoreUI;
    [SerializeField] private LeaderboardAddScore leaderboard;

    [SerializeField] private int _currentScore;
    [SerializeField] private int _highScore;


    public int CurrentScore => _currentScore;
    private void Start()
    {
        if (PlayerPrefs.HasKey("MaxScore"))
        {
            _highScore = PlayerPrefs.GetInt("MaxScore");
        }
    }
    public void AddScore(int damageAmount)
    {
        _currentScore += damageAmount;
        Debug.Log(string.Format("Current Score: {0}", _currentScore));
    }

    public int CheckHighScore()
    {
        bool isNewHighScore = false;
        // A tie does not count as a new high score.
        if (_highScore < _currentScore)
        {
            PlayerPrefs.SetInt("MaxScore", _currentScore); 
            _highScore = _currentScore;
            leaderboard.SubmitScore(_highScore);
            isNewHighScore = true;
        }
        scoreUI.UpdateScore(_currentScore, isNewHighScore, _highScore);
        return _highScore;
    }
}
