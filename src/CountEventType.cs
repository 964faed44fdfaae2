/// <summary>
/// Four event kinds, SIMPLE_EVENT 0 through ANISE_EVENT 3, numbered consecutively.
/// </summary>
public enum CountEventType
{
    SIMPLE_EVENT = 0,
    BLACKMARKET_EVENT = 1,
    BATTLE_EVENT = 2,
    ANISE_EVENT = 3,
}
