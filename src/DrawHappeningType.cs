/// <summary>
/// Two draw kinds, BLACK_MARKET 0 and LOCAL_EVENT 1; BLACK_MARKET is the default.
/// </summary>
public enum DrawHappeningType
{
    BLACK_MARKET = 0,
    LOCAL_EVENT = 1,
}
