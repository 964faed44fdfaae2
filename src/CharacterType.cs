/// <summary>
/// An enum with no named members; its values come only from casts.
/// </summary>
public enum CharacterType
{
}
