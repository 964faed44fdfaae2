/// <summary>
/// Indices into the tooltip's info groups.
/// </summary>
public enum InfoGroupType
{
    MAIN_STATS = 0,
    SUB_STATS = 1,
}
