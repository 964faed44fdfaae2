/// <summary>
/// Two states, Normal 0 and Ready 1; the default value is Normal.
/// </summary>
public enum BSE_State
{
    Normal = 0,
    Ready = 1,
}
