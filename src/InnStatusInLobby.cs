using UnityEngine;

public class InnStatusInLobby
{
    int _curGold;
    int _curGoldForSara; // 파나톤용 특급 재화 - BIC2

    // 동료때와 마찬가지로 능력치도 경험치 개념 사용해서 Lv quotient remainder 로 관리
    int _curAbilityOperExpSum;
    int _curAbilityServExpSum;
    int _curAbilityFoodExpSum;

    int _curToken_MOU;
    int _curToken_SEA;
    int _curToken_ALL;

    CampStatInLobby _campStat_Mou;
    CampStatInLobby _campStat_Sea;

    int _curWispNum;  //희귀도 감지 ui에 나타나는 도깨비 불의 최종 개수 (각각의 방에 put한 경우에만 더해지는 개수, 한 번에 put한 경우에는 이 개수에 포함되지 않음.)
    int _wispNumForStage;  //스테이지 시작 시에 바로 사용할 도깨비불의 수치 정보

    CampType _moreDoubtingCampForBic02; // 인테리어 모드 한정으로 생긴 객잔의 신뢰도 때문에 선택 받는 진영 정보 BIC02 홍보 트레일러 연출 처리를 위해...
    #region test code
    public CampType MoreDoubtingCampForBic02 => _moreDoubtingCampForBic02;
    #endregion

    public int CurTokenMou => _curToken_MOU;
    public int CurTokenSea => _curToken_SEA;
    public int CurTokenAll => _curToken_ALL;
  
    public int CurGold => _curGold;
    public int CurGoldForSara => _curGoldForSara;
    public int CurAbilityOperExpSum => _curAbilityOperExpSum;
    public int CurAbilityServExpSum => _curAbilityServExpSum;
    public int CurAbilityFoodExpSum => _curAbilityFoodExpSum;

    public int CurAbility_OperLV => CommonMethods.GetAbilityLV(_curAbilityOperExpSum);
    public int CurAbility_ServLV => CommonMethods.GetAbilityLV(_curAbilityServExpSum);
    public int CurAbility_FoodLV => CommonMethods.GetAbilityLV(_curAbilityFoodExpSum);

    /// <summary>
    /// Returns (-1, -1, -1) for an ability other than the three handled.
    /// </summary>
    public (int, int, int) GetCurAbilInfosForUI(AbilityType refAbil)
    {
        int curExpSum = 0;
        switch (refAbil)
        {
            case AbilityType.OPERATION: curExpSum = this._curAbilityOperExpSum; break;
            case AbilityType.SERVICE: curExpSum = this._curAbilityServExpSum; break;
            case AbilityType.FOOD: curExpSum = this._curAbilityFoodExpSum; break;

            default: return (-1, -1, -1);
        }

        var tuple = CommonMethods.GetAbilityInfos(curExpSum);
        return (tuple.Item1, tuple.Item2, tuple.Item3);
    }

    public int CurWispNum { get => _curWispNum; }
    public int WispNumForStage { get => _wispNumForStage; }

    public CampStatInLobby CampStatInLobby_Mou => _campStat_Mou;
    public CampStatInLobby CampStatInLobby_Sea => _campStat_Sea;

    public InnStatusInLobby()
    {
        InitFromRecordData();
    }

    /// <summary>
    /// Copies the saved record. The wisp count for the stage starts equal to the current wisp
    /// count.
    /// </summary>
    void InitFromRecordData()
    {
        var record = RecordDataManager.Instance.RecordData;
        _curGold = record.gold;
        _curGoldForSara = record.goldForSara; // RecordData 통으로 서버로 올릴 거라 따로 하진 않았음
        _curAbilityOperExpSum = record.abilityOperSum;
        _curAbilityServExpSum = record.abilityServSum;
        _curAbilityFoodExpSum = record.abilityFoodSum;
        _curToken_MOU = record.token_MOU;
        _curToken_SEA = record.token_SEA;
        _curToken_ALL = record.token_ALL;
        _curWispNum = record.wispNum;
        _wispNumForStage = this._curWispNum;

        _campStat_Mou = new CampStatInLobby(CampType.MOUNTAIN);
        _campStat_Sea = new CampStatInLobby(CampType.SEASIDE);

        Debug.Log(string.Format("[TEST] 인터미션 Init From RecordData - 토큰 개수: 산{0}/바{1}/통{2}", _curToken_MOU, _curToken_SEA, _curToken_ALL));
    }

    // scIntermissionBuildRoom의 건설지 구매 sequence에서 사용됌
    public void SpendDirectlySpecialToken(int cost, bool refreshUI)
    {
        if (cost > this._curToken_ALL)
        {
            Debug.Log("Error - Not Enough SpecialToken");
            return;
        }

        this._curToken_ALL -= cost;
        RecordDataManager.Instance.RecordData.token_ALL = this._curToken_ALL;

        if (refreshUI)
        {
            InnLobbyView.Instance.manageInn.UpdateTokenNumbers();
        }
    }

    // scIntermissionBuildRoom의 건설지 구매 sequence에서 사용됌
    public void SpendDirectlyToken(CampType camp, int cost, bool refreshUI)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                this._curToken_MOU -= cost;
                this._curToken_MOU = this._curToken_MOU < 0 ? 0 : this._curToken_MOU;      // 0보다 작아지는 경우 0으로 설정
                RecordDataManager.Instance.RecordData.token_MOU = this._curToken_MOU;
                break;
            case CampType.SEASIDE:
                this._curToken_SEA -= cost;
                this._curToken_SEA = this._curToken_SEA < 0 ? 0 : this._curToken_SEA;      // 0보다 작아지는 경우 0으로 설정
                RecordDataManager.Instance.RecordData.token_SEA = this._curToken_SEA;
                break;
        }

        if (refreshUI)
        {
            InnLobbyView.Instance.manageInn.UpdateTokenNumbers();
        }
    }

    public void DEV_AddDirectyToken(CampType camp, int cost)
    {
    }

    public void DEV_AddDirectyAbilLevel(AbilityType abilType, int incLevel)
    {
    }

    public void DEV_ChangeFameTier(CampType camp, bool isUpgrade)
    {
    }

    public void DEV_AddDirectlyDoubt(CampType camp, int value)
    {
    }
}
