/// <summary>
/// STANDARD to ROYAL are 0 to 3 and index the four room weights of a grade's row; NONE is -1.
/// Parsed from table names as well.
/// </summary>
public enum RoomType
{
    NONE = -1,
    STANDARD = 0,
    DELUXE = 1,
    SUITE = 2,
    ROYAL = 3,
}
