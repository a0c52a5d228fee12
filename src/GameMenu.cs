/*
 * Returns to the scene at build index 0 when ExitToMainMenu is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviour
{
    [SerializeField] private GameObject menuObject;
    public void ExitToMainMenu()
    {
        SceneManager.LoadScene(0);
    }
}
