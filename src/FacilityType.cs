/// <summary>
/// Three facility kinds: CAFE 0, TAVERN 1, RESTRAUNT 2; the default is CAFE.
/// </summary>
public enum FacilityType
{
    CAFE = 0,
    TAVERN = 1,
    RESTRAUNT = 2,
}
