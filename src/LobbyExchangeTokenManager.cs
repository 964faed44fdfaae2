/// <summary>
/// Lets the lobby trade a fixed amount of both mountain and seaside tokens for special tokens, a
/// limited number of times per week. InitForNewWeek or InitForLoadWeek must run first to set the
/// weekly cap and the count already used. TryToExchangeToken checks the cap and both balances,
/// changes the three token pools through the lobby inn status, and counts the exchange. Every
/// difficulty currently gives a cap of 1.
/// </summary>
public class LobbyExchangeTokenManager
{
    private readonly byte _costAmount = 5;
    private readonly byte _receiveAmount = 1;
    private byte _curExchangeCount;
    private byte _exchangeMAX;
    public byte CurExchangeCount { get { return _curExchangeCount; } }
    public byte ExchangeMAX { get { return _exchangeMAX; } }


    public void InitForNewWeek()
    {
        _exchangeMAX = SetExchangeMAX();
        _curExchangeCount = 0;
    }

    public void InitForLoadWeek()
    {
        _exchangeMAX = SetExchangeMAX();
        _curExchangeCount = RecordDataManager.Instance.RecordData.exchangeTokenCountOnWeek;
    }

    public bool TryToExchangeToken()
    {
        // Fails without touching tokens once the weekly cap is reached; for example, with a cap of
        // 1, the second call in a week returns false.
        if (_exchangeMAX <= _curExchangeCount) return false;
        if (LobbyManager.Instance.InnStatus.CurTokenMou < _costAmount) return false;
        if (LobbyManager.Instance.InnStatus.CurTokenSea < _costAmount) return false;

        LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.MOUNTAIN, _costAmount, true);
        LobbyManager.Instance.InnStatus.SpendDirectlyToken(CampType.SEASIDE, _costAmount, true);
        // Passes the negated receive amount (-1) as the special-token amount to spend.
        LobbyManager.Instance.InnStatus.SpendDirectlySpecialToken(-1 * _receiveAmount, false);
        _curExchangeCount++;

        Managers.Instance.Achievments.Check_ByFirstExchangeToken();

        return true;
    }

    private byte SetExchangeMAX()
    {
        var diff = RecordDataManager.Instance.GetCurDifficulty;
        switch (diff)
        {
            case DifficultyType.EASY: return 1;
            case DifficultyType.NORMAL: return 1;
            case DifficultyType.HARD: return 1;
            default: return 1;
        }

    }

    public InfosForUIExchangeToken GetInfosForUIExchangeToken()
    {
        // Both HasEnough flags compare each camp's current balance with the same cost of 5,
        // matching the checks made before an exchange.
        return new InfosForUIExchangeToken()
        {
            costAmount = _costAmount,
            receiveAmount = _receiveAmount,
            exchangeMAX = _exchangeMAX,
            curCount = _curExchangeCount,
            HasEnoughTokenMou = LobbyManager.Instance.InnStatus.CurTokenMou >= _costAmount,
            HasEnoughTokenSea = LobbyManager.Instance.InnStatus.CurTokenSea >= _costAmount
        };
    }
}
