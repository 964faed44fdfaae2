/// <summary>
/// Inn space position indices, compared with a space's position index.
/// </summary>
public enum InnTilePos
{
    C3_officeSection_lowerFloor = 6,
    C3_officeSection_upperFloor = 7,
    CenterLowerLob_rightPart = 12,
}
