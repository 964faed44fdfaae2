/// <summary>
/// An enum with no named members, so any value needs a cast.
/// </summary>
public enum DeptLeaderType
{
}
