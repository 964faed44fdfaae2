/// <summary>
/// Cast from the dialogue row's number; NONE is 0.
/// </summary>
public enum DiagType
{
    NONE = 0,
    PORTRAIT = 1,
    SIMPLE = 2,
    TUTORIAL = 3,
    EVENT_CG = 4,
    GET_MEMENTO = 5,
    SEPARATOR = 6,
}
