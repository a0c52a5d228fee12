/*
 * Runs one question as a coroutine: it shows the text, sets up one button per option, waits until
 * a button reports, and then unsubscribes. WasCorrect holds the result afterwards.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class QuestionPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _questionText;
    [SerializeField] private AnswerButton[] _answerButtons;

    private bool _answerReceived;
    private bool _wasCorrect;

    public bool WasCorrect => _wasCorrect;

    public IEnumerator Initialize(Question question)
    {

        _answerReceived = false;
        _wasCorrect = false;

        _questionText.text = question.questionText;

        // A button with no option for this question is hidden until a question has one.
        for (int i = 0; i < _answerButtons.Length; i++)
        {
            _answerButtons[i].gameObject.SetActive(i < question.options.Length);
            if (i >= question.options.Length) continue;
            // A correctIndex outside the option range leaves every button marked wrong.
            _answerButtons[i].Initialize(question.options[i], i == question.correctIndex);
            _answerButtons[i].OnAnswerSelected += HandleAnswer;
        }

        yield return new WaitUntil(() => _answerReceived);

        foreach (var button in _answerButtons)
        {
            // The buttons are reused and each question subscribes again, so the handlers must be
            // removed here; removing a handler that was never added does nothing.
            button.OnAnswerSelected -= HandleAnswer;
        }
    }

    private void HandleAnswer(bool isCorrect)
    {
        _wasCorrect = isCorrect;
        _answerReceived = true;
    }
}
