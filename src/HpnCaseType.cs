/// <summary>
/// A happening case's kind; 0 is a plain case, U_ADV one tied to an adventurer.
/// </summary>
public enum HpnCaseType
{
    U_ADV = 1,
}
