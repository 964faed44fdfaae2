/// <summary>
/// Indices into the predicted weekly values array.
/// </summary>
public enum VariableInfo
{
    CUR_TOKEN_SEA = 0,
    CUR_TOKEN_MOU = 1,
    CUR_TOKEN_ALL = 2,
    EXP_SEA = 3,
    EXP_MOU = 4,
    EXP_ALL = 5,
}
