/// <summary>
/// Ordered from WOOD 0 (the lowest) to PLATINUM 4 (the highest), matching the saved tier numbers
/// and the FAMEGRADE_n text keys; NONE is -1, below every tier.
/// </summary>
public enum FameTier
{
    NONE = -1,
    WOOD = 0,
    BRONZE = 1,
    SILVER = 2,
    GOLD = 3,
    PLATINUM = 4,
}
