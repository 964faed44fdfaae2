public enum AchieveGrade
{
}
