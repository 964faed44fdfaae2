/// <summary>
/// Index of the gamepad description group to show.
/// </summary>
public enum GamepadDescGroup
{
    ORIGIN = 0,
    BROWSING = 1,
    BROWSING_NOT_STAGE = 2,
    SKILLMODE = 3,
}
