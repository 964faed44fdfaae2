/// <summary>
/// Stored as an int in the character record; NoSpawned is 0, a character not yet met.
/// </summary>
public enum CharStateOnDB
{
    NoSpawned = 0,
    Alive = 1,
    Staying = 2,
    BreakAway = 3,
    Dead = 4,
}
