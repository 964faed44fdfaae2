/// <summary>
/// Two platform values, numbered 0 and 1; the default is the first.
/// </summary>
public enum PlatformType
{
    STEAM = 0,
    STOVE = 1,
}
