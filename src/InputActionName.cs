/// <summary>
/// Names of input actions, read with ToString; None means no action.
/// </summary>
public enum InputActionName
{
    None = 0,
}
