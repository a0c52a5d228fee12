/*
 * Context-menu import that reads a semicolon-separated text asset, one question per line after the
 * header, and adds each question to the database under its category.
 */
using System;
using System.Linq;
using UnityEngine;

public class QuestionImporter : MonoBehaviour
{
    [SerializeField] private TextAsset _csvFile;
    [SerializeField] private QuestionData _database;

    [ContextMenu("Import")]
    public void ImportFromCSV()
    {
        var lines = _csvFile.text.Split('\n').Skip(1); // Пропускаем заголовок
        foreach (var line in lines)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }
            var values = line.Split(';');
            // Options are separated by slashes, so a/b/c gives three options; explanation and tags
            // keep their defaults, and a bad number or difficulty throws and stops the import
            // after the earlier lines were already added.
            var question = new Question
            {
                category = values[0],
                questionText = values[1],
                options = values[2].Split('/'),
                correctIndex = int.Parse(values[3]),
                difficulty = (DifficultyLevel)Enum.Parse(typeof(DifficultyLevel), values[4])
            };

            _database.AddQuestion(question.category, question);
        }
    }
}
