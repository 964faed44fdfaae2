/// <summary>
/// Inn portal animation index; 4 is the broken portal.
/// </summary>
public enum MysteriousPortalStat
{
    MysteriousActivated = 4,
}
