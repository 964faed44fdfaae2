/// <summary>
/// Two pick kinds, ALL 0 and WANT_ENTER 1; the default is ALL.
/// </summary>
public enum MSE_PickUnitType
{
    ALL = 0,
    WANT_ENTER = 1,
}
