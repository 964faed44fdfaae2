/// <summary>
/// The week's commenter; the staff share WorkerType's numbers (SARA 1 to MAY 4).
/// </summary>
public enum CommenterType
{
    SARA = 1,
    BUTTER = 2,
    BAMI = 3,
    MAY = 4,
    FREEMODE = 5,
}
