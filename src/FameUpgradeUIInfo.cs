/// <summary>
/// One condition row of the next fame tier for the UI: category 1 is the chapter, 2 a room and 3
/// a facility.
/// </summary>
public struct FameUpgradeUIInfo
{
    public int category;
    public string l10nDesc;
    public bool isSatisfied;
    public bool isSatisfiedOnThisWeek;
}
