/// <summary>
/// Two occur-tile kinds, ONLY_START 0 and ALL 1; ONLY_START is the default.
/// </summary>
public enum MSE_OccurTileType
{
    ONLY_START = 0,
    ALL = 1,
}
