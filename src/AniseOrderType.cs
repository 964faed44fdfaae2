/// <summary>
/// Courier order grades; the name goes into quest names, and the number is the stock that the grade's courier
/// brings (the courier reward's base count, the value its happening shows).
/// </summary>
public enum AniseOrderType
{
    S = 10,
}
