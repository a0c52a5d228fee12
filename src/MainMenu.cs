/*
 * Starts play by loading the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void SetPlayScene()
    {
        SceneManager.LoadScene(1);
    }
}
