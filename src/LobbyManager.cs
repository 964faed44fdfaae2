using System.Collections;
using UnityEngine;

/// <summary>
/// The lobby's state between stages: the inn status read from the record, the week's setup row,
/// the reserved regional happening and the weekly token exchange. It spends and refunds tokens for
/// purchases and writes the lobby state back to the record when the stage is entered.
/// </summary>
public class LobbyManager : MonoBehaviour
{
    private static LobbyManager _instance;
    /// <summary>
    /// Lazily creates a hidden GameObject to host the component on first access, so callers never
    /// need to place it in a scene.
    /// </summary>
    public static LobbyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("~LobbyManager");
                _instance = go.AddComponent<LobbyManager>();
            }
            return _instance;
        }
    }

    // Seconds between a dialogue's end and the stage view load, so the dialogue can close first.
    private const float EnterStageDelay = 1.0f;

    private InnStatusInLobby _innStatus;
    private WeekInitData _curWeekInitData;
    private LobbyReserveHpnManager _reserveHpnManager = new LobbyReserveHpnManager();
    private LobbyExchangeTokenManager _exchangeTokenManager = new LobbyExchangeTokenManager();
    private bool _isEnteringStage;

    public InnStatusInLobby InnStatus { get { return _innStatus; } }
    public WeekInitData CurWeekInitData { get { return _curWeekInitData; } }
    public LobbyReserveHpnManager ReserveHpnManager { get { return _reserveHpnManager; } }
    public LobbyExchangeTokenManager ExchangeTokenManager { get { return _exchangeTokenManager; } }

    #region Init
    /// <summary>
    /// A fresh week: tiles and know-how are set up from the record first, because the inn status
    /// reads the tiles on the board and the reservation reads the fame tiers. A new game keeps the
    /// anise stock whole; later weeks halve it.
    /// </summary>
    public void InitForNewWeek(bool isNewGame)
    {
        // The week's lobby is autosaved as it is entered, before the week's setup changes the record.
        CommonMethods.AutoSaveGameOnLobby();
        _isEnteringStage = false;
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InnTileManager.Instance.InitForNewWeekInLobby();
        KnowhowBonusManager.Instance.InitForNewWeekInLobby();

        _innStatus = new InnStatusInLobby();
        // The fame tiers go up while the status is made; the achievement reads them once it is held.
        Managers.Instance.Achievments.Check_ByUpgradeFameTier();

        _reserveHpnManager.InitForNewWeek();
        _exchangeTokenManager.InitForNewWeek();

        RecordDataManager.Instance.RegisterCharacterSkillForNewWeek();
        if (_curWeekInitData != null)
            RecordDataManager.Instance.SetAniseContraband(_curWeekInitData.cbFacilType, !isNewGame);
    }

    /// <summary>
    /// The saved week: the same setup, but the reservation and the exchange count come from the
    /// record.
    /// </summary>
    public void InitForLoadWeek()
    {
        _isEnteringStage = false;
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InnTileManager.Instance.InitOnLoadSavedataInLobby(true);
        KnowhowBonusManager.Instance.InitOnLoadSavedataInLobby();

        _innStatus = new InnStatusInLobby();
        Managers.Instance.Achievments.Check_ByUpgradeFameTier();

        _reserveHpnManager.InitForLoadWeek();
        _exchangeTokenManager.InitForLoadWeek();
    }

    /// <summary>
    /// Plays the week's pre-intermission story events in their listed order; the dialogue popup
    /// queues the ones that open dialogues.
    /// </summary>
    public void PlayInnEventsOnEnterIntermission()
    {
        if (_curWeekInitData == null || string.IsNullOrEmpty(_curWeekInitData.eventsOnPreInter))
            return;

        string[] eventNames = _curWeekInitData.eventsOnPreInter.Split('|');
        foreach (string eventName in eventNames)
        {
            string trimmed = eventName.Trim();
            if (trimmed.Length == 0)
                continue;

            InnEventManager.Instance.ApplyInnEventsOnIntermission(trimmed);
        }
    }
    #endregion

    #region Fame
    /// <summary>
    /// Null for a camp other than mountain or seaside.
    /// </summary>
    public FameInfo GetFameInfo(CampType camp)
    {
        if (_innStatus == null)
            return null;

        switch (camp)
        {
            case CampType.MOUNTAIN: return _innStatus.CampStatInLobby_Mou.CurFameInfo;
            case CampType.SEASIDE: return _innStatus.CampStatInLobby_Sea.CurFameInfo;
            default: return null;
        }
    }
    #endregion

    #region Tokens
    public void SpendTokenForBuyTile(RoomTile targetRoom)
    {
        SpendTokens(targetRoom.PossibleCamp, targetRoom.CostCampToken, targetRoom.CostGoldToken, true);
    }

    public void SpendTokenForBuyTile(FacilTile targetFacil)
    {
        SpendTokens(targetFacil.PossibleCamp, targetFacil.CostCampToken, targetFacil.CostGoldToken, true);
    }

    /// <summary>
    /// Fails without spending when either the camp's tokens or the special tokens fall short. The
    /// know-how menu refreshes its own token numbers.
    /// </summary>
    public bool SpendTokenForBuyKnowhowBonus(CampType camp, int costCampToken, int costGoldToken)
    {
        if (costCampToken > GetCampToken(camp)) return false;
        if (costGoldToken > _innStatus.CurTokenAll) return false;

        SpendTokens(camp, costCampToken, costGoldToken, false);
        return true;
    }

    /// <summary>
    /// Gives back the full cost by spending negative amounts. A tile bought this week is refunded
    /// from the manage-inn menu, whose token numbers are refreshed.
    /// </summary>
    public void GetTokenForRefund(CampType camp, int costCampToken, int costGoldToken, bool isBoughtThisWeek)
    {
        SpendTokens(camp, -costCampToken, -costGoldToken, isBoughtThisWeek);
    }

    private void SpendTokens(CampType camp, int campToken, int goldToken, bool refreshUI)
    {
        if (campToken != 0)
            _innStatus.SpendDirectlyToken(camp, campToken, refreshUI);
        if (goldToken != 0)
            _innStatus.SpendDirectlySpecialToken(goldToken, refreshUI);
    }

    private int GetCampToken(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN: return _innStatus.CurTokenMou;
            case CampType.SEASIDE: return _innStatus.CurTokenSea;
            default: return 0;
        }
    }
    #endregion

    #region Enter Stage
    /// <summary>
    /// Writes the lobby's state to the record and loads the stage view. Calls after the first are
    /// ignored until the next week's init.
    /// </summary>
    public void EnterStageView()
    {
        if (_isEnteringStage)
            return;
        _isEnteringStage = true;

        RecordLobbyState();
        ViewLoader.Instance.LoadView(ViewType.StageView);
    }

    public void EnterStageViewOnDelay()
    {
        if (_isEnteringStage)
            return;

        StartCoroutine(EnterStageViewAfterDelay());
    }

    private IEnumerator EnterStageViewAfterDelay()
    {
        yield return new WaitForSeconds(EnterStageDelay);
        EnterStageView();
    }

    private void RecordLobbyState()
    {
        if (_innStatus != null)
            RecordDataManager.Instance.UpdateRecordDataOnLobby(_innStatus);

        _reserveHpnManager.RecordReservedHpnInfo();
        RecordDataManager.Instance.RecordData.exchangeTokenCountOnWeek = _exchangeTokenManager.CurExchangeCount;

        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        KnowhowBonusManager.Instance.RecordKnowhowBonusInfosForStage();
    }
    #endregion
}
