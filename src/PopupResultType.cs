/// <summary>
/// Five popup results, Ok 0 through Close 4; the default value is Ok.
/// </summary>
public enum PopupResultType
{
    Ok = 0,
    Cancel = 1,
    Yes = 2,
    No = 3,
    Close = 4,
}
