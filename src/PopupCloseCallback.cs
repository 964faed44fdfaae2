/// <summary>
/// Called once when a popup closes, with the button that closed it.
/// </summary>
public delegate void PopupCloseCallback(PopupResultType result);
