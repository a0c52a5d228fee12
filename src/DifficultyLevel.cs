/// <summary>
/// Names are the CSV's difficulty column; a question is offered while its value is at most the
/// hero's level, which starts at 0.
/// </summary>
public enum DifficultyLevel
{
    Easy,
    Medium,
    Hard
}
