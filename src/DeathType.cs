/// <summary>
/// Saved as a number with the character; NONE is 0.
/// </summary>
public enum DeathType
{
    NONE = 0,
    BATTLE = 1,
    FREEZING = 2,
    LIGHTNING = 3,
}
