using System.Collections.Generic;
using System.Linq;
using UnityEngine;


// [2024.06.17]
// 여관판 타일 데이터 & 여관판 타일 객체인 FacilTile에서 활용할 시설 타일 구체 데이터 객체

public class FacilTile
{
    private int _uid;

    private string _uName;
    private string _strName;
    private string _strDesc;
    private CampType _possibleCampType; // 해당 시설물이 배치될 수 있는 진영(좌/중/우 부분)
    private FacilityType _facilType;
    private FacilitySubType _tileSubType;

    // _posIndex는 자신의 타일이 배치된 여관판의 특정 진영 한 줄(길이 18)에서, 자신을 가리키는 값임.
    // 참고: 한줄은 0 ~ 17의 값으로 18개 요소로 구성됨.
    private int _posIndex;
    private int _costCampToken;
    private int _costGoldToken;
    private int _capacity;

    private FameTier _needFameTier;
    private int _needOperLv;
    private int _needServLv;
    private int _needFoodLv;

    private InnStatTier _tierUICharge;
    private InnStatTier _tierUIFame;
    private InnStatTier _tierUIOper;
    private InnStatTier _tierUIServ;
    private InnStatTier _tierUIFood;
    private byte[] _chargeRange; // _chargeRange[0]보다 _chargeRange[1] 값이 크다고 가정함.
    private byte[] _fameRange; // _fameRange[0]보다 _fameRange[1] 값이 크다고 가정함.
    private byte[] _operRange; // _operRange[0]보다 _operRange[1] 값이 크다고 가정함.
    private byte[] _servRange; // _servRange[0]보다 _servRange[1] 값이 크다고 가정함.
    private byte[] _foodRange; // _foodRange[0]보다 _foodRange[1] 값이 크다고 가정함.

    // 타일별 보너스 : 이름, 보너스 적용 값, 아이콘, 설명
    private FacilBonus _bonusType;
    private int _bonusParam;
    private string _bonusIconName;
    private string _strBonusDiffDesc;
    private int _weight; // 가중치

    // FacilTile 객체끼리 비교하는 경우가 많아서, PossibleCamp에 탑속은 BelongingCamp를 귀찮지만 별도 관리함.
    private int[] _countNoHpns; // (0:EASY, 1:NORMAL, 2:HARD)순으로 구성됨.
    private Dictionary<string, int>[] _dictReactedHpnInfos; // 난이도 순서 => Key : 이름(UName), Value : 가중치(WT)
    private string _buildID;
    private CampType _belongingCamp; // 여관판에의 현재 배치 여부에 따라 값이 바뀜.

    // UsingInfoAtFacil을 dictionary 객체인 _usingInfo로 관리 시작.
    private Dictionary<string, UsingInfoAtFacil> _usingInfosInMorning;
    private Dictionary<string, UsingInfoAtFacil> _usingInfosInMidday;
    private Dictionary<string, UsingInfoAtFacil> _usingInfosInEvening;
    private Dictionary<string, UsingInfoAtFacil> _usingInfosAtNight;

    private List<CharacterInStage> _visitors = new List<CharacterInStage>();

    //--------------------------------------

    public int UID { get { return _uid; } }

    public string UName { get { return _uName; } }
    public string L10N_Name { get { return Localization.Get(_strName, true); } }

    public string L10N_Desc { get { return Localization.Get(_strDesc, true); } }
    public CampType PossibleCamp { get { return _possibleCampType; } }
    public FacilityType FacilityType { get { return _facilType; } }
    public FacilitySubType TileSubType { get { return _tileSubType; } }

    public int PosIndex { get { return _posIndex; } }
    public int CostCampToken { get { return _costCampToken; } }
    public int CostGoldToken { get { return _costGoldToken; } }
    public int Capacity { get { return _capacity; } }

    public FameTier NeedFameTier { get { return _needFameTier; } }
    public int NeedOperLv { get { return _needOperLv; } }
    public int NeedServLv { get { return _needServLv; } }
    public int NeedFoodLv { get { return _needFoodLv; } }

    public InnStatTier TierUICharge { get { return _tierUICharge; } }
    public InnStatTier TierUIFame { get { return _tierUIFame; } }
    public InnStatTier TierUIDoubt { get { return InnStatTier.NONE; } } // 시설 타일엔 의심 타입 tier 없음.
    public InnStatTier TierUIOper { get { return _tierUIOper; } }
    public InnStatTier TierUIServ { get { return _tierUIServ; } }
    public InnStatTier TierUIFood { get { return _tierUIFood; } }
    public byte[] ChargeRange { get { return _chargeRange; } }
    public byte[] FameRange { get { return _fameRange; } }
    public byte[] OperRange { get { return _operRange; } }
    public byte[] ServRange { get { return _servRange; } }
    public byte[] FoodRange { get { return _foodRange; } }

    public FacilBonus BonusType { get { return _bonusType; } }
    public int BonusParam { get { return _bonusParam; } }
    public string BonusIconName { get { return _bonusIconName; } }
    public string StrBonusDiffDesc { get { return _strBonusDiffDesc; } }
    public int Weight { get { return _weight; } }
    public string BuildID { get { return _buildID; } }
    public CampType BelongingCamp { get { return _belongingCamp; } }
    public List<CharacterInStage> Visitors { get { return _visitors; } }


    // 인터미션 씬(여관 배치 화면)에서 활용할 초기화 메소드
    public FacilTile InitOnIntermission(FacilTileData baseData, CampType belongingCamp)
    {
        CommonInit(baseData, belongingCamp);
        _possibleCampType = baseData.campType;
        return this;
    }

    // 스테이지 씬(여관일 수행)에서 활용할 초기화 메소드
    public FacilTile InitOnStage(FacilTileData baseData, CampType belongingCamp, int spacePos)
    {
        CommonInit(baseData, belongingCamp);
        // The build ID is the space position padded to two digits, then "F", then the unique name;
        // spacePos 3 with uName "bar" gives "03Fbar".
        _buildID = string.Format("{0:D2}F{1}", spacePos, baseData.uName);

        // Only this path creates the visitor list and the four per-period record dictionaries, so
        // recording, counting and clearing rely on a stage or free-mode init having run first.
        _visitors = new List<CharacterInStage>();
        _usingInfosInMorning = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosInMidday = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosInEvening = new Dictionary<string, UsingInfoAtFacil>();
        _usingInfosAtNight = new Dictionary<string, UsingInfoAtFacil>();
        return this;
    }

    // 자유 모드 stage에서 활용할 초기화 메소드
    public FacilTile InitOnFreeMode(FacilTileData baseData, CampType belongingCamp, int spacePos)
    {
        // This path reuses the stage init and then also sets the possible camp, which InitOnStage
        // leaves unset.
        InitOnStage(baseData, belongingCamp, spacePos);
        _possibleCampType = baseData.campType;
        return this;
    }

    private void CommonInit(FacilTileData baseData, CampType belongingCamp)
    {
        _uid = baseData.uid;

        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _belongingCamp = belongingCamp;
        _facilType = baseData.facilType;
        _tileSubType = baseData.tileSubType;

        _posIndex = baseData.posIndex;
        _costCampToken = baseData.costCampToken;
        _costGoldToken = baseData.costGoldToken;
        _capacity = baseData.capacity;

        _needFameTier = baseData.needFameTier;
        _needOperLv = baseData.needOperLv;
        _needServLv = baseData.needServLv;
        _needFoodLv = baseData.needFoodLv;

        _tierUICharge = baseData.tierCharge;
        _tierUIFame = baseData.tierFame;
        _tierUIOper = baseData.tierOper;
        _tierUIServ = baseData.tierServ;
        _tierUIFood = baseData.tierFood;

        _chargeRange = InitRangeValuesForStat(baseData.orgCharge);
        _fameRange = InitRangeValuesForStat(baseData.orgFame);
        _operRange = InitRangeValuesForStat(baseData.orgOper);
        _servRange = InitRangeValuesForStat(baseData.orgServ);
        _foodRange = InitRangeValuesForStat(baseData.orgFood);

        _bonusType = baseData.bonusType;
        _bonusParam = baseData.bonusParam;
        _bonusIconName = baseData.bonusIconName;
        _strBonusDiffDesc = baseData.strBonusDiffDesc;
        _weight = baseData.weight;

        // Both per-difficulty arrays are sized by the DifficultyType count and indexed by the
        // enum's integer value, so the enum values must run from zero without gaps.
        _countNoHpns = new int[System.Enum.GetValues(typeof(DifficultyType)).Length];
        _dictReactedHpnInfos = new Dictionary<string, int>[System.Enum.GetValues(typeof(DifficultyType)).Length];
        MakeReactedHpnCaseInfos(baseData.hpnKeyEasy, DifficultyType.EASY);
        MakeReactedHpnCaseInfos(baseData.hpnKeyNormal, DifficultyType.NORMAL);
        MakeReactedHpnCaseInfos(baseData.hpnKeyHard, DifficultyType.HARD);
    }

    // 시설만 초기화 시 기본적으로 적용하는 초기화의 공통 작업 메소드
    private byte[] InitRangeValuesForStat(string reference) // 초기화를 위하면 레퍼런스는 문자열이겠지. ㅇㅇ...
    {
        byte[] values = new byte[2];

        if (string.IsNullOrEmpty(reference))
        {
            return values; // (0,0)으로 초기화됨에 주의.
        }

        // The result is always two bytes with [0] <= [1]. Null or empty input, or more than two
        // parts, gives (0,0). A single part like "4" gives (4,4). A part that fails to parse stays
        // 0.
        string[] refValues = reference.Split(DIConstants.SeperatorForScope);

        // 문자열이 이상하면, 역시 기본 0값을 return
        if (refValues.Length > 2)
        {
            return values;
        }

        byte.TryParse(refValues[0], out values[0]);
        if (refValues.Length == 1)
        {
            values[1] = values[0];
        }
        else
        {
            byte.TryParse(refValues[1], out values[1]);
        }

        // 해당 값 기준으로 세팅된 값이 같은지 다른지 비교함.
        if (values[0] > values[1])
        {
            byte tmp = values[0];
            values[0] = values[1];
            values[1] = tmp;
        }
        return values;
    }

    public void PlaceTileOnBoard(CampType campType)
    {
        // BelongingCamp is the only placement state, and CanUseFacil compares against it.
        _belongingCamp = campType;
    }

    public void ReturnTileToHand()
    {
        // NONE marks a tile held in hand, so CanUseFacil fails for any real camp.
        _belongingCamp = CampType.NONE;
    }

    /// <summary>
    /// The checks run in order: the tile must be in the given camp, not full in the current period,
    /// and not closed by an active support effect.
    /// </summary>
    public bool CanUseFacil(CampType camp)
    {
        if (camp != _belongingCamp)
        {
            return false;
        }

        if (IsFullAtThisPeriod)
        {
            return false;
        }

        if (IsClosed)
        {
            return false;
        }
        return true;
    }


    // 해당 진영에 이 시설을 닫는 지원 효과가 활성화되어 있으면 true를 반환함.
    private bool IsClosed
    {
        get
        {
            // Any camp other than MOUNTAIN is checked against I_NOFACIL_S. The effect's Param must
            // equal the FacilityType enum name exactly.
            SupportType checkType = (_belongingCamp == CampType.MOUNTAIN ? SupportType.I_NOFACIL_M : SupportType.I_NOFACIL_S);
            if (InnManagerOnStage.Instance.SupFXsOnInn.Exists(x =>
            x.SupType == checkType && x.State == SupFxState.ACTIVED &&
            x.Param == System.Enum.GetName(typeof(FacilityType), _facilType)))
            {
                return true;
            }

            return false;
        }
    }

    // 현재 시간에서의 사용 가능 상태인지 여부 값을 반환하는 프로퍼티
    private bool IsFullAtThisPeriod
    {
        get
        {
            PeriodOfDay curPeriod = CurPeriod;
            var infos = FindUsingInfos(curPeriod);

            // 수용력 이상인 경우, true 반환
            if (infos.Count >= _capacity)
            {
                return true;
            }

            return false;
        }
    }

    // 입력으로 받은 기간(아침 ~ 밤)에 따라 방문자 목록 기록하는 메소드
    // 참고: spawnID를 key로 하여 record하므로, spwanID가 추가된 시점이 STAGE 입장 시점인지에 대한 여부는 확인하지 않음
    public UsingInfoAtFacil RecordVisitorsInPeriod(CharacterInStage visitor, PeriodOfDay period)
    {
        _visitors.Add(visitor);

        string spawnID = visitor.SpawnID;
        short resultCharge = SetValueWithinRange(_chargeRange);
        short resultTip;

        // 시설에서 발동하는 효과 조회
        AniseEffectAtFacil aeFacil = InnManagerOnStage.Instance.AniseEventCon.TryToActiveAniseEffect((int)_facilType, visitor);
        if (aeFacil.IsAeFacil)
        {
            resultCharge += aeFacil.ChargeBonus;
        }

        // 귀띔횟수 보너스 시설 여부 판단(확률에 의해 발동될 지 여부까지 판단함.)
        short chargeBonusVal;
        var refIncValues = KnowhowBonusManager.Instance.GetMoreChargeInfosOnFacil(_belongingCamp, _facilType);
        // Item1 is a percent chance. Random.Range(0, 100) returns 0..99, so 0 never fires and 100
        // always fires.
        bool hasMoreCharge = (refIncValues.Item1 > 0 ? Random.Range(0, 100) < refIncValues.Item1 : false);
        // Item2 is a percent of the base charge, truncated by the short cast. A charge of 10 at 50
        // gives a bonus of 5.
        chargeBonusVal = (hasMoreCharge ? (short)(resultCharge * refIncValues.Item2 * 0.01f) : (short)0);

        // 이중 팁 확률
        bool hasAddTip;
        sbyte addTipProb = KnowhowBonusManager.Instance.GetDoubleTipRatio(_belongingCamp);
        hasAddTip = (addTipProb > 0 ? Random.Range(0, 100) < addTipProb : false);

        // 팁 비율 증가 확률
        float tipRatio, fameRatio;
        bool isUsedKnowhow = KnowhowBonusManager.Instance.HasIncTipRatio(_belongingCamp);
        tipRatio = CommonMethods.GetTipRatioByGrade(visitor.Grade, isUsedKnowhow);
        fameRatio = CommonMethods.GetFameRatioByGrade(visitor.Grade);

        // 방문자의 등급에 따라, 추가 값을 더해줌.
        resultTip = (short)((resultCharge + chargeBonusVal) * tipRatio * (hasAddTip ? 2 : 1));
        short resultTotalCharge = (short)(resultCharge + chargeBonusVal + resultTip);

        // Fame rounds up after scaling by the grade ratio. A roll of 3 with ratio 0.5 gives 2.
        sbyte addingFame = (sbyte)Mathf.Ceil(SetValueWithinRange(_fameRange) * fameRatio);

        // 지금 당장 현재 인스턴스에서 한 번 사용된 인스턴스의 정보를 담는 UsingInfoAtFacil 객체 생성
        UsingInfoAtFacil usingInfo = new UsingInfoAtFacil()
        {
            buildID = _buildID,
            totalCharge = resultTotalCharge,
            charge = resultCharge,
            hasMoreCharge = hasMoreCharge,
            tip = resultTip,
            hasDoubleTip = hasAddTip,
            varFame = addingFame,
            varAbilOper = (sbyte)SetValueWithinRange(_operRange),
            varAbilServ = (sbyte)SetValueWithinRange(_servRange),
            varAbilFood = (sbyte)SetValueWithinRange(_foodRange),
            useAniseStock = aeFacil.IsAeFacil
        };

        // The visitor's daily spend is charged here, before the record is stored.
        visitor.RecordSpentGoldAtDay(usingInfo.totalCharge);

        // Dictionary.Add throws if this spawn ID already has a record in the same period, so one
        // visitor can use this tile at most once per period.
        FindUsingInfos(period).Add(spawnID, usingInfo);
        return usingInfo;
    }

    // 레퍼런스 배열에서 랜덤한 값을 리턴함. 단, refers의 2개 인자는 refers[0] <= refers[1]으로 가정함.
    private byte SetValueWithinRange(byte[] refers)
    {
        if (refers.Length != 2)
        {
            Debug.Log("Invalid References For Set Value In FacilTile");
            return 0;
        }

        if (refers[0] == refers[1])
        {
            return refers[0];
        }

        // The upper bound is exclusive for integer Random.Range, hence the +1. The range (2,5)
        // yields 2, 3, 4 or 5.
        return (byte)Random.Range(refers[0], refers[1] + 1);
    }

    // 여관 복귀/오프닝 필드 씬에서 일일 수행 기록 삭제 시 활용하는 메소드
    public void ClearVisitorsRecord()
    {
        _visitors.Clear();

        _usingInfosInMorning.Clear();
        _usingInfosInMidday.Clear();
        _usingInfosInEvening.Clear();
        _usingInfosAtNight.Clear();
    }

    // 난이도에 맞는 해프닝 정보 초기화
    private void MakeReactedHpnCaseInfos(string refKey, DifficultyType difficulty)
    {
        int difNum = (int)difficulty;
        _countNoHpns[difNum] = 0;
        _dictReactedHpnInfos[difNum] = new Dictionary<string, int>();

        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            _ = RecordDataManager.Instance.CurThemeNum;
        }
        else if (!StageView.Instance.IsFreeMode)
        {
            _ = RecordDataManager.Instance.CurThemeNum;
        }

        var refInfos = TableDataManager.Instance.FindFacilityHpn(refKey);
        // With no table row for the key, this difficulty keeps a count of 0 and an empty
        // dictionary.
        if (refInfos == null)
        {
            return;
        }

        _countNoHpns[difNum] = refInfos.countNoHpns;
        // Only entries with a positive weight and a non-empty name are kept. A name repeated in
        // one table row would make Add throw.
        if (refInfos.hpnWt1 > 0 && !string.IsNullOrEmpty(refInfos.hpnUName1))
        {
            _dictReactedHpnInfos[difNum].Add(refInfos.hpnUName1, refInfos.hpnWt1);
        }
        if (refInfos.hpnWt2 > 0 && !string.IsNullOrEmpty(refInfos.hpnUName2))
        {
            _dictReactedHpnInfos[difNum].Add(refInfos.hpnUName2, refInfos.hpnWt2);
        }
        if (refInfos.hpnWt3 > 0 && !string.IsNullOrEmpty(refInfos.hpnUName3))
        {
            _dictReactedHpnInfos[difNum].Add(refInfos.hpnUName3, refInfos.hpnWt3);
        }
        if (refInfos.hpnWt4 > 0 && !string.IsNullOrEmpty(refInfos.hpnUName4))
        {
            _dictReactedHpnInfos[difNum].Add(refInfos.hpnUName4, refInfos.hpnWt4);
        }
    }

    // 가격 상승의 해프닝 판단용.
    public string ChooseVisitorAndRecordOccurHpnOnCurPeriod()
    {
        var infos = FindUsingInfos(CurPeriod);

        List<string> visitorUNames = new List<string>();
        // Only NORMAL and RARE visitors can be picked for the price-rise happening.
        foreach (var refInfo in infos)
        {
            var targetCID = Visitors.Find(x => x.SpawnID == refInfo.Key);
            if (targetCID.Grade == CharacterGrade.NORMAL ||
                targetCID.Grade == CharacterGrade.RARE)
            {
                visitorUNames.Add(targetCID.SpawnID);
            }
        }
        // 특정 테마 한정 특별 처리
        if (StageView.Instance.IsFreeMode == false)
        {
            int curThemeNum = RecordDataManager.Instance.CurThemeNum;
            string[] exceptNames = null;
            switch (curThemeNum)
            {
                case 5:
                case 11:
                    exceptNames = new string[] { "chestnutU01_Chap", "chestnutR02_Chap" };
                    break;
                case 8:
                case 9:
                    exceptNames = new string[] { "cowU02_Chap", "frogU02_Chap", "starfishU01_Chap", "humanWarriorR01", "lizardR02" };
                    break;
            }

            if (exceptNames != null)
            {
                foreach (string exceptUName in exceptNames)
                {
                    if (_visitors.Exists(x => x.UName == exceptUName))
                    {
                        string exceptSID = _visitors.Find(x => x.UName == exceptUName).SpawnID;
                        if (visitorUNames.Contains(exceptSID))
                        {
                            visitorUNames.Remove(exceptSID);
                        }
                    }
                }
            }
        }


        // Returns null when no candidate is left, and then no record is flagged.
        if (visitorUNames.Count == 0)
        {
            return null;
        }

        int rIndex = Random.Range(0, visitorUNames.Count);
        string targetSID = visitorUNames[rIndex];

        // UsingInfoAtFacil is a value type, so the changed copy must be written back into the
        // dictionary for the flag to stick.
        UsingInfoAtFacil vtInfo = infos[targetSID];
        vtInfo.isOccurHpn = true;
        infos[targetSID] = vtInfo;
        return targetSID;
    }

    public int CountNoHpn
    {
        get
        {
            // The difficulty comes from the record data outside the stage view and in story mode,
            // and from the free-mode manager in free mode.
            var curDifficulty = DifficultyType.EASY;

            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                curDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }
            else if (StageView.Instance.IsFreeMode)
            {
                curDifficulty = FM_StageManager.Instance.Difficulty;
            }
            else
            {
                curDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }

            int index = (int)curDifficulty;
            return _countNoHpns[index];
        }
    }

    public Dictionary<string, int> DictReactedHpnInfos
    {
        get
        {
            var curDifficulty = DifficultyType.EASY;

            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
            {
                curDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }
            else if (StageView.Instance.IsFreeMode)
            {
                curDifficulty = FM_StageManager.Instance.Difficulty;
            }
            else
            {
                curDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }

            int index = (int)curDifficulty;
            return _dictReactedHpnInfos[index];
        }
    }

    public void CancelUsingCurPeriod(string spawnID)
    {
    }

    // 입력으로 받은 기간(아침 ~ 밤)에 따라 방문자 목록 기록을 취소하는 메소드
    public void CancelUsingOnThisPeriod()
    {
        // 방문자 정보 삭제 시작.
        PeriodOfDay curPeriod = CurPeriod;
        var curPeriodInfos = FindUsingInfos(curPeriod);

        // 지금 보고 있는 정보가 첫 번째 key(spawnID)의 방문자 정보
        var spawnIDs = curPeriodInfos.Keys;
        int visitNum = 0;
        while (visitNum < spawnIDs.Count)
        {
            // 첫 번째 key(spawnID)의 값이 다른 시간대에 기록 존재하는지 여부를 체크함.
            bool exsitInfo = false;
            // The loop starts at enum value 1 and stops at the current period. Only earlier
            // periods are checked for another record of the same spawn ID.
            for (int j = 1; j < System.Enum.GetValues(typeof(PeriodOfDay)).Length; j++)
            {
                var searchInfos = FindUsingInfos((PeriodOfDay)j);
                if (j < (int)curPeriod)
                {
                    if (searchInfos.ContainsKey(spawnIDs.ElementAt(visitNum)))
                    {
                        exsitInfo = true;
                    }
                }
                else if (j > (int)curPeriod)
                {
                    break;
                }
            }

            //  아침부터 밤 순서로, 해당 key(SPAWN ID)가 가진 기록을 전부 삭제함. (조건: 기록 취소 대상 외 다른 시간대에 기록이 없는 경우에만)
            if (exsitInfo == false)
            {
                int deleteIdx = _visitors.FindIndex(x => x.SpawnID == spawnIDs.ElementAt(visitNum));
                _visitors.RemoveAt(deleteIdx);
            }

            visitNum++;
        }

        // The current period's records are cleared after the visitor list is pruned, because the
        // loop reads their keys.
        curPeriodInfos.Clear();

    }

    // enum 값에 따라, _usingInfos의 키에 해당하는 리스트를 찾아주는 메소드
    private Dictionary<string, UsingInfoAtFacil> FindUsingInfos(PeriodOfDay period)
    {
        switch (period)
        {
            case PeriodOfDay.MORNING:
                return _usingInfosInMorning;
            case PeriodOfDay.MIDDAY:
                return _usingInfosInMidday;
            case PeriodOfDay.EVENING:
                return _usingInfosInEvening;
            case PeriodOfDay.NIGHT:
                return _usingInfosAtNight;
            // Values outside MORNING to NIGHT give null, and every caller here dereferences the
            // result.
            default:
                return null;
        }
    }

    // 튜토리얼 1장에서는 해프닝 이름 끝의 'A'를 떼어 줌.
    private string ReplaceReactedHpnsForTutorial(string prevHpnUName)
    {
        int curTheme = RecordDataManager.Instance.CurThemeNum;
        if (curTheme == 1)
        {
            // TrimEnd removes every trailing 'A', not just the last one.
            return prevHpnUName.TrimEnd('A');
        }

        return prevHpnUName;
    }

    // 시간대와 SPAWNID로 UsingInfoAtFacil 객체를 추출함.
    public UsingInfoAtFacil? FindUsingInfoAtFacil(string spawnID, PeriodOfDay period)
    {
        UsingInfoAtFacil foundInfo;
        if (FindUsingInfos(period).TryGetValue(spawnID, out foundInfo))
        {
            return foundInfo;
        }

        return null;
    }

    public bool HasVisitorsOnCurPeriod
    {
        get
        {
            int removeCount = 0;
            // In story theme 5, the two named visitors do not count toward having visitors this
            // period.
            if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurThemeNum == 5)
            {
                if (_visitors.Exists(x => x.UName == "chestnutU01_Chap"))
                {
                    removeCount += FindUsingInfos(CurPeriod).Keys.Contains(_visitors.Find(x => x.UName == "chestnutU01_Chap").SpawnID) ? 1 : 0;
                }
                if (_visitors.Exists(x => x.UName == "chestnutR02_Chap"))
                {
                    removeCount += FindUsingInfos(CurPeriod).Keys.Contains(_visitors.Find(x => x.UName == "chestnutR02_Chap").SpawnID) ? 1 : 0;
                }
            }

            return (FindUsingInfos(CurPeriod).Keys.Count - removeCount) > 0;
        }
    }

    // 현재 시간대가 아침이면 null을, 아니면 이전 시간대의 방문자 목록을 반환함.
    public List<CharacterInStage> VisitorsInPrevPeriod
    {
        get
        {
            PeriodOfDay curPeriod = CurPeriod;
            if (curPeriod == PeriodOfDay.MORNING)
            {
                // In the morning this returns null, not an empty list. VisitorsOnPeriod likewise
                // returns null for a period with no records.
                return null;
            }

            // This assumes PeriodOfDay values are consecutive, from MORNING to NIGHT.
            PeriodOfDay prevPeriod = (PeriodOfDay)((int)curPeriod - 1);
            return VisitorsOnPeriod(prevPeriod);
        }
    }

    // 방문자의 spawnID(key)에 해당하고, 입력 인자인 period에 대한 리스트 원소가 있는 CharacterInStage를 리턴함.
    // 시작 시간(STAGE 입장 시점 이후부터)에 따라 목록에서 제거된 경우에는 결과에 포함되지 않는 점 참고.
    private List<CharacterInStage> VisitorsOnPeriod(PeriodOfDay period)
    {
        var spawnIDs = FindUsingInfos(period).Keys;
        if (spawnIDs.Count > 0)
        {
            List<CharacterInStage> foundVisitors = new List<CharacterInStage>();
            foreach (var spawnID in spawnIDs)
            {
                foundVisitors.Add(Visitors.Find(x => x.SpawnID == spawnID));
            }
            return foundVisitors;
        }

        return null;
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들이 일정 기간(점심까지 또는 하루 종일)에 해당하는 varFame 값을 리턴함.
    public sbyte FameVarSumInAllDay
    {
        get
        {
            // PeriodOfDay.NIGHT값을 매개 변수로 하여 FameVarSumInAllDayUntilTargetPeriod 메소드 호출함.
            PeriodOfDay targetPeriod = PeriodOfDay.NIGHT;
            return FameVarSumInAllDayUntilTargetPeriod(targetPeriod);
        }
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 이전 시간(아침 ~ 점심)에 해당하는 varFame 값을 리턴함.
    public sbyte FameVarSumInAllDayUntilPrevPeriod
    {
        get
        {
            // 현재 시간 enum에서 -1만큼 차감한 enum 값을 매개 변수로 하여 FameVarSumInAllDayUntilTargetPeriod 메소드 호출함.
            PeriodOfDay targetPeriod = (PeriodOfDay)((int)CurPeriod - 1);
            return FameVarSumInAllDayUntilTargetPeriod(targetPeriod);
        }
    }

    // FameVarSumInAllDay 프로퍼티, FameVarSumInAllDayUntilPrevPeriod 프로퍼티에서 활용되는 공통 메소드.
    private sbyte FameVarSumInAllDayUntilTargetPeriod(PeriodOfDay targetPeriod)
    {
        // The total is kept in an sbyte, so the whole day's fame change must stay within
        // -128..127.
        sbyte resultFameVarSum = 0;

        // 아침부터 지금(targetPeriod)까지의 varFame 값을 합산함.
        for (PeriodOfDay p = PeriodOfDay.MORNING; p <= targetPeriod; p++)
        {
            foreach (var refInfo in FindUsingInfos(p))
            {
                resultFameVarSum += refInfo.Value.varFame;
            }
        }

        return resultFameVarSum;
    }


    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 특정 시간대(period)의 수입액(totalCharge) 합산 값을 리턴함.
    public short GetIncomeSumAtPeriod(PeriodOfDay period)
    {
        // Income totals are kept in a short, limiting a period or day sum to 32767.
        short incomeVarSum = 0;

        var infos = FindUsingInfos(period);
        foreach (var refInfo in infos)
        {
            incomeVarSum += refInfo.Value.totalCharge;
        }

        return incomeVarSum;
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 이전 시간대에 해당하는 수입(totalCharge) 합산 값을 리턴함.
    public short IncomeAtPrevPeriodOnADay
    {
        get
        {
            PeriodOfDay curPeriod = CurPeriod;
            if (curPeriod == PeriodOfDay.MORNING)
            {
                return 0;
            }

            PeriodOfDay prevPeriod = (PeriodOfDay)((int)curPeriod - 1);
            return GetIncomeSumAtPeriod(prevPeriod);
        }
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 하루 종일에 해당하는 수입(totalCharge) 합산 값을 리턴함.
    public short IncomeSumInAllDay
    {
        get
        {
            short result = 0;
            for (PeriodOfDay p = PeriodOfDay.MORNING; p <= PeriodOfDay.NIGHT; p++)
            {
                result += GetIncomeSumAtPeriod(p);
            }
            return result;
        }
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 이전 시간(아침 ~ 점심)에 해당하는 수입(totalCharge) 합산 값을 리턴함.
    public short IncomeSumInAllDayUntilPrevPeriod
    {
        get
        {
            short result = 0;
            for (PeriodOfDay p = PeriodOfDay.MORNING; p < CurPeriod; p++)
            {
                result += GetIncomeSumAtPeriod(p);
            }
            return result;
        }
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들이 일정 기간(점심까지 또는 하루 종일)에 해당하는 varAbilOperationo/varAbilServ/varAbilFood 값을 리턴함.
    public sbyte AbilityExpVarSumInAllDay(AbilityType abilityType)
    {
        // PeriodOfDay.NIGHT값을 매개 변수로 하여 AbilityExpVarSumInAllDayUntilTargetPeriod 메소드 호출함.
        PeriodOfDay targetPeriod = PeriodOfDay.NIGHT;
        return AbilityExpVarSumInAllDayUntilTargetPeriod(targetPeriod, abilityType);
    }

    // 방문 예약자 + 현재 수행 예약 대기중인 방문자들의 이전 시간(아침 ~ 점심)에 해당하는 varAbilOperation/varAbilServ/varAbilFood 값을 리턴함.
    public sbyte AbilityExpVarSumInAllDayUntilPrevPeriod(AbilityType abilityType)
    {
        // 현재 시간 enum에서 -1만큼 차감한 enum 값을 매개 변수로 하여 AbilityExpVarSumInAllDayUntilTargetPeriod 메소드 호출함.
        PeriodOfDay targetPeriod = (PeriodOfDay)((int)CurPeriod - 1);
        return AbilityExpVarSumInAllDayUntilTargetPeriod(targetPeriod, abilityType);
    }



    // AbilityExpVarSumInAllDay, AbilityExpVarSumInAllDayUntilPrevPeriod 메소드에서 활용되는 공통 메소드.
    private sbyte AbilityExpVarSumInAllDayUntilTargetPeriod(PeriodOfDay targetPeriod, AbilityType abilityType)
    {
        // Ability sums are sbytes, limited to -128..127 per call.
        sbyte resultVarSum = 0;

        // 아침부터 지금(targetPeriod)까지의 값을 합산함.
        for (PeriodOfDay p = PeriodOfDay.MORNING; p <= targetPeriod; p++)
        {
            resultVarSum += AbilityExpVarSumAtPeriod(p, abilityType);
        }

        return resultVarSum;
    }

    public sbyte AbilityExpVarSumAtPeriod(PeriodOfDay period, AbilityType abilityType)
    {
        sbyte resultVarSum = 0;

        foreach (var refInfo in FindUsingInfos(period))
        {
            switch (abilityType)
            {
                case AbilityType.OPERATION:
                    resultVarSum += refInfo.Value.varAbilOper;
                    break;
                case AbilityType.SERVICE:
                    resultVarSum += refInfo.Value.varAbilServ;
                    break;
                case AbilityType.FOOD:
                    resultVarSum += refInfo.Value.varAbilFood;
                    break;
            }
        }

        return resultVarSum;
    }

    public List<CharacterInStage> VisitorsForTodayLog
    {
        get
        {
            List<CharacterInStage> visitList = new List<CharacterInStage>();

            // 방문 순서대로 정렬해야 하는데, 이건 period를 활용하여 정렬해주는 게 빠름.
            for (PeriodOfDay period = PeriodOfDay.MORNING; period < CurPeriod; period++)
            {
                var _refTimePeriod = VisitorsOnPeriod(period);
                if (_refTimePeriod != null)
                {
                    foreach (var refCID in _refTimePeriod)
                    {
                        visitList.Add(refCID);
                    }
                }
            }

            return visitList;
        }
    }

    // 팝업에 필요한 해프닝-시설 정보를 전달하는 메소드
    public string GetHpnCaseDataInfosForInnBoard(float useProb)
    {
        string resultStr = "";
        // The denominator is the no-happening count plus every happening weight. With a count of 6
        // and weights 3 and 1, the total is 10. A useProb of 0.5 then shows ceil(0.5 * 3/10 * 100)
        // = 15 for the weight-3 entry.
        int numHpnTotalCase = CountNoHpn + DictReactedHpnInfos.Values.Sum();
        var refInfoNames = DictReactedHpnInfos.Keys.ToArray();
        for (int i = 0; i < refInfoNames.Length; i++)
        {
            if (i != 0)
            {
                resultStr += DIConstants.SeparatorChar;
            }
            resultStr += $"{refInfoNames[i]}{DIConstants.SeparatorForHpnAtFacil}{System.Math.Ceiling(useProb * ((float)DictReactedHpnInfos[refInfoNames[i]] / (float)numHpnTotalCase) * 100)}";
        }
        return resultStr;
    }

    /// <summary>
    /// Each read rolls a new random fame value.
    /// </summary>
    public byte SetAndGetFameValueWithinRangeByEnterInn
    {
        get
        {
            // 난수 세팅된 값을 리턴함.
            return SetValueWithinRange(_fameRange);
        }
    }



    // 현재 범위 값을 가지고 연산 처리된 기대값(expected value)를 반환하는 프로퍼티 - EXP 기대값
    // refers[0], refers[1]을 더한 후 2로 나눈 후, 반올림 처리함.
    public byte GetExpectedValue_Charge
    {
        get
        {
            return (byte)(Mathf.Round((_chargeRange[0] + _chargeRange[1]) * 0.5f));
        }
    }

    public byte GetExpectedValue_Fame
    {
        get
        {
            return (byte)(Mathf.Round((_fameRange[0] + _fameRange[1]) * 0.5f));
        }
    }

    public byte GetExpectedValue_Oper
    {
        get
        {
            return (byte)(Mathf.Round((_operRange[0] + _operRange[1]) * 0.5f));
        }
    }

    public byte GetExpectedValue_Serv
    {
        get
        {
            return (byte)(Mathf.Round((_servRange[0] + _servRange[1]) * 0.5f));
        }
    }

    public byte GetExpectedValue_Food
    {
        get
        {
            return (byte)(Mathf.Round((_foodRange[0] + _foodRange[1]) * 0.5f));
        }
    }


    public string PrefabName
    {
        get
        {
            // This looks up the table by UName on every read.
            return TableDataManager.Instance.FindFacilTileData(UName).prefabName;
        }
    }

    // 각 기간에 방문한 사람 토큰을 카운트하는 메소드
    public int CurVisitorCount(PeriodOfDay period)
    {
        return FindUsingInfos(period).Count;
    }

    // 각 기간에 방문한 NORMAL, RARE 등급 방문자 수를 카운트하는 메소드
    public int CurVisitorCountForReactHpn(PeriodOfDay period)
    {
        var infos = FindUsingInfos(period);
        int count = 0;

        // 방문자의 grade를 확인해서 NORMAL, RARE ++
        foreach (var refInfo in infos)
        {
            var targetCID = Visitors.Find(x => x.SpawnID == refInfo.Key);
            if (targetCID.Grade == CharacterGrade.NORMAL ||
                targetCID.Grade == CharacterGrade.RARE)
            {
                count++;
            }
        }

        return count;
    }

    // 여관판에 배치된 지금 시점의 인스턴스를 활용하여 TileSpace 객체를 구하는 프로퍼티.
    public TileSpace RefTileSpace
    {
        get
        {
            // 배치된 후 완료된 인스턴스의 PosIndex에 해당하는 인스턴스의 TileSpace를 찾아서 반환함.
            return InnTileManager.Instance.FindTileSpaceForUIInnBoard(PosIndex, PossibleCamp);
        }
    }


    /// <summary>
    /// Story mode reads the period from StageManager, and free mode reads it from FM_StageManager.
    /// </summary>
    private PeriodOfDay CurPeriod
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
            {
                return StageManager.Instance.CurPeriodOfDay;
            }
            else
            {
                return FM_StageManager.Instance.CurPeriod;
            }
        }
    }
}


// 인포 등 지금 쓰지 않는 클래스
public class FameBonus
{
    public FameBonus()
    {

    }
}
