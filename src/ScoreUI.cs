/*
 * Shows the final score by counting up from 0 over animationDuration seconds, sets the high score
 * text, and reveals the new-record marker.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ScoreUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI maxScoreText;
    [SerializeField] private GameObject highScoreTextObject;
    [SerializeField] private float animationDuration = 1.5f;

    public void UpdateScore(int newScore, bool isNewHighScore, int maxScore)
    {
        StartCoroutine(AnimateScore(0, newScore));
        maxScoreText.text = maxScore.ToString();
        if (isNewHighScore)
        {
            // The marker is only ever switched on here.
            highScoreTextObject.SetActive(isNewHighScore);
        }
    }

    private IEnumerator AnimateScore(int from, int to)
    {
        float elapsed = 0f;

        while (elapsed < animationDuration)
        {
            elapsed += Time.deltaTime;
            // With 1.5 seconds and a score of 300, after 0.5 seconds t is one third and the text
            // shows 100.
            float t = elapsed / animationDuration;

            // Линейная интерполяция
            int currentValue = Mathf.RoundToInt(Mathf.Lerp(from, to, t));
            scoreText.text = currentValue.ToString();

            yield return null;
        }

        scoreText.text = to.ToString(); // Финальное значение
    }
}
