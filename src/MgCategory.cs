/// <summary>
/// Declares no named members; any value of it comes from a cast.
/// </summary>
public enum MgCategory
{
}
