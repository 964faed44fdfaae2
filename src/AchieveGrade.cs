/// <summary>
/// Declares no named members; its values can come only from casts.
/// </summary>
public enum AchieveGrade
{
}
