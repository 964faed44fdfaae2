/// <summary>
/// The token exchange's state for the lobby UI: the cost per camp token, what one exchange gives,
/// the exchanges allowed and made, and whether each camp has enough tokens.
/// </summary>
public struct InfosForUIExchangeToken
{
    public byte costAmount;
    public byte receiveAmount;
    public byte exchangeMAX;
    public byte curCount;
    public bool HasEnoughTokenMou;
    public bool HasEnoughTokenSea;
}
