/// <summary>
/// Nine cursor kinds, Default 0 through FinishLoading 8, numbered consecutively.
/// </summary>
public enum MouseCursorType
{
    Default = 0,
    Hand = 1,
    HandGrab = 2,
    Clickable = 3,
    Maginifier = 4,
    Talking = 5,
    Unable = 6,
    Loading = 7,
    FinishLoading = 8,
}
