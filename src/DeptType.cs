/// <summary>
/// Declares no named members; every value it holds comes from a cast.
/// </summary>
public enum DeptType
{
}
