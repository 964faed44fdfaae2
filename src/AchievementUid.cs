/// <summary>
/// Names six achievements by number, innLevel 0 through trophy 5.
/// </summary>
public enum AchievementUid
{
    innLevel = 0,
    reputation_bronze = 1,
    reputation_silver = 2,
    reputation_gold = 3,
    reputation_platinum = 4,
    trophy = 5,
}
