/// <summary>
/// Two expression kinds, DISPLEASED 0 and FREAK_OUT 1; DISPLEASED is the default.
/// </summary>
public enum CharExpressionType
{
    DISPLEASED = 0,
    FREAK_OUT = 1,
}
