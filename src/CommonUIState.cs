/// <summary>
/// Two UI states, Using 0 and Disabled 1; the default value is Using.
/// </summary>
public enum CommonUIState
{
    Using = 0,
    Disabled = 1,
}
