/// <summary>
/// Field indices of one happening entry split from a facility's data.
/// </summary>
public enum Arr_CaseHpnFacilities
{
    HappeningName = 0,
    HappeningVar = 1,
}
