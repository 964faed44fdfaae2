/// <summary>
/// Two memento kinds, ADV 0 and CHAP 1; the default value is ADV.
/// </summary>
public enum MementoType
{
    ADV = 0,
    CHAP = 1,
}
