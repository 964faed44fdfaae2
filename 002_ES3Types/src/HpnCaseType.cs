public enum HpnCaseType
{
    U_ADV = 0,
}
