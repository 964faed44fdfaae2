/// <summary>
/// Three install kinds: Empty 0, Overlap 1, Absolute 2; the default is Empty.
/// </summary>
public enum MSkillInstallType
{
    Empty = 0,
    Overlap = 1,
    Absolute = 2,
}
