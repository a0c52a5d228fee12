/*
 * Named group of questions with a display color that defaults to white.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestionCategory
{
    public string categoryName;
    public List<Question> questions = new();
    public Color categoryColor = Color.white;
}
