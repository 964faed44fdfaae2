/*
 * Models one room tile. It keeps table data copied from a RoomTileData row (costs, requirements,
 * UI tiers) and stat strings parsed into min/max byte arrays. Once set up for a stage, it also
 * holds the day's runtime state: visitors, reserved spawn IDs, and four per-period dictionaries of
 * UsingInfoAtRoom keyed by spawn ID. Spawning reserves places first. Check-in and staying calls
 * then roll values through SetValueWithinRange and store them per period, the sum properties add
 * those records up, and ClearVisitorsRecord resets the day. InitOnStage or InitOnFreeMode must run
 * before any of the runtime methods, because only they create those collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RoomTile
{
    /// <summary>
    /// Levels in one tier of a tile space; each tier's tiles have this many consecutive uids.
    /// </summary>
    public const int IndivDataCount = 3;

    int _uid;
    string _uName;
    string _strName;
    string _strDesc;
    CampType _possibleCamp;
    RoomType _roomType;
    FacilitySubType _tileSubType;  //시설 종류중에 특정 하나를 지정하기위한 변수
    int _posIndex;

    int _costCampToken;
    int _costGoldToken;

    int _capacity;

    FameTier _needFameTier;
    int _needOperLv;  //필요 능력치 : 운영
    int _needServLv;  //필요 능력치 : 서비스
    int _needFoodLv;  //필요 능력치 : 요식

    InnStatTier _tierUICharge;
    InnStatTier _tierUIFame;
    InnStatTier _tierUIDoubt;
    InnStatTier _tierUIOper;
    InnStatTier _tierUIServ;
    InnStatTier _tierUIFood;

    /// <summary>
    /// Each range array is built by InitRangeValuesForStat, so after CommonInit none is null and
    /// each has min &lt;= max. The stat arrays have two entries and the doubt array has three.
    /// </summary>
    byte[] _chargeRange;  // [0]: min / [1]: max
    byte[] _fameRange;  // [0]: min / [1]: max
    byte[] _doubtInfos; // [0]: min / [1]: max / [2]: prob MIN:0 MAX:100
    byte[] _operRange;  // [0]: min / [1]: max
    byte[] _servRange;  // [0]: min / [1]: max
    byte[] _foodRange;  // [0]: min / [1]: max

    CharacterGrade _gradeLimit; // 투숙 가능 캐릭터 등급 (최고 등급)

    int[] _countNoHpns;     //HPN이 없는 캐릭터 개수 설정 필드   0: Easy, 1: Normal, 2: Hard
    Dictionary<string, int>[] _dictReactedHpnInfos;  //Hpn이 있는 캐릭터에게 반응하는 가능한 HPN 정보   0: Easy, 1: Normal, 2: Hard


    // Stage에서 설정되는, 방의 타일 배치 세팅에 따라 달라지는 필드
    string _buildID; //SpawnManager에서 인원 설정 시에 필요한 필드 //"{0}R{1}" 와 같은 형식 (타일 인덱스[00][01]...R추가 정보{R1}...)
    /// <summary>
    /// CommonInit sets this, and PlaceTileOnBoard and ReturnTileToHand later replace it. Know-how
    /// bonus lookups and the camp match in IsEmptyForSpecRoomType read it.
    /// </summary>
    CampType _belongingCamp;  //어느 진영 소속인지 나타내는 필드

    //방 이용 시에 추가되는 필드
    List<CharacterInStage> _visitors = new List<CharacterInStage>();

    /// <summary>
    /// These stay null until InitOnStage creates them, so every method that records or sums usage
    /// needs a stage-initialized tile.
    /// </summary>
    Dictionary<string, UsingInfoAtRoom> _usingInfosInMorning;
    Dictionary<string, UsingInfoAtRoom> _usingInfosInMidday;
    Dictionary<string, UsingInfoAtRoom> _usingInfosInEvening;
    Dictionary<string, UsingInfoAtRoom> _usingInfosAtNight;

    //SpawnManager에서 건물 좌표를 예약하기 전에는 스폰 순서에 맞게 순번만 예약해둠.
	// RoomTile에 순번 리스트를 두는게 좀 애매한데, StageManager나 InnTileManager에 두지 않은 이유는:
	// 캐릭터 스폰 때마다 고유 ID를 InnTileManager에게 요청하면 RoomTile의 순번을 단순 카운트해서, 맵의 다른 곳에서 먼저 생성된 RoomTile이 있다면,
	// 현재 RoomTile의 순번과 다른 결과가 나올 수 있기 때문.
    List<string> _reservedSpawnIDs;

    #region 투숙객들의 상호작용 Event/Task를 계산하기 위한 정보

    public System.Collections.Generic.List<CharacterInStage> Visitors { get { return _visitors; } }
    public System.Collections.Generic.List<string> ReservedSpawnIDs { get { return _reservedSpawnIDs; } }

    public int UID => _uid;
    public string UName => _uName;
    public string L10N_Name => Localization.Get(_strName, true);
    public string L10N_Desc => Localization.Get(_strDesc, true);
    public RoomType RoomType => _roomType;
    public CampType PossibleCamp => _possibleCamp;
    public FacilitySubType TileSubType => _tileSubType;
    public int PosIndex => _posIndex;

    public int CostCampToken => _costCampToken;
    public int CostGoldToken => _costGoldToken;

    public int Capacity => _capacity;

    public FameTier NeedFameTier => _needFameTier;
    public int NeedOperLv { get => _needOperLv; }
    public int NeedServLv { get => _needServLv; }
    public int NeedFoodLv { get => _needFoodLv; }

    public InnStatTier TierUICharge { get => _tierUICharge; }
    public InnStatTier TierUIFame { get => _tierUIFame; }
    public InnStatTier TierUIDoubt { get => _tierUIDoubt; }
    public InnStatTier TierUIOper { get => _tierUIOper; }
    public InnStatTier TierUIServ { get => _tierUIServ; }
    public InnStatTier TierUIFood { get => _tierUIFood; }

    public byte[] ChargeRange { get => _chargeRange; }
    public byte[] FameRange { get => _fameRange; }
    public byte[] DoubtInfos { get => _doubtInfos; }   //stat 프로퍼티가 아닌 추가적인 정보 넘겨주는 프로퍼티
    public byte[] OperRange { get => _operRange; }
    public byte[] ServRange { get => _servRange; }
    public byte[] FoodRange { get => _foodRange; }

    public CharacterGrade GradeLimit { get => _gradeLimit; }

    public string BuildID => _buildID;
    public CampType BelongingCamp => _belongingCamp;

    #endregion

    /// <summary>
    /// Shared setup for all three Init methods: it copies the row and parses the stat strings. The
    /// HPN arrays are sized by the DifficultyType count and indexed by the enum's integer value, so
    /// those values have to run from zero without gaps.
    /// </summary>
    void CommonInit(RoomTileData baseData, CampType belongingCamp)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _belongingCamp = belongingCamp;
        _roomType = baseData.roomType;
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
        _tierUIDoubt = baseData.tierDoubt;
        _tierUIOper = baseData.tierOper;
        _tierUIServ = baseData.tierServ;
        _tierUIFood = baseData.tierFood;

        _chargeRange = InitRangeValuesForStat(baseData.orgCharge);
        _fameRange = InitRangeValuesForStat(baseData.orgFame);
        _doubtInfos = InitRangeValuesForStat(baseData.orgDoubt, true);

        _operRange = InitRangeValuesForStat(baseData.orgOper);
        _servRange = InitRangeValuesForStat(baseData.orgServ);
        _foodRange = InitRangeValuesForStat(baseData.orgFood);

        //요격지 구매 품목의 경우에 등급 제한 조건이 어떻게 될 지 정책을 정하면 수정. 현재는 제한 없음.

        _countNoHpns = new int[Enum.GetValues(typeof(DifficultyType)).Length];
        _dictReactedHpnInfos = new Dictionary<string, int>[Enum.GetValues(typeof(DifficultyType)).Length];
        //자유 모드 스테이지에서는 테마 적용이 보류되었으므로, 적용하지 않는다.
        MakeReactedHpnCaseInfos(baseData.hpnKeyEasy, DifficultyType.EASY);
        MakeReactedHpnCaseInfos(baseData.hpnKeyNormal, DifficultyType.NORMAL);
        MakeReactedHpnCaseInfos(baseData.hpnKeyHard, DifficultyType.HARD);
    }

    /// <summary>
    /// Besides CommonInit this only sets the possible camp. The reservation and usage collections
    /// stay null, so reservation and usage recording cannot run on a tile set up this way.
    /// </summary>
    public RoomTile InitOnIntermission(RoomTileData baseData, CampType belongingCamp)
    {
        CommonInit(baseData, belongingCamp);
        _possibleCamp = baseData.campType;

        return this;
    }

    public RoomTile InitOnStage(RoomTileData baseData, CampType belongingCamp, int spacePos)
    {
        CommonInit(baseData, belongingCamp);

        // Example: space position 3 and uName "ABC" give "03RABC", with the position zero-padded
        // to two digits.
        _buildID = string.Format("{0:D2}R{1}", spacePos, baseData.uName);

        // New collections on every stage setup, so a reused tile starts with no visitors,
        // reservations or usage records.
        _reservedSpawnIDs = new List<string>();
        _visitors = new List<CharacterInStage>();
        _usingInfosInMorning = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosInMidday = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosInEvening = new Dictionary<string, UsingInfoAtRoom>();
        _usingInfosAtNight = new Dictionary<string, UsingInfoAtRoom>();


        return this;
    }

    //자유 모드 스테이지에서 캠프 구분을 해야하는 시설들


    public RoomTile InitOnFreeMode(RoomTileData baseData, CampType belongingCamp, int spacePos)
    {
        InitOnStage(baseData, belongingCamp, spacePos);
        // InitOnStage leaves the possible camp at its default, so free mode sets it afterwards;
        // RefTileSpace looks tiles up by it.
        _possibleCamp = baseData.campType;

        return this;
    }

    /// <summary>
    /// Parses a stat string into [min, max], or into [min, max, percent] when isUseProb is set.
    /// Malformed input is logged and returns the array with zeros in the unparsed slots instead of
    /// throwing. Example, with the '.' and '/' separators the comments describe: "3.7/40" with
    /// isUseProb gives [3, 7, 40], "5" gives [5, 5], and "9.2" is swapped to [2, 9]. Without
    /// isUseProb, any part after a slash is ignored.
    /// </summary>
    byte[] InitRangeValuesForStat(string reference, bool isUseProb = false)
    {
        //에러 처리 및 기본 값 설정
        byte[] result = !isUseProb ? new byte[2] { 0, 0 } : new byte[3] { 0, 0, 0 };
        if (string.IsNullOrEmpty(reference))
        {
            UnityEngine.Debug.Log($"Not Valid References - RoomTile Init Stat");
            return result;
        }

        //isUseProb가 true일 때, '/' 로 구분되어 있지 않는 값이 들어온 경우 예외처리
        if (isUseProb && !reference.Contains(DIConstants.SeperatorForSlash))
        {
            UnityEngine.Debug.Log($"Not Valid References - RoomTile Init Stat");
            return result;
        }

        // '.' 으로 구분지어진 Range 정보 / '/' 으로 구분지어진 확률 정보
        var rawValues = reference.Split(DIConstants.SeperatorForSlash, StringSplitOptions.None);
        if (rawValues.Length > 2)
        {

            UnityEngine.Debug.Log($"Not Valid References - RoomTile Init Stat");
            return result;
        }

        // '/' 으로 구분지어진 확률 정보 파싱 (byte형으로 저장하면, 소수점은 버림)
        if (isUseProb)
        {
            // A part that fails to parse, or exceeds 255, leaves 0; values from 101 to 255 are cut
            // to 100. This runs before the range is parsed, so an early return below can still
            // leave a percent set next to a zero range.
            byte.TryParse(rawValues[1], out result[2]);
            result[2] = Math.Min((byte)100, Math.Max((byte)0, result[2]));
        }

        // '.' 으로 구분지어진 Range 정보 파싱
        var rawStats = rawValues[0].Split(DIConstants.SeperatorForScope, StringSplitOptions.None);
        if (rawStats.Length > 2)
        {
            UnityEngine.Debug.Log($"Not Valid References - RoomTile Init Stat");
            return result;
        }

        // A failed TryParse leaves the slot at 0, so a non-numeric min reads as 0.
        byte.TryParse(rawStats[0], out result[0]);

        //단수(물만)/복수(재떨이 특산품 등[세베는... G])
        if (rawStats.Length == 1)
        {
            result[1] = result[0];
        }
        else
        {
            byte.TryParse(rawStats[1], out result[1]);
        }

        // 둘의 값을 반대로 넣어놓는 경우
        if (result[0] > result[1])
        {
            byte temp = result[0];

            result[0] = result[1];
            result[1] = temp;
        }
        return result;
    }

    /// <summary>
    /// Assigns the owning camp. ReturnTileToHand resets it to NONE, after which
    /// IsEmptyForSpecRoomType rejects visitors from any other camp.
    /// </summary>
    public void PlaceTileOnBoard(CampType campType)
    {
        _belongingCamp = campType;
    }

    public void ReturnTileToHand()
    {
        _belongingCamp = CampType.NONE;
    }

    #region Spawn 예약 기능 관련 메서드

    /// <summary>
    /// The capacity check counts only current visitors, not existing reservations, so more IDs than
    /// free places can be reserved. CheckUsableWithNoReserved later decides who may actually use
    /// the room. Returns false for a repeated ID or a full room.
    /// </summary>
    public bool RecordSpawnIDForReserveingRoom(string spawnID)
    {
        //임시 등록됐는지 확인 - 캐릭터의 손패에서 다시 Place를 했을 때, 방 예약이 두 개가 되는 경우 방지
        if (_reservedSpawnIDs.Contains(spawnID))
        {
            return false;
        }
        //정원 미달이면 예약하기
        if (Visitors.Count < Capacity)
        {
            this._reservedSpawnIDs.Add(spawnID);
            return true;
        }
        else //정원 초과면 예약 불가
        {
            return false;
        }
    }

    /// <summary>
    /// List.Remove drops one occurrence, which is all there can be, since
    /// RecordSpawnIDForReserveingRoom rejects repeats.
    /// </summary>
    public bool RemoveReservedSpawnID(string spawnID)
    {
        if (this._reservedSpawnIDs.Contains(spawnID))
        {
            this._reservedSpawnIDs.Remove(spawnID);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Free places go to reservations first. Example: capacity 3, 1 visitor and 2 reservations
    /// leave 2 free, which is not more than 2 reserved, so only the two reserved IDs are usable;
    /// with 1 reservation, any ID is usable.
    /// </summary>
    public bool CheckUsableWithNoReserved(string spawnID)
    {
        int reserved = this._reservedSpawnIDs.Count;
        int ableRemainder = this.Capacity - this.Visitors.Count;

        bool isUsable = false;

        if (ableRemainder <= 0)        // 빈 방 개수가 없는 경우 : false
        {
            isUsable = false;
        }
        else if (ableRemainder > reserved) // 자리가 남는다면 : true
        {
            isUsable = true;
        }
        else if (this._reservedSpawnIDs.Contains(spawnID)) // 예약자라면(자리가 없음) : true
        {
            isUsable = true;
        }
        else
        {
            isUsable = false;
        }

        return isUsable;
    }

    #endregion 

    /// <summary>
    /// Adds the visitor, rolls the charge, applies the grade tip ratio and a possible double tip,
    /// rolls fame scaled by grade, and stores the record under the visitor's spawn ID for the
    /// period. Dictionary.Add throws if that ID already has a record in this period.
    /// </summary>
    public UsingInfoAtRoom RecordUsingInfoAtRoomAtCheckIn(CharacterInStage visitor, PeriodOfDay period)
    {
        this._visitors.Add(visitor);
        var spawnID = visitor.SpawnID;
        var charge = this.SetValueWithinRange(_chargeRange);

        bool hasDoubleTip = false;
        var doubleBonusPercent = KnowhowBonusManager.Instance.GetDoubleTipRatio(_belongingCamp);
        if (doubleBonusPercent > 0)
        {
            // Example: a ratio of 25 doubles the tip when the roll from 0 to 99 is below 25, one
            // chance in four.
            hasDoubleTip = UnityEngine.Random.Range(0, 100) < doubleBonusPercent;
        }

        var hasIncIncomeBonus = KnowhowBonusManager.Instance.HasIncTipRatio(_belongingCamp);
        var tipRatioByGrade = CommonMethods.GetTipRatioByGrade(visitor.Grade, hasIncIncomeBonus);
        var tipRatioFameByGrade = CommonMethods.GetFameRatioByGrade(visitor.Grade); 
        // Example: charge 10, tip ratio 0.3 and a double tip give 6, since the cast truncates, so
        // incomeSum is 16.
        var tip = (short)(charge * tipRatioByGrade * (hasDoubleTip ? 2 : 1));
        short incomeSum = (short)(charge + tip);

        // Fame rounds up: a roll of 3 times a grade ratio of 0.5 gives 1.5, stored as 2.
        sbyte fame = (sbyte)UnityEngine.Mathf.Ceil(SetValueWithinRange(_fameRange) * tipRatioFameByGrade);

        var result = new UsingInfoAtRoom
        {
            buildID = this._buildID,
            totalCharge = incomeSum,  //visitors 1명에 대해서만 적용
            charge = charge,
            tip = tip,
            hasDoubleTip = hasDoubleTip,
            varFame = fame,
            varAbilOper = (sbyte)this.SetValueWithinRange(_operRange),
            varAbilServ = (sbyte)this.SetValueWithinRange(_servRange),
            varAbilFood = (sbyte)this.SetValueWithinRange(_foodRange),
            isCheckIn = true
        };

        visitor.RecordSpentGoldAtDay(result.totalCharge);

        FindUsingInfos(period).Add(spawnID, result);

        return result;
    }

    /// <summary>
    /// Leaves charge and tip unset and does not touch the visitor list, so only check-in records
    /// add income. Doubt is stored negated together with the know-how bonus: a rolled 5 plus a
    /// bonus of 2 stores -7.
    /// </summary>
    public UsingInfoAtRoom RecordUsingInfoAtRoomOnStaying(CharacterInStage visitor, PeriodOfDay period)
    {
        var spawnID = visitor.SpawnID;

        // 0. 캐릭터 등급 별 Fame 비율 적용
        float tipRatioFameByGrade = CommonMethods.GetFameRatioByGrade(visitor.Grade);
        sbyte fame = (sbyte)UnityEngine.Mathf.Ceil(SetValueWithinRange(_fameRange) * tipRatioFameByGrade);

        int varDoubt = this.GetDoubtValueOnStaying();
        sbyte knowhowDecDoubtBonus = KnowhowBonusManager.Instance.GetDecDoubtBonusValue(_belongingCamp);

        var result = new UsingInfoAtRoom
        {
            buildID = this._buildID,
            varAbilOper = (sbyte)this.SetValueWithinRange(_operRange),
            varAbilServ = (sbyte)this.SetValueWithinRange(_servRange),
            varAbilFood = (sbyte)this.SetValueWithinRange(_foodRange),
            varFame = fame,
            varDoubt = (sbyte)(-1 * (varDoubt + knowhowDecDoubtBonus)),
            isCheckIn = false
        };


        FindUsingInfos(period).Add(spawnID, result);

        return result;
    }

    /// <summary>
    /// Reserved spawn IDs are not cleared here.
    /// </summary>
    public void ClearVisitorsRecord()
    {
        _visitors.Clear();

        _usingInfosInMorning.Clear();
        _usingInfosInMidday.Clear();
        _usingInfosInEvening.Clear();
        _usingInfosAtNight.Clear();
    }

    /// <summary>
    /// For a three-entry array, the third entry is a percent gate: with 40, rolls 0 to 39 go on and
    /// the rest return 0. Random.Range with ints excludes the upper bound, so [3, 7] yields 3 to 6,
    /// while equal bounds return that bound directly.
    /// </summary>
    byte SetValueWithinRange(byte[] refers)
    {
        // 참조하는 배열의 길이는 2 또는 3이다.
        if (refers.Length < 2 || refers.Length > 3)
        {
            UnityEngine.Debug.Log("Invalid References For Set Value In RoomTile");
            return 0;
        }

        //배열의 원소가 3개라면, 3번째 원소의 값은 확률값이다.
        if (refers.Length == 3)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand >= refers[2])
            {
                return 0;
            }
        }

        // Range(public 함수)는 MinValue <= x < maxValue 의 값을 반환한다.
        if (refers[0] == refers[1])
        {
            return refers[0];
        }

        // result = Random으로 생성한 Int값을 byte로 파싱
        return (byte)(UnityEngine.Random.Range(refers[0], refers[1]));
    }

    /// <summary>
    /// Stage 1 outside free mode always gives 0; otherwise the doubt array gets the same gated roll
    /// as the other stats.
    /// </summary>
    byte GetDoubtValueOnStaying()
    {
        // 인테리어 모드의 CurStageNum은 1이며, 이때는 체류 경악치 증가가 발생하면 안 된다.
        // 자유 모드에서는 이 예외를 적용하지 않는다.
		//이전에 작성된 코드 SetValueWithinRange()를 재활용한다: 투숙할 때와 Doubt값 계산 방식이 동일하기 때문
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 1)
        {
            return 0;
        }

        return this.SetValueWithinRange(_doubtInfos);
    }

    /// <summary>
    /// Rebuilds the count and weight table for one difficulty. If the table has no entry for the
    /// key, the count stays 0 and the dictionary stays empty. Each of the four name and weight
    /// pairs is added only when its weight is positive and its name is not empty; Dictionary.Add
    /// throws if two slots share a name.
    /// </summary>
    void MakeReactedHpnCaseInfos(string refKey, DifficultyType difficulty)
    {
        int difficultyIndex = (int)difficulty;

        _countNoHpns[difficultyIndex] = 0;
        _dictReactedHpnInfos[difficultyIndex] = new Dictionary<string, int>();
        // 스테이지 뷰가 아니라면 , 혹은 // 스테이지 뷰는 맞지만 프리모드가 아니라면 , 혹은 
        // 테마가 default(0) 이 아니라면 고려할 필요 x
        // (오후 7시가 되기 전에 방 결정해서 미리 테마 정함)
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            var themeNum = RecordDataManager.Instance.CurThemeNum;
        }
        else if (!StageView.Instance.IsFreeMode)   
        {
            var themeNum = RecordDataManager.Instance.CurThemeNum;
        }

        FacilityHpns hpnInfo = TableDataManager.Instance.FindFacilityHpn(refKey);

        if (hpnInfo == null)
        {
            return;
        }

        this._countNoHpns[difficultyIndex] = hpnInfo.countNoHpns;

        if (hpnInfo.hpnWt1 > 0 && !string.IsNullOrEmpty(hpnInfo.hpnUName1))
        {
            _dictReactedHpnInfos[difficultyIndex].Add(hpnInfo.hpnUName1, hpnInfo.hpnWt1);
        }
        if (hpnInfo.hpnWt2 > 0 && !string.IsNullOrEmpty(hpnInfo.hpnUName2))
        {
            _dictReactedHpnInfos[difficultyIndex].Add(hpnInfo.hpnUName2, hpnInfo.hpnWt2);
        }
        if (hpnInfo.hpnWt3 > 0 && !string.IsNullOrEmpty(hpnInfo.hpnUName3))
        {
            _dictReactedHpnInfos[difficultyIndex].Add(hpnInfo.hpnUName3, hpnInfo.hpnWt3);
        }
        if (hpnInfo.hpnWt4 > 0 && !string.IsNullOrEmpty(hpnInfo.hpnUName4))
        {
            _dictReactedHpnInfos[difficultyIndex].Add(hpnInfo.hpnUName4, hpnInfo.hpnWt4);
        }
    }

    /// <summary>
    /// Randomly picks one current-period record whose visitor grade is NONE or RARE, check-in and
    /// staying records alike. It flags that record with isOccurHpn and returns its spawn ID. With
    /// no qualifying record the list is empty and the indexing throws, so at least one such visitor
    /// has to be present.
    /// </summary>
    public string ChooseVisitorAndRecordOccurHpnOnCurPeriod()
    {
        var dictCurPeriod = this.FindUsingInfos(this.CurPeriod);

        var filteredSpawnIDs = new List<string>();
        foreach (var refInfo in dictCurPeriod)
        {
            var visitor = this.Visitors.Find(x => x.SpawnID == refInfo.Key);
            if (visitor.Grade == CharacterGrade.NONE || visitor.Grade == CharacterGrade.RARE)
            {
                filteredSpawnIDs.Add(visitor.SpawnID);
            }
        }
        var chosenIndex = UnityEngine.Random.Range(0, filteredSpawnIDs.Count);

        var chosenSpawnID = filteredSpawnIDs[chosenIndex];

        // UsingInfoAtRoom is a value type (FindUsingInfoAtRoom returns it as a nullable), so the
        // flag is set on a copy that has to be written back.
        var usingInfo = dictCurPeriod[chosenSpawnID];
        usingInfo.isOccurHpn = true;
        dictCurPeriod[chosenSpawnID] = usingInfo;
        return chosenSpawnID;
    }

    /// <summary>
    /// Any other period yields null, and callers that iterate over or add to the result then throw.
    /// </summary>
    Dictionary<string, UsingInfoAtRoom> FindUsingInfos(PeriodOfDay period)
    {
        switch (period)
        {
            case PeriodOfDay.MORNING: return _usingInfosInMorning;
            case PeriodOfDay.MIDDAY: return _usingInfosInMidday;
            case PeriodOfDay.EVENING: return _usingInfosInEvening;
            case PeriodOfDay.NIGHT: return _usingInfosAtNight;
            default: return null;
        }
    }

    /// <summary>
    /// Returns null, not a default record, when the spawn ID has no record in that period.
    /// </summary>
    public UsingInfoAtRoom? FindUsingInfoAtRoom(string spawnID, PeriodOfDay period)
    {
        UsingInfoAtRoom result;
        if (FindUsingInfos(period).TryGetValue(spawnID, out result))
        {
            return result;
        }
        return null;
    }


    /// <summary>
    /// Today's total minus the current period, which is the sum of the other periods. The short
    /// difference is cast to sbyte, so values outside -128 to 127 wrap.
    /// </summary>
    public sbyte IncomeVarSumForTodayLog
    {
        get
        {
            var total = this.IncomeSumToday;
            var curPeriodIncome = this.GetIncomeSumAtPeriod(this.CurPeriod);
            return (sbyte)(total - curPeriodIncome);
        }
    }

    public sbyte DoubtVarSumForTodayLog
    {
        get
        {
            var totalDoubtVar = this.DoubtVarSumToday;
            var doubtVarOnCurPeriod = this.DoubtVarSumAtPeriod(this.CurPeriod);
            return (sbyte)(totalDoubtVar - doubtVarOnCurPeriod);
        }
    }


    /// <summary>
    /// Same scheme as the income log: the whole day minus the current period, for one ability.
    /// </summary>
    public sbyte AbilExpVarForTodayLog(AbilityType abilType)
    {
        sbyte varForToday = 0;
        var varInAllDay = this.AbilityExpVarSumInAllDay(abilType);

        var varOnCurPeriod = this.AbilityExpVarSumAtPeriod(this.CurPeriod, abilType);

        varForToday = (sbyte)(varInAllDay - varOnCurPeriod);
        return varForToday;
    }

    /// <summary>
    /// Steps from MORNING to NIGHT by incrementing the enum, so those periods must be consecutive
    /// values. The sbyte additions wrap on overflow in the default unchecked context.
    /// </summary>
    public sbyte DoubtVarSumToday
    {
        get
        {
            sbyte sum = 0;

            for (var period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                sum += this.DoubtVarSumAtPeriod(period);
            }

            return sum;
        }
    }

    public sbyte DoubtVarSumAtPeriod(PeriodOfDay period)
    {
        sbyte sum = 0;
        foreach (var usingInfo in this.FindUsingInfos(period))
        {
            sum += usingInfo.Value.varDoubt;
        }

        return sum;
    }

    /// <summary>
    /// Adds each period's fame using short arithmetic, with the same period loop as
    /// DoubtVarSumToday.
    /// </summary>
    public short FameVarSumToday
    {
        get
        {
            short sum = 0;
            for (var period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                sum += this.GetFameVarSumAtPeriod(period);
            }
            return sum;
        }
    }

    public short GetFameVarSumAtPeriod(PeriodOfDay period)
    {
        short sum = 0;
        foreach (var usingInfo in this.FindUsingInfos(period))
        {
            sum += usingInfo.Value.varFame;
        }
        return sum;
    }

    public short GetIncomeSumAtPeriod(PeriodOfDay period)
    {
        short sum = 0;
        foreach (var usingInfo in this.FindUsingInfos(period))
        {
            sum += usingInfo.Value.totalCharge;
        }

        return sum;
    }

    /// <summary>
    /// Staying records never set totalCharge, so only check-ins add to this total.
    /// </summary>
    public short IncomeSumToday
    {
        get
        {
            short totalIncome = 0;
            for (var period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
            {
                totalIncome += this.GetIncomeSumAtPeriod(period);
            }

            return totalIncome;
        }
    }

    public sbyte AbilityExpVarSumInAllDay(AbilityType abilityType)
    {
        sbyte sum = 0;

        for (var period = PeriodOfDay.MORNING; period <= PeriodOfDay.NIGHT; period++)
        {
            sum += this.AbilityExpVarSumAtPeriod(period, abilityType);
        }
        return sum;
    }

    /// <summary>
    /// Sums one ability's variation over every record of the period. An ability type outside the
    /// three cases adds nothing and gives 0.
    /// </summary>
    public sbyte AbilityExpVarSumAtPeriod(PeriodOfDay period, AbilityType abilityType)
    {
        sbyte sum = 0;

        var samplesOnPeriod = this.FindUsingInfos(period);
        foreach (var usingInfo in samplesOnPeriod)
        {
            switch (abilityType)
            {
                case AbilityType.OPERATION:
                    sum += usingInfo.Value.varAbilOper;
                    break;

                case AbilityType.SERVICE:
                    sum += usingInfo.Value.varAbilServ;
                    break;

                case AbilityType.FOOD:
                    sum += usingInfo.Value.varAbilFood;
                    break;

                default:
                    break;
            }
        }

        return sum;
    }

    #region 판단을 위한 계산

    /// <summary>
    /// Looks up the table row by UName on every access.
    /// </summary>
    public string PrefabName => TableDataManager.Instance.FindRoomTileData(UName).prefabName;

    /// <summary>
    /// Uses equality, so a count above capacity reads as not full.
    /// </summary>
    public bool IsFull => (Visitors?.Count ?? 0) == Capacity; // 미입력시 null -> 0 으로 처리

    /// <summary>
    /// A null visitor list makes the lifted comparison null, which reads as false.
    /// </summary>
    public bool HasGuestsOnThisDay => Visitors?.Count > 0;

    public bool HasGuestsStayingOnCurPeriod => this.HasGuestsStaying(this.CurPeriod);

    /// <summary>
    /// Only staying records, those with isCheckIn false, count; a period that holds only check-ins
    /// gives false.
    /// </summary>
    public bool HasGuestsStaying(PeriodOfDay period)
    {
        var dicUsingInfo = this.FindUsingInfos(period);
        if (dicUsingInfo.Count == 0)
        {
            return false;
        }

        foreach (var info in dicUsingInfo.Values)
        {
            if (!info.isCheckIn)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks in order: not full, room type matching as an integer, tile camp equal to visitor
    /// camp, and the reservation rule of CheckUsableWithNoReserved for the visitor's spawn ID.
    /// </summary>
    public bool IsEmptyForSpecRoomType(int intRoomType, CharacterInStage visitor)
    {
        if (this.IsFull)
        {
            return false;
        }

        if ((int)this._roomType != intRoomType)
        {
            return false;
        }

        if (this._belongingCamp != visitor.Camp)
        {
            return false;
        }

        if (!this.CheckUsableWithNoReserved(visitor.SpawnID))
        {
            return false;
        }

        return true;
    }

    public int CurStayingGuestCount(PeriodOfDay period)
    {
        var dicUsingInfo = this.FindUsingInfos(period);
        int count = 0;
        foreach (var info in dicUsingInfo.Values)
        {
            if (!info.isCheckIn)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Midpoint of min and max rounded by Mathf.Round, which sends halves to the even integer: 3
    /// and 6 give 4.5, stored as 4.
    /// </summary>
    public byte GetExpectedValue_Charge => (byte)Mathf.Round((this.ChargeRange[0] + this.ChargeRange[1]) * 0.5f);
    public byte GetExpectedValue_Fame => (byte)Mathf.Round((this.FameRange[0] + this.FameRange[1]) * 0.5f);
    public byte GetExpectedValue_Oper => (byte)Mathf.Round((this.OperRange[0] + this.OperRange[1]) * 0.5f);
    public byte GetExpectedValue_Serv => (byte)Mathf.Round((this.ServRange[0] + this.ServRange[1]) * 0.5f);
    public byte GetExpectedValue_Food => (byte)Mathf.Round((this.FoodRange[0] + this.FoodRange[1]) * 0.5f);
    /// <summary>
    /// Midpoint scaled by the percent: [4, 8, 50] gives 6 * 0.5 = 3.
    /// </summary>
    public byte GetExpectedValue_Doubt => (byte)Mathf.Round((this.DoubtInfos[0] + this.DoubtInfos[1]) * 0.5f * this.DoubtInfos[2] * 0.01f);

    /// <summary>
    /// Counts staying records whose visitor grade is NONE or RARE, the same grade filter used by
    /// ChooseVisitorAndRecordOccurHpnOnCurPeriod.
    /// </summary>
    public int CurStayingGuestCountForReactHpn(PeriodOfDay period)
    {
        var dicUsingInfo = this.FindUsingInfos(period);
        int count = 0;
        foreach (var refInfo in dicUsingInfo)
        {
            if (!refInfo.Value.isCheckIn)
            {
                var visitor = this.Visitors.Find(x => x.SpawnID == refInfo.Key);
                if (visitor.Grade == CharacterGrade.NONE || visitor.Grade == CharacterGrade.RARE)
                {
                    count++;
                }
            }
        }
        return count;
    }

    #endregion 

    /// <summary>
    /// Found on each access by position index and possible camp, so a tile set up by InitOnStage
    /// alone looks up with the default possible camp.
    /// </summary>
    public TileSpace RefTileSpace
    {
        get
        {
            return InnTileManager.Instance.FindTileSpaceForUIInnBoard(this.PosIndex, this._possibleCamp);
        }
    }

    // HPN 출현 규칙
    // HPN 개수는 난이도 별로 다른 HPN 효과를 가질 수 있어야 하는 경우가 있으니까 -> 다른 효과라는건 새로운 HPN 발현 효과 추가임 ( 이지, 노말, 하드에 비해 하지만 고정으로 발현되는 그런거 )
    // 그런데 스테이지 0, 1(튜토리얼 혹은 인테리어 상황?)은 테마 발현 안 하고, 자유 모드는 프리폼 또는 보유 객실 정보 기반 발현 사용하는데
    // 각 상황마다 스테이지 2 ~ 5에서 사용하는 HPN 발현 규칙,
    //테마 발현 규칙, 프리폼&보유객실 정보 기반 발현 규칙이 다르기 때문에
    // 스테이지 0, 1 / 스테이지 2 ~ 5 / 자유 모드를 잘 구분해서 코드 작성해야 한다
    public int CountNoHpn
    {
        get
        {
            // Outside the stage view and in non-free stages this uses the recorded current
            // difficulty; in free mode it uses the free-mode manager's. The enum value indexes the
            // arrays filled by MakeReactedHpnCaseInfos.
            DifficultyType refDifficulty;
            // 자유 모드의 경우 DifficultyType은 건축실에서만 Easy로 고정, 건축실의 시설 종류별 DifficultyType으로 변화
            // 건축실(BuildRoomView)이라서, 자유모드라는 조건 x
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)     //건축실
            {
                refDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }
            else if (StageView.Instance.IsFreeMode) // 스테이지뷰에서 자유모드
            {
                refDifficulty = FM_StageManager.Instance.Difficulty;
            }
            else            //이번 프로젝트 범위와 아님
            {
                refDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }

            return _countNoHpns[(int)refDifficulty];
        }
    }

    /// <summary>
    /// Uses the same difficulty choice as CountNoHpn and returns the stored dictionary itself, so
    /// any change a caller makes alters this tile's table.
    /// </summary>
    public Dictionary<string, int> DictReactedHpnInfos
    {
        get
        {
            DifficultyType refDifficulty;

            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)     //건축실
            {
                refDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }
            else if (StageView.Instance.IsFreeMode) // 스테이지뷰에서 자유모드
            {
                refDifficulty = FM_StageManager.Instance.Difficulty;
            }
            else            //이번 프로젝트 범위와 아님
            {
                refDifficulty = RecordDataManager.Instance.GetCurDifficulty;
            }

            return _dictReactedHpnInfos[(int)refDifficulty];
        }
    }

    /// <summary>
    /// Feeds the today-log properties, HasGuestsStayingOnCurPeriod and the HPN visitor choice.
    /// </summary>
    PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
}
