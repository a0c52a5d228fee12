/*
 * Shows the question panel for one question and keeps the player's answer in LastAnswerCorrect;
 * also passes health values on to both health bars.
 */
using System.Collections;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private QuestionPanel _questionPanel;
    [SerializeField] private HealthBar _playerHealthBar;
    [SerializeField] private HealthBar _enemyHealthBar;

    public static UIManager Instance { get; private set; }
    public bool LastAnswerCorrect {  get; private set; } 

    private void Awake()
    {
        // Each Awake overwrites Instance, so the last instance loaded wins.
        Instance = this;
    }

    public IEnumerator ShowQuestion(Question question)
    {
        LastAnswerCorrect = false;
        _questionPanel.gameObject.SetActive(true);
        // Yielding the panel's coroutine makes this one wait until an answer arrives.
        yield return _questionPanel.Initialize(question);
        LastAnswerCorrect = _questionPanel.WasCorrect;
        _questionPanel.gameObject.SetActive(false);
    }

    public void UpdateHealthBars(int playerHealth, int playerMaxHealth, int enemyHealth, int enemyMaxHealth)
    {
        _playerHealthBar.SetValue(playerHealth, playerMaxHealth);
        _enemyHealthBar.SetValue(enemyHealth, enemyMaxHealth);
    }
}
