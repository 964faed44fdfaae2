/// <summary>
/// Courier order grades; the name goes into quest names.
/// </summary>
public enum AniseOrderType
{
    S = 0,
}
