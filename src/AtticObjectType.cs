/// <summary>
/// Names three attic object kinds: OBJECT 0, WISP 1, CHARACTER 2.
/// </summary>
public enum AtticObjectType
{
    OBJECT = 0,
    WISP = 1,
    CHARACTER = 2,
}
