/// <summary>
/// Declares no named members, so every value must come from a cast.
/// </summary>
public enum CharacterHUDType
{
}
