/// <summary>
/// Indices 0 and 1 of the free-mode result's visitor count labels.
/// </summary>
public enum VisitersTownCategory
{
    TOWNTYPE_NORMAL = 0,
    TOWNTYPE_MOUNTAIN = 1,
}
