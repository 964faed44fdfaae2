/// <summary>
/// From low doubt to high; parsed from goal parameters by name.
/// </summary>
public enum DoubtState
{
    SAFE = 0,
    ALERT = 1,
    DANGER = 2,
}
