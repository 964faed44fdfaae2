/// <summary>
/// Two quest grades, ESSENTIAL 0 and OPTIONAL 1; ESSENTIAL is the default.
/// </summary>
public enum QuestGrade
{
    ESSENTIAL = 0,
    OPTIONAL = 1,
}
