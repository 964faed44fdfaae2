/// <summary>
/// An enum with no named members; values exist only through casts.
/// </summary>
public enum NamePoolType
{
}
