/// <summary>
/// Two enforce kinds, NOT_ENFORCE 0 and DIRECT_FIRMUP 1; NOT_ENFORCE is the default.
/// </summary>
public enum HpnEnforceType
{
    NOT_ENFORCE = 0,
    DIRECT_FIRMUP = 1,
}
