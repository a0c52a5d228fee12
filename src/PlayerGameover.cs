/*
 * Shows the game-over panel and checks the high score; RestartGame reloads the current scene by
 * its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class PlayerGameover : MonoBehaviour
{
    [SerializeField] private GameObject gameoverPanel;
    [SerializeField] private Score score;

    public void Gameover()
    {
        gameoverPanel.SetActive(true);
        score.CheckHighScore();
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
