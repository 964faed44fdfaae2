/// <summary>
/// OPERATION, SERVICE and FOOD are 0 to 2 and index the three-ability arrays in that order; NONE
/// never indexes.
/// </summary>
public enum AbilityType
{
    OPERATION = 0,
    SERVICE = 1,
    FOOD = 2,
    NONE = 99,
}
