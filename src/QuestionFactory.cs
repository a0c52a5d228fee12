/*
 * Deals questions without repeats. Awake flattens every category into one shuffled pool, and
 * GetRandomQuestion moves each pick from the available pool to the used list. The used questions
 * return once no available question fits the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestionFactory : MonoBehaviour
{
    [SerializeField] private QuestionData _questionDatabase;
    private List<Question> _availableQuestions;

    private void Awake()
    {
        LoadQuestions();
    }

    private void LoadQuestions()
    {
        _availableQuestions = _questionDatabase.categories
            .SelectMany(c => c.questions)
            .ToList();

        ShuffleQuestions();
    }

    private void ShuffleQuestions()
    {
        _availableQuestions.Shuffle();
    }

    public Question GetRandomQuestion(int playerLevel)
    {
        // Difficulty is compared by its enum number, so level 1 allows difficulties 0 and 1.
        var eligibleQuestions = _availableQuestions
            .Where(q => (int)q.difficulty <= playerLevel)
            .ToList();

        if (!eligibleQuestions.Any())
        {
            ResetQuestionPool();
            // After a reset the level filter is skipped, and the pick comes from the whole
            // refilled pool.
            eligibleQuestions = _availableQuestions;
        }

        var selectedQuestion = eligibleQuestions[Random.Range(0, eligibleQuestions.Count)];
        _availableQuestions.Remove(selectedQuestion);
        _usedQuestions.Add(selectedQuestion);

        return selectedQuestion;
    }

    private List<Question> _usedQuestions = new();

    private void ResetQuestionPool()
    {
        _availableQuestions.AddRange(_usedQuestions);
        _usedQuestions.Clear();
        ShuffleQuestions();
        Debug.Log("Question pool reset. Total available: " + _availableQuestions.Count);
    }
}
