public enum DeptLeaderType
{
}
