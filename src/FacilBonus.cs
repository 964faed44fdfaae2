/// <summary>
/// A facility's bonus; 0 means none.
/// </summary>
public enum FacilBonus
{
    SKILL = 1,
    MAX_AP = 2,
}
