using UnityEngine;

/// <summary>
/// Lobby menu for the weekly exchange of regional tokens for a special token: shows the cost, the
/// reward and the exchanges left this week, and runs an exchange on the button.
/// </summary>
public class UIExchangeToken : MonoBehaviour
{
    [SerializeField] private UILobbyMenuHeader _lobbyCommonHeader;
    [SerializeField] private UILabel _labelCostMou;
    [SerializeField] private UILabel _labelCostSea;
    [SerializeField] private UILabel _labelReceive;
    [SerializeField] private UILabel _labelExchangeCount;
    [SerializeField] private UIButton _btnExchange;

    private System.Action _outAction;

    public void ShowMenu(System.Action outAction)
    {
        _lobbyCommonHeader.ShowMenuHeader(Localization.Get("STRSYS_UI_EXCHANGETOKEN_TITLE"));
        _outAction = outAction;

        UpdateUI();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Always closes; the close callback runs once.
    /// </summary>
    public bool QuitMenu()
    {
        _outAction?.Invoke();
        _outAction = null;
        gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// Runs one exchange; the count is written to the record at once so a save in the lobby keeps
    /// it.
    /// </summary>
    public void ClickExchange()
    {
        LobbyExchangeTokenManager exchangeManager = LobbyManager.Instance.ExchangeTokenManager;
        if (!exchangeManager.TryToExchangeToken())
            return;

        RecordDataManager.Instance.RecordData.exchangeTokenCountOnWeek = exchangeManager.CurExchangeCount;
        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");

        _lobbyCommonHeader.UpdateTokenNumbers();
        UpdateUI();
    }

    private void UpdateUI()
    {
        InfosForUIExchangeToken infos = LobbyManager.Instance.ExchangeTokenManager.GetInfosForUIExchangeToken();

        _labelCostMou.text = infos.costAmount.ToString();
        _labelCostSea.text = infos.costAmount.ToString();
        _labelReceive.text = infos.receiveAmount.ToString();
        _labelExchangeCount.text = $"{infos.exchangeMAX - infos.curCount}/{infos.exchangeMAX}";

        // A camp short of tokens shows its cost in red.
        _labelCostMou.color = infos.HasEnoughTokenMou ? UIColor.White : UIColor.LightRed;
        _labelCostSea.color = infos.HasEnoughTokenSea ? UIColor.White : UIColor.LightRed;

        _btnExchange.isEnabled = infos.HasEnoughTokenMou && infos.HasEnoughTokenSea && infos.curCount < infos.exchangeMAX;
    }
}
