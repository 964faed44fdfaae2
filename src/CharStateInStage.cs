/// <summary>
/// Saved as a number with the unit.
/// </summary>
public enum CharStateInStage
{
    Alive = 0,
    Staying = 1,
    BreakAway = 2,
    Dead = 3,
}
