/// <summary>
/// Four states, NONE 0 through LOCKED_WITH_FIRSTPOS 3; the default is NONE.
/// </summary>
public enum CharacterPersonalityState
{
    NONE = 0,
    NORMAL = 1,
    LOCKED = 2,
    LOCKED_WITH_FIRSTPOS = 3,
}
