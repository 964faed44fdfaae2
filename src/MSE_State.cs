/// <summary>
/// A single state, Normal 0, which is also the default value.
/// </summary>
public enum MSE_State
{
    Normal = 0,
}
