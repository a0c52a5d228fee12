/*
 * Shows one answer option on a UI button and, when the button is clicked, raises OnAnswerSelected
 * with whether that option was marked correct.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _answerText;
    [SerializeField] private Button _button;

    private bool _isCorrect;
    public event Action<bool> OnAnswerSelected;

    public void Initialize(string answer, bool isCorrect)
    {
        _answerText.text = answer;
        _isCorrect = isCorrect;
        // Earlier listeners are cleared so that a reused button does not fire once for every past
        // initialization.
        _button.onClick.RemoveAllListeners();
        _button.onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
        OnAnswerSelected?.Invoke(_isCorrect);
    }
}
