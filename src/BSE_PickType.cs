/// <summary>
/// Names three pick types: OVERRIDE 0, CAMPALL 1 and CAMPRANDOM 2.
/// </summary>
public enum BSE_PickType
{
    OVERRIDE = 0,
    CAMPALL = 1,
    CAMPRANDOM = 2,
}
