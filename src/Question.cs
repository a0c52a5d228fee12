/*
 * Question holds one multiple-choice item whose correctIndex points into options. QuestionData
 * groups questions into named categories and creates a category the first time its name is added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Question
{
    public string category;
    [TextArea] public string questionText;
    public int correctIndex;
    public DifficultyLevel difficulty;
    [TextArea(2, 4)] public string explanation;
    public string[] options = new string[3];
    public List<string> grammarTags = new();
}

[CreateAssetMenu(menuName = "Grammar Arena/Question Data")]
public class QuestionData : ScriptableObject
{
    public List<QuestionCategory> categories = new();

    public void AddQuestion(string categoryName, Question question)
    {
        // Names must match exactly, including case, and nothing checks for duplicates, so
        // importing twice stores each question twice.
        var category = categories.FirstOrDefault(c => c.categoryName == categoryName);
        if (category == null)
        {
            category = new QuestionCategory { categoryName = categoryName };
            categories.Add(category);
        }
        category.questions.Add(question);
    }
}
