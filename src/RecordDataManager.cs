/*
 * Keeps a player's long-lived progress in one RecordData object behind a lazily created singleton,
 * plus five per-day StageDailyRecordData autosave slots for the running stage. A session starts
 * with InitNewGame, which builds fresh data from the character table, or with InitLoadGame, which
 * adopts a loaded RecordData. Nearly every other member dereferences _recordData and throws until
 * one of those two has run. While a stage plays, SaveStageData copies state out of the stage
 * singletons into slot dayCount - 1, and the QuickLoad getters return it by zero-based index. At
 * stage clear, results flow back into RecordData; lobby values arrive through
 * UpdateRecordDataOnLobby, and ClearRecordData("Title") drops the record and the instance
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// A plain class, not a component, so it lives for as long as the static _instance refers to it,
/// independent of any scene object.
/// </summary>
public class RecordDataManager
{
    #region Singleton
    private static RecordDataManager _instance;
    public static RecordDataManager Instance
    {
        get
        {
            // Created on first read with _recordData still null. After ClearRecordData nulls
            // _instance, the next read builds a new, empty manager, and any reference cached
            // before that still points at the discarded one.
            if (_instance == null)
            {
                _instance = new RecordDataManager();
            }

            return _instance;
        }
    }
    #endregion
    #region Save & Load
    /// <summary>
    /// 세이브할 데이터만 이곳에 저장
    /// </summary>
    private RecordData _recordData;
    #endregion
    private int _testStageNum;
    private (bool, bool) _needSpawnAllUniqueAdv_Dev;
    /// <summary>
    /// These pass-throughs read live fields of _recordData. The list and dictionary getters below
    /// hand out the stored collections themselves, so a caller that adds or removes entries changes
    /// the saved record directly.
    /// </summary>
    public RecordData RecordData => _recordData;
    public int TestWeek => _recordData.testWeekNum;
    /// <summary>
    /// CurThemeNum and CurWeekNum have no null guard and throw when curThemeInfo is null, while
    /// CurThemeInfo then simply returns null.
    /// </summary>
    public int CurThemeNum => _recordData.curThemeInfo.ThemeNum;
    public int CurWeekNum => _recordData.curThemeInfo.WeeklyNum;
    public int CurStageNum => _recordData.CurStageNum;
    public ThemeInfo CurThemeInfo => _recordData.curThemeInfo;
    public string CurWeekCode => _recordData.CurWeekCode;
    /// <summary>
    /// Unlike CurThemeNum and CurWeekNum, this yields an empty string when curThemeInfo or its
    /// title is null.
    /// </summary>
    public string L10N_ThemeTitle => _recordData.curThemeInfo?.L10N_ThemeTitle ?? "";

    /// <summary>
    /// Returns whatever gold was last written to the record, either by UpdateRecordDataOnLobby or
    /// by the stage-clear copy. Nothing here freezes the value at the start of a week.
    /// </summary>
    public int BeginnigGoldOnThisWeek => _recordData.gold;
    public Dictionary<string, (sbyte ownedStep, sbyte boughtStep)> PurchaseInfoOnSpaces => _recordData.purchaseInfoOnSpaces;
    public Dictionary<int, byte> PurchasedInfoOnKhBonuses => _recordData.purchaseInfoForKnowhowBonus;
    public List<CharacterRecordData> Characters => _recordData.characters;
    public List<string> LockedMoveSkillUNames => _recordData.lockedMoveSkillUNames;
    public List<string> LockedBattleSkillUNames => _recordData.lockedBattleSkillUNames;
    public List<string> EquippedMoveSkillUNames => _recordData.equippedMoveSkillUNames;
    public List<string> EquippedBattleSkillUNames => _recordData.equippedBattleSkillUNames;
    public bool IsNewInitForLobby => _recordData.isNewWeekInitForLobby;

    /// <summary>
    /// Builds a new RecordData and replaces any previous one outright. InitRecordDataForNewGame
    /// runs first because the flag and the three fill steps below all write into fields of the new
    /// object. InitOnCharRecordData appends to its characters list, so that list must exist by
    /// then. testStageNum defaults to 1 and difficulty to EASY.
    /// </summary>
    public void InitNewGame(int testStageNum = 1, DifficultyType difficulty = DifficultyType.EASY)
    {
        _testStageNum = testStageNum;
        _recordData = new RecordData();
        _recordData.InitRecordDataForNewGame(testStageNum, difficulty);
        SetFlagAboutNewInitForLobby(true);
        // 캐릭터 레코드 데이터 생성
        InitOnCharRecordData();
        // 시설에 발현한 이벤트 생성
        InitInnEventListOnRecordData();
        // 컬렉션 목록 생성
        InitCollectionListOnRecordData();
    }

    /// <summary>
    /// Only the RecordData reference of SaveData is taken; the autosave slots of either manager are
    /// untouched. The current record is cleared first, then the adopted one runs ReInitOnLoad
    /// before MigrationRecordDataForLoadGame. A null SaveData, or a SaveData without a RecordData,
    /// makes the following lines throw NullReferenceException.
    /// </summary>
    public void InitLoadGame(RecordDataManager SaveData)
    {
        if (_recordData != null)
        {
            _recordData.ClearRecordData();
        }



        _recordData = SaveData.RecordData;
        _recordData.ReInitOnLoad();
        _recordData.MigrationRecordDataForLoadGame();
    }

    /// <summary>
    /// Stores the flag that IsNewInitForLobby reports. InitNewGame sets it to true, and this class
    /// never changes it otherwise.
    /// </summary>
    public void SetFlagAboutNewInitForLobby(bool value)
    {
        _recordData.isNewWeekInitForLobby = value;
    }

    /// <summary>
    /// Creates one CharacterRecordData per table row whose camp is MOUNTAIN or SEASIDE and whose
    /// grade is NORMAL, RARE or UNIQUE. Unlike InitNewCharRecordData, it adds a record for every
    /// matching row even if a record with that UName is already in the list.
    /// </summary>
    private void InitOnCharRecordData()
    {
        List<CharacterData> refCharData = TableDataManager.Instance.CharacterDatas;

        foreach (CharacterData cData in refCharData)
        {
            if (cData.camp == CampType.MOUNTAIN || cData.camp == CampType.SEASIDE)
            {
                CharacterGrade i_Grade = cData.grade; // 인큐이면 초기화 안 함
                // Only the three listed grades pass, so the STORY test adds nothing to the
                // outcome.
                if (i_Grade != CharacterGrade.STORY && (i_Grade == CharacterGrade.NORMAL
                                             || i_Grade == CharacterGrade.RARE || i_Grade == CharacterGrade.UNIQUE))
                {
                    CharacterRecordData refBattleData = new(cData);                  
                    _recordData.characters.Add(refBattleData);
                }
            }
        }
    }

    private void InitInnEventListOnRecordData()
    {
        // The inn event flags are replaced with a new empty dictionary, which discards any
        // existing entries. The collection dictionaries below, by contrast, are created only if
        // they are missing.
        _recordData.innEventFlags = new();
    }

    private void InitCollectionListOnRecordData()
    {
        // ??= keeps existing gallery and memento entries. TurnOnColGalleryFlag and
        // TurnOnColMementoFlag also call this method when they find a null dictionary, so
        // collection flags can be created lazily after a load as well as at new game.
        _recordData.colGalleryFlags ??= new();
        _recordData.colMementoFlags ??= new();
    }

    public bool IsOccuredEvent(string innEventUName)
    {
        // Only the presence of the key counts; the stored bool result, whether true or false, does
        // not change the answer.
        return _recordData.innEventFlags.ContainsKey(innEventUName);
    }

    /// <summary>
    /// Only a scene name of exactly "Title" does anything. Any other name returns at once and keeps
    /// both the record and the singleton.
    /// </summary>
    public void ClearRecordData(string sceneName)
    {
        if (sceneName != "Title")
        {
            return;
        }

        if (_recordData != null)
        {
            // Other code still holding this same RecordData sees it after ClearRecordData has run
            // on it, not a separate copy.
            _recordData.ClearRecordData();
            _recordData = null;
        }

        // Dropping the instance also drops _autosaveData, because the slots are fields of this
        // object. The next Instance read therefore starts from nothing.
        _instance = null;
    }

    #region  이벤트 및 컬렉션 정보 

    /// <summary>
    /// 이벤트 결과 저장
    /// 이벤트는 다른 이벤트에 영향을 받지만, 그 연쇄작용은 한턴만.
    /// 따라서, 턴 끝에서 Clear
    /// </summary>
    /// <param name="eventUName"></param>
    public bool TurnOnInnEventFlag(string eventUName, bool eventResult)
    {
        // The first result recorded for a name wins. A second call with the same name returns
        // false and leaves the stored result unchanged, which also keeps Dictionary.Add from
        // throwing on a duplicate key.
        if (_recordData.innEventFlags.ContainsKey(eventUName))
        {
            return false;
        }

        _recordData.innEventFlags.Add(eventUName, eventResult);

        return true;
    }

    /// <summary>
    /// Removes a recorded event so IsOccuredEvent reports it as not occurred again. Returns false
    /// when the name was never recorded.
    /// </summary>
    public bool ResetEventFlagOnLobby(string innEventUName)
    {
        if (!_recordData.innEventFlags.ContainsKey(innEventUName))
        {
            return false;
        }

        _recordData.innEventFlags.Remove(innEventUName);

        return true;
    }

    public bool TurnOnColGalleryFlag(int galleryUid)
    {
        // An id the gallery table rejects is logged and refused before the flag dictionary is
        // touched, so invalid ids never enter it.
        if (!TableDataManager.Instance.IsValidData_Col_Gallery(galleryUid))
        {
            Debug.Log("Not Valid Gallery Data");
            return false;
        }

        if (_recordData.colGalleryFlags == null)
        {
            InitCollectionListOnRecordData();
        }

        // Stored values are always true; only key presence matters, and that is what
        // HasUnlockedGallery tests. Returns true only for the call that first unlocks the id.
        if (_recordData.colGalleryFlags.ContainsKey(galleryUid))
        {
            return false;
        }

        _recordData.colGalleryFlags.Add(galleryUid, true);

        return true;
    }

    public bool HasUnlockedGallery(int galleryUid)
    {
        // With no gallery dictionary at all, every id reads as locked instead of throwing.
        return _recordData.colGalleryFlags?.ContainsKey(galleryUid) ?? false;
    }

    public bool TurnOnColMementoFlag(int mementoUid)
    {
        // Checked against the memento table; a failing id is logged and returns false before
        // anything is recorded.
        if (!TableDataManager.Instance.IsValidData_Col_Memento(mementoUid))
        {
            Debug.Log("Not Valid Gallery Data");
            return false;
        }

        if (_recordData.colMementoFlags == null)
        {
            InitCollectionListOnRecordData();
        }

        // 기억하기 플래그 존재여부와 관계없이 기록
        Managers.Instance.CurTotalCollection.RecordTotalCollection_Memento(mementoUid);

        // The total-collection record above runs on every valid call, even for a memento already
        // held. The achievement check below runs only on the first unlock, after the flag has been
        // added.
        if (_recordData.colMementoFlags.TryGetValue(mementoUid, out bool bAlreayHave))
        {
            return false;
        }

        _recordData.colMementoFlags.Add(mementoUid, true);
        Managers.Instance.Achievments.Check_ByAdvGift(mementoUid);

        return true;
    }

    public bool HasUnlockedMemento(int mementoUid)
    {
        // Unlike HasUnlockedGallery, there is no null check here, so colMementoFlags must already
        // exist; InitNewGame ensures this through InitCollectionListOnRecordData. Only key
        // presence matters, and the out value is ignored.
        return _recordData.colMementoFlags.TryGetValue(mementoUid, out bool value);
    }

    #endregion

    #region 구입 정보 기록됨
    public void RecordPurchasedInnTileInfos(List<TileSpace> refTileSpaces)
    {
        // How purchase state is stored is left to RecordData; this manager only forwards the live
        // tile list and bonus list.
        _recordData.RecordPurchaseInnTileInfos(refTileSpaces);
    }
    public void RecordPurchasedKnowhowBonusInfos(List<KnowhowBonus> refKnowhowBonus)
    {
        _recordData.RecordPurchaseKhBonusInfos(refKnowhowBonus);
    }
    public void RecordReservedHpnInfo(int reservedHpnCaseUID)
    {
        // The reserved UID stays in place until ResetReservedHpnInfoWhenClearStage writes 0 over
        // it at stage clear.
        _recordData.reservedHpnUID = reservedHpnCaseUID;
    }

    /// <summary>
    /// 여관 방문 시에, 쌓일 수 있는 수치들을 확인하고, 해당 값을 채운다.
    /// 인스턴트 값들은 해당 정보를 갖는 객체로 치환
    /// </summary>
    public void UpdateRecordDataOnLobby(InnStatusInLobby innStatus)
    {
        // Lobby-side counterpart of RecordInnStatusWhenClearStage. It also stores wispNum and
        // goldForSara, which the stage-clear copy does not touch. It skips the event counters, the
        // AE stock and the maximum doubt, which only the stage-clear path writes.
        _recordData.wispNum = innStatus.CurWispNum;
        _recordData.gold = innStatus.CurGold;
        _recordData.goldForSara = innStatus.CurGoldForSara;
        _recordData.abilityOperSum = innStatus.CurAbilityOperExpSum;
        _recordData.abilityServSum = innStatus.CurAbilityServExpSum;
        _recordData.abilityFoodSum = innStatus.CurAbilityFoodExpSum;
        _recordData.token_MOU = innStatus.CurTokenMou;
        _recordData.token_SEA = innStatus.CurTokenSea;
        _recordData.token_ALL = innStatus.CurTokenAll;
        _recordData.fame_MOU = innStatus.CampStatInLobby_Mou.CurFameValue;
        // Fame tiers go into sbyte fields, the same narrowing SetSaveInfo_CampStat applies to the
        // autosave slot.
        _recordData.intFameTier_MOU = (sbyte)innStatus.CampStatInLobby_Mou.CurFameTier;
        _recordData.doubt_MOU = innStatus.CampStatInLobby_Mou.CurDoubt;
        _recordData.fame_SEA = innStatus.CampStatInLobby_Sea.CurFameValue;
        _recordData.intFameTier_SEA = (sbyte)innStatus.CampStatInLobby_Sea.CurFameTier;
        _recordData.doubt_SEA = innStatus.CampStatInLobby_Sea.CurDoubt;
    }
    #endregion
    #region UpdateInnStatusToRecordDataWhenClearStage : 스테이지 종료 시, 여관 정보 저장
    // 스테이지가 완료 되야 기록
    public void UpdateInnStatusToRecordDataWhenClearStage()
    {
        // 수치 갱신
        RecordInnStatusWhenClearStage();
        // 감득 이벤트 저장
        RecordStageInnEventWhenClearStage();
        // 캐릭터 호감도 갱신
        RecordCharDataWhenClearStage();
        // 스킬 갱신
        RecordUnlockSkillInfoWhenClearStage();
        // 테마 관련 정보 갱신
        UpdateCurThemeInfoWhenClearStage();
        // 타일 갱신, 확장해야만 하는 정보들은 갱신
        UpdatePurchaseInnTileInfosWhenClearStage();
        // 배울 비결보너스 정보 갱신
        UpdatePurchaseKnowhowBonusInfosWhenClearStage();
        // 예약못한 HPN정보 갱신
        ResetReservedHpnInfoWhenClearStage();
    }

    /// <summary>
    /// First of the eight steps that UpdateInnStatusToRecordDataWhenClearStage runs. Currency,
    /// ability sums, tokens and per-camp fame and doubt are read from InnManagerOnStage, so the
    /// stage managers must still hold the finished stage when the stage-clear update is called.
    /// </summary>
    private void RecordInnStatusWhenClearStage()
    {
        InnManagerOnStage refInnManager = InnManagerOnStage.Instance;

        _recordData.gold = refInnManager.CurGold;
        _recordData.abilityOperSum = refInnManager.CurAbilityOperExpSum;
        _recordData.abilityServSum = refInnManager.CurAbilityServExpSum;
        _recordData.abilityFoodSum = refInnManager.CurAbilityFoodExpSum;
        _recordData.token_MOU = refInnManager.CurTokenMou;
        _recordData.token_SEA = refInnManager.CurTokenSea;
        _recordData.token_ALL = refInnManager.CurTokenAll;
        _recordData.fame_MOU = refInnManager.CampStat_Mou.FameInfos.CurFameValue;
        _recordData.intFameTier_MOU = (sbyte)refInnManager.CampStat_Mou.FameInfos.CurFameTier;
        _recordData.doubt_MOU = refInnManager.CampStat_Mou.CurDoubt;
        _recordData.fame_SEA = refInnManager.CampStat_Sea.FameInfos.CurFameValue;
        _recordData.intFameTier_SEA = (sbyte)refInnManager.CampStat_Sea.FameInfos.CurFameTier;
        _recordData.doubt_SEA = refInnManager.CampStat_Sea.CurDoubt;

        // Maximum doubt for both camps reaches the record only through this call, at stage clear.
        _recordData.SetCurMaxDoubtValue_OnlyClearStage(refInnManager.CampStat_Mou.MaxDoubt,
                                                       refInnManager.CampStat_Sea.MaxDoubt);

        // Counters from the anise, black-market, rumour and local event controllers are copied
        // into curAeStock and countEventValues here. UpdateRecordDataOnLobby leaves these fields
        // alone.
        _recordData.curAeStock = refInnManager.AniseEventCon.AeCount_CbStock;
        _recordData.countEventValues.regCount_BlackMarket_M = refInnManager.BlackMarketEventCon.DeadAdvsCount_Mou;
        _recordData.countEventValues.regCount_BlackMarket_S = refInnManager.BlackMarketEventCon.DeadAdvsCount_Sea;
        _recordData.countEventValues.regCount_Rumor_M = refInnManager.RumorEventCon.BtCount_MOU;
        _recordData.countEventValues.regCount_Rumor_S = refInnManager.RumorEventCon.BtCount_SEA;
        _recordData.countEventValues.regCount_Local_Use = refInnManager.LocalEventCon.CurUseWeekCount;
    }
    private void RecordStageInnEventWhenClearStage()
    {
        // Merges the stage's event flags into the record without overwriting, so an event already
        // recorded keeps its old result. For example, record {A: true} and stage {A: false, B:
        // true} end as {A: true, B: true}.
        foreach (KeyValuePair<string, bool> keyPair in StageManager.Instance.InnEventFlagsOnStage)
        {
            if (!this.IsOccuredEvent(keyPair.Key))
            {
                _recordData.innEventFlags.Add(keyPair.Key, keyPair.Value);
            }
        }
    }
    private void RecordCharDataWhenClearStage()
    {
        // Each stage unit stat is matched to a character record by UName. A unit with no record is
        // logged and skipped, so its data is neither recorded nor passed to the total collection.
        foreach (RefInfoDB_UnitStat info in CharacterManager.Instance.RefInfoDB_UnitStats)
        {
            CharacterRecordData refCharBattle = Characters.Find(x => x.UName == info.uName);

            if (refCharBattle == null)
            {
                Debug.Log($"Can not Find CharRecordData");
                continue;
            }
            // RecordWhenStageClear runs before the total-collection call, so the UnlockPsStep
            // passed on reflects whatever it just applied from info.
            refCharBattle.RecordWhenStageClear(info);

            // 모든 공략 정보 갱신
            Managers.Instance.CurTotalCollection.RecordTotalCollection_AdvFavor(refCharBattle.UID, refCharBattle.UnlockPsStep);
        }
        // Runs once after the loop, even when the stage produced no unit stats.
        Managers.Instance.Achievments.Check_ByAllCollectAdv();
    }

    public void SetAniseContraband(FacilityType curCbFacilType, bool isForNewWeek)
    {
        // Forwards to RecordData, passing isForNewWeek through unchanged.
        _recordData.SetAniseContraband(curCbFacilType, isForNewWeek);
    }

    public void RegisterCharacterSkillForNewWeek()
    {
        _recordData.RegisterCharacterSkillForNewWeek();
    }
    /// <summary>
    /// This step only removes names. A locked move or battle skill stays in the record only if the
    /// stage still lists it as locked, and stage names missing from the record are never added.
    /// </summary>
    private void RecordUnlockSkillInfoWhenClearStage()
    {
        List<string> StageLockedMoveSkillUNames = StageManager.Instance.LockedMoveSkillUNames;
        List<string> StageLockedBattleSkillUNames = StageManager.Instance.LockedBattleSkillUNames;

        // 한주동안 언락되지 않은 스킬은 다시 리스트에서 추방
        for (int i = _recordData.lockedMoveSkillUNames.Count; i > 0;)
        {
            string curMoveSkillName = _recordData.lockedMoveSkillUNames[--i];

            if (!StageLockedMoveSkillUNames.Contains(curMoveSkillName))
            {
                _recordData.lockedMoveSkillUNames.Remove(curMoveSkillName);
            }
        }

        // The same backward pass for battle skills, checked against the stage's locked battle
        // list.
        for (int i = _recordData.lockedBattleSkillUNames.Count; i > 0;)
        {
            string curBattleSkillName = _recordData.lockedBattleSkillUNames[--i];

            if (!StageLockedBattleSkillUNames.Contains(curBattleSkillName))
            {
                _recordData.lockedBattleSkillUNames.Remove(curBattleSkillName);
            }
        }
    }
    private void UpdateCurThemeInfoWhenClearStage()
    {
        _recordData.UpdateRelatedThemeInfoWhenClearStage();
    }


    private void UpdatePurchaseInnTileInfosWhenClearStage()
    {
        _recordData.UpdatePurchaseInnTileInfosWhenClearStage();
    }

    private void UpdatePurchaseKnowhowBonusInfosWhenClearStage()
    {
        _recordData.UpdatePurchaseKnowhowBonusInfosWhenClearStage();
    }
    private void ResetReservedHpnInfoWhenClearStage()
    {
        _recordData.reservedHpnUID = 0; // 여기에 작성하면, 초기화
    }
    #endregion
    #region UpdateInnStatusToRecordDataWhenTurnOver : 테마 마지막 내전에서 정보 갱신 + 다음 주 예약
    public void SetNextThemeInfoAtMonthlyReview()
    {
        // Advancing the theme is done entirely by RecordData.MoveNextTheme.
        _recordData.MoveNextTheme();
    }
    public void SetEndInfoAtMonthlyReview()
    {
    }
    #endregion

    #region 난이도
    public DifficultyType SetDifficultyInLobby(DifficultyType toBe)
    {
        // Returns RecordData's result unchanged; the current value can be read back through
        // GetCurDifficulty.
        return _recordData.SetCurDifficultyInLobby(toBe);
    }
    public DifficultyType GetCurDifficulty => _recordData.curDifficulty;
    #endregion


    // A 의뢰건 완료 체크
    public bool IsCurThemeDone
    {
        get
        {
            // Any progress other than DONE reads as not done. A null curThemeInfo throws instead
            // of returning false.
            if (_recordData.curThemeInfo.CurWeekProgress != WeekProgress.DONE)
            {
                return false;
            }
            return true;
        }
    }

    public bool HasVisitedInnForCollection(string charUName)
    {
        // Needs both a record with this UName and IsSpawned set on it; a name with no record gives
        // false.
        return _recordData.characters.Exists(x => x.UName == charUName && x.IsSpawned);
    }

    #region (스토리 완결) 정보 기록하기
    /// <summary>
    /// 만약 스토리를 끝까지 달성했다면 꺼지지 않음 (영구적)
    /// </summary>
    public void TurnOnFlagForMarkingStoryClearData()
    {
        // Nothing in this class ever sets the flag back to false.
        _recordData.isStoryClearData = true;
    }
    #endregion

    /// <summary>
    /// 능력치 관련 임시 코드 : 캐릭터 레코드데이터 생성
    /// </summary>
    public void InitNewCharRecordData()
    {
        // Chooses characters by enum order (grade >= NORMAL) instead of the explicit NORMAL, RARE
        // and UNIQUE set used in InitOnCharRecordData, so which grades qualify depends on how
        // CharacterGrade is declared.
        foreach (CharacterData charData in TableDataManager.Instance.CharacterDatas.FindAll(x => (x.camp == CampType.MOUNTAIN || x.camp == CampType.SEASIDE) && x.grade >= CharacterGrade.NORMAL))
        {
            // Skips any table character that already has a record, so repeated calls add only the
            // missing ones and never duplicate.
            if (!_recordData.characters.Exists(x => x.UName == charData.uName))
            {
                CharacterRecordData charRecorData = new(charData);
                _recordData.characters.Add(charRecorData);
            }
        }
    }

    public bool CheckOwnedInnTilesForFameTier(FameTierInfoData refFTierInfoData)
    {
        // A null tier definition counts as not met.
        if (refFTierInfoData == null)
        {
            return false;
        }

        RoomInfoForUnlockFame[] unlockRooms = refFTierInfoData.UnlockRoomInfos;
        // Facility names come as one string split on SeparatorChar, with empty pieces dropped. A
        // string with no names therefore adds no facility requirement, and only the room checks
        // remain.
        string[] unlockUnFacil = refFTierInfoData.unlockFacils.Split(DIConstants.SeparatorChar, StringSplitOptions.RemoveEmptyEntries);

        foreach (RoomInfoForUnlockFame refData in unlockRooms)
        {
            // Every room requirement must pass. The first room short of needOwnNum ends the check
            // with false, and facility ownership is then never examined.
            if (!InnTileManager.Instance.HasEnoughRoomsForUpgradeFameTier(refData.refRoomUName, refData.needOwnNum, false))
            {
                return false;
            }
        }

        foreach (string unName in unlockUnFacil)
        {
            // Each listed facility must be owned or bought. For example, two listed names with
            // only one owned give false, while no rooms and no facilities give true.
            if (!InnTileManager.Instance.IsOwnedOrBought(unName))
            {
                return false;
            }
        }


        return true;
    }

    /// <summary>
    /// [Dev]
    /// 새로운 캐릭터 소환되도록 함.
    /// 마을 별로 조건이 다름.
    /// </summary>
    public (bool bSea, bool bMou) NeedSpawnAllUniqueAdv_Dev
    {
        get
        {
            bool bMou = false;
            bool bSea = false;

            return (bSea, bMou);
        }
    }

    public void SetValue_NeedSpawnUniqueAdv_Dev(bool bSea, bool bMou)
    {
        _needSpawnAllUniqueAdv_Dev.Item1 = bSea;
        _needSpawnAllUniqueAdv_Dev.Item2 = bMou;
    }

    /// <summary>
    /// Lobby에서 1년 플레이 후 결과화면
    /// 테마 마다 이겼는지 결과를 갖고 있음
    /// 하루 쌓은 돈
    /// </summary>
    /// <returns></returns>
    public YearlyResultInfos GetYearylResultInfos()
    {
        ThemeRank refThemeRank;
        // One entry per month, read from the first MaxMonthCount entries of themeProgressInfos, so
        // that array must be at least that long.
        ThemeRank[] themeRanks = new ThemeRank[DIConstants.MaxMonthCount];
        int SumSaraGold = 0;
        int SumScoreByRank = 0;

        for (int i = 0; i < themeRanks.Length; i++)
        {
            themeRanks[i] = RecordData.themeProgressInfos[i].themeRank;
            SumSaraGold += RecordData.themeProgressInfos[i].saraGold;
            // S scores 3, A scores 2, B scores 1 and any other rank scores 0. Sara gold is summed
            // across the same entries.
            switch (themeRanks[i])
            {
                case ThemeRank.RANK_S: SumScoreByRank += 3; break;
                case ThemeRank.RANK_A: SumScoreByRank += 2; break;
                case ThemeRank.RANK_B: SumScoreByRank += 1; break;
                default:
                    break;
            }
        }

        // Compares without division: S needs an average score of at least 2.5 and A at least 1.5,
        // otherwise the result is B. With four entries, S needs a sum of 10 or more (S, S, A, A)
        // and A needs 6 or more (A, A, B, B); a sum of 5 gives B.
        if (SumScoreByRank * 2 >= 5 * (themeRanks.Length))
        {
            refThemeRank = ThemeRank.RANK_S;
        }
        else if (SumScoreByRank * 2 >= 3 * (themeRanks.Length))
        {
            refThemeRank = ThemeRank.RANK_A;
        }
        else
        {
            refThemeRank = ThemeRank.RANK_B;
        }

        return new YearlyResultInfos(themeRanks, SumSaraGold, refThemeRank);
    }

    /// <summary>
    /// 스테이지 데이터 저장 ( 11/11 : 유저별 자동 저장 기능 추가 )
    /// </summary>
    private StageDailyRecordData[] _autosaveData;
    /// <summary>
    /// Slots are indexed by day: day d lives at index d - 1, passed as dayCount d to SaveStageData
    /// and IsSavedIndex, but as dayIndex d - 1 to the QuickLoad getters.
    /// </summary>
    public StageDailyRecordData[] AutosaveData => _autosaveData;
    public void InitStageRecordData()
    {
        // Creates five fresh, unsaved slots. Arrays that SaveStageData fills in place (workers,
        // skills, unit stats and the four per-turn ID sets) are preallocated here. The rest stay
        // unset because SaveStageData allocates them on every save.
        _autosaveData = new StageDailyRecordData[5];
        for (int i = 0; i < _autosaveData.Length; i++)
        {
            _autosaveData[i] = new StageDailyRecordData
            {
                isSaved = false,
                workerInfos = InitSaveInfo_Wisps(),
                mSkillInfos = InitSaveInfo_mSkills(),
                bSkillInfos = InitSaveInfo_bSkills(),
                innStatInfo = InitSaveInfo_InnStat(),
                campStatInfo_Mou = InitSaveInfo_CampStat(),
                campStatInfo_Sea = InitSaveInfo_CampStat(),
                curUnitStatsOnField = InitSaveInfo_UnitStats(),
                spawnIds_forest = InitSaveInfo_SpawnIds(),
                spawnIds_seaside = InitSaveInfo_SpawnIds(),
                hpnDrawIds = InitSaveInfo_HpnIds(),
                specEventDrawIds = InitSaveInfo_SpecEventIds(),
                questDrawIds = InitSaveInfo_QuestIds(),
            };
        }
    }
    public void InitStageRecordDataWhenContinue(StageDailyRecordData[] savedDataOnFile)
    {
        // Rebuilds five slots from file data, so savedDataOnFile needs at least five entries.
        // Arrays are assigned by reference, so each slot shares them with the passed-in data
        // rather than holding copies.
        _autosaveData = new StageDailyRecordData[5];
        for (int i = 0; i < _autosaveData.Length; i++)
        {
            _autosaveData[i] = new StageDailyRecordData
            {
                isSaved = savedDataOnFile[i].isSaved,
                workerInfos = savedDataOnFile[i].workerInfos,
                mSkillInfos = savedDataOnFile[i].mSkillInfos,
                skillTileInfos = savedDataOnFile[i].skillTileInfos,
                bSkillInfos = savedDataOnFile[i].bSkillInfos,
                lockedSkillUNames = savedDataOnFile[i].lockedSkillUNames,
                innStatInfo = savedDataOnFile[i].innStatInfo,
                campStatInfo_Mou = savedDataOnFile[i].campStatInfo_Mou,
                campStatInfo_Sea = savedDataOnFile[i].campStatInfo_Sea,
                refInfoDB_UnitStats = savedDataOnFile[i].refInfoDB_UnitStats,
                curUnitStatsOnField = savedDataOnFile[i].curUnitStatsOnField,
                spawnIds_forest = savedDataOnFile[i].spawnIds_forest,
                spawnIds_seaside = savedDataOnFile[i].spawnIds_seaside,
                innEventFlags = savedDataOnFile[i].innEventFlags,
                specEventDrawIds = savedDataOnFile[i].specEventDrawIds,
                drawnReactHpnIds = savedDataOnFile[i].drawnReactHpnIds,
                hpnDrawIds = savedDataOnFile[i].hpnDrawIds,
                hpnCaseInfos = savedDataOnFile[i].hpnCaseInfos,
                hpnItemInfos = savedDataOnFile[i].hpnItemInfos,
                questDrawIds = savedDataOnFile[i].questDrawIds,
                questInfos = savedDataOnFile[i].questInfos,
                savedTime = savedDataOnFile[i].savedTime,
                mgInfos = savedDataOnFile[i].mgInfos,
            };
        }
    }
    public void ClearStageRecordData()
    {
        // After this, SaveStageData, IsSavedIndex and every QuickLoad getter throw until one of
        // the two init methods runs again.
        _autosaveData = null;
    }
    public void SaveStageData(int dayCount)
    {
        // dayCount is 1-based: values 1 to 5 map to slots 0 to 4, and any other value throws
        // IndexOutOfRangeException.
        _autosaveData[dayCount - 1].isSaved = true;

        // The helpers that take the slot by ref are static, so they can fill any
        // StageDailyRecordData. The others look the slot up from dayCount themselves.
        SetSaveInfo_Wisps(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_MSkills(dayCount);
        SetSaveInfo_SkillTiles(dayCount);
        SetSaveInfo_BSkills(dayCount);
        SetSaveInfo_LockedSkills(dayCount);
        SetSaveInfo_InnStat(dayCount);
        SetSaveInfo_CampStat(dayCount, CampType.MOUNTAIN);
        SetSaveInfo_CampStat(dayCount, CampType.SEASIDE);
        SetSaveInfo_DBUnitStats(dayCount);
        SetSaveInfo_UnitStats(dayCount);
        SetSaveInfo_SpawnInfos(dayCount, CampType.MOUNTAIN);
        SetSaveInfo_SpawnInfos(dayCount, CampType.SEASIDE);
        SetSaveInfo_InnEventFlags(dayCount);
        SetSaveInfo_DrawnReactHpnIds(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_HpnDrawInfos(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_SpecEventDrawInfos(dayCount);
        SetSaveInfo_HpnCaseAndItemInfos(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_QuestDrawInfos(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_QuestInfos(ref _autosaveData[dayCount - 1]);
        SetSaveInfo_MgInfos(dayCount);

        // The timestamp is written last, after every helper has returned, and uses local time.
        _autosaveData[dayCount - 1].savedTime = DateTime.Now;
    }
    public bool IsSavedIndex(int dayCount)
    {
        // Takes the same 1-based dayCount as SaveStageData, unlike the QuickLoad getters. Checking
        // day 3 is IsSavedIndex(3), while its worker data comes from
        // QuickLoadStageData_Workers(2).
        return _autosaveData[dayCount - 1].isSaved;
    }
    public SaveInfo_Worker[] QuickLoadStageData_Workers(int dayIndex)
    {
        // Returns the slot's stored array itself, not a copy, so changes made by the caller alter
        // the saved slot. The other array getters below behave the same way.
        return _autosaveData[dayIndex].workerInfos;
    }
    public SaveInfo_mSkill[] QuickLoadStageData_mSkill(int dayIndex)
    {
        return _autosaveData[dayIndex].mSkillInfos;
    }
    public SaveInfo_bSkill[] QuickLoadStageData_bSkill(int dayIndex)
    {
        return _autosaveData[dayIndex].bSkillInfos;
    }
    public SaveInfo_InnStat QuickLoadStageData_innStat(int dayIndex)
    {
        return _autosaveData[dayIndex].innStatInfo;
    }
    public SaveInfo_CampStat QuickLoadStageData_campStat(int dayIndex, CampType camp)
    {
        // Any camp other than MOUNTAIN reads the sea slot.
        return camp == CampType.MOUNTAIN ?
               _autosaveData[dayIndex].campStatInfo_Mou :
               _autosaveData[dayIndex].campStatInfo_Sea;
    }
    public SaveInfo_UnitStat[] QuickLoadUnitStats(int dayIndex)
    {
        return _autosaveData[dayIndex].curUnitStatsOnField;
    }
    public SaveInfo_SpawnIdsPerTurn QuickLoadStageData_spawnIds(int dayIndex, CampType camp)
    {
        // MOUNTAIN maps to the slot's forest spawn IDs; every other camp maps to the seaside ones.
        return camp == CampType.MOUNTAIN ?
               _autosaveData[dayIndex].spawnIds_forest :
               _autosaveData[dayIndex].spawnIds_seaside;
    }
    public SaveInfo_HpnIdsPerTurn QuickLoadStageData_hpnDrawIds(int dayIndex)
    {
        return _autosaveData[dayIndex].hpnDrawIds;
    }
    public SaveInfo_QuestIdsPerTurn QuickLoadStageData_questDrawIds(int dayIndex)
    {
        return _autosaveData[dayIndex].questDrawIds;
    }
    public SaveInfo_InnEvents[] QuickLoadStageData_innEventFlags(int dayIndex)
    {
        return _autosaveData[dayIndex].innEventFlags;
    }
    public RefInfoDB_UnitStat[] QuickLoadStageData_refInfoDBs(int dayIndex)
    {
        return _autosaveData[dayIndex].refInfoDB_UnitStats;
    }
    public SaveInfo_SkillTile[] QuickLoadStageData_skillTiles(int dayIndex)
    {
        return _autosaveData[dayIndex].skillTileInfos;
    }
    public string[] QuickLoadStageData_lockedSkillUNames(int dayIndex)
    {
        return _autosaveData[dayIndex].lockedSkillUNames;
    }
    public short[] QuickLoadStageData_drawnReactHpnIds(int dayIndex)
    {
        return _autosaveData[dayIndex].drawnReactHpnIds;
    }
    public SaveInfo_HpnCase[] QuickLoadStageData_hpnCases(int dayIndex)
    {
        return _autosaveData[dayIndex].hpnCaseInfos;
    }
    public SaveInfo_HpnItem[] QuickLoadStageData_hpnItems(int dayIndex)
    {
        return _autosaveData[dayIndex].hpnItemInfos;
    }
    public SaveInfo_SpecEventIdsPerTurn QuickLoadStageData_specEventDrawIds(int dayIndex)
    {
        return _autosaveData[dayIndex].specEventDrawIds;
    }
    public SaveInfo_Quest[] QuickLoadStageData_Quests(int dayIndex)
    {
        return _autosaveData[dayIndex].questInfos;
    }
    public SaveInfo_MonthlyGoal[] QuickLoadStageData_MonGoals(int dayIndex)
    {
        return _autosaveData[dayIndex].mgInfos;
    }

    public static SaveInfo_QuestIdsPerTurn InitSaveInfo_QuestIds()
    {
        // Fixed room for 20 names per turn. SetSaveInfo_QuestDrawInfos writes by index without
        // resizing, so GetQuestDrawIDsPerTurn must return no more than 20.
        int totalIDCnt = 20;
        SaveInfo_QuestIdsPerTurn data = new()
        {
            questUNames = new string[totalIDCnt]
        };

        return data;
    }
    public static SaveInfo_HpnIdsPerTurn InitSaveInfo_HpnIds()
    {
        // The same fixed size of 20 as the quest IDs; SetSaveInfo_HpnDrawInfos needs
        // GetHpnDrawIDsPerTurn to stay within it.
        int totalIDCnt = 20; // 일단 최대로 20개라고 가정.
        SaveInfo_HpnIdsPerTurn data = new()
        {
            hpnCaseUNames = new string[totalIDCnt]
        };

        return data;
    }
    private SaveInfo_SpawnIdsPerTurn InitSaveInfo_SpawnIds()
    {
        // SetSaveInfo_SpawnInfos writes into this array for each camp without resizing, so
        // GetSpawnIDsPerTurn may return at most 20 entries.
        int totalIDCnt = 20; // 일단 최대로 20개라고 가정.
        SaveInfo_SpawnIdsPerTurn data = new()
        {
            spawnIds = new string[totalIDCnt]
        };

        return data;
    }
    private SaveInfo_SpecEventIdsPerTurn InitSaveInfo_SpecEventIds()
    {
        // Sets the limit on how many IDs GetSpecEventDrawIDsPerTurn may return, because
        // SetSaveInfo_SpecEventDrawInfos writes in place.
        int worldEventCnt = 20; // 일단 최대로 20개라고 가정.
        SaveInfo_SpecEventIdsPerTurn data = new()
        {
            specEventsUName = new string[worldEventCnt]
        };

        return data;
    }
    public static SaveInfo_Worker[] InitSaveInfo_Wisps()
    {
        int totalIDCnt = DIConstants.MaxWispNum + 4; // the most wispies and the four staff
        SaveInfo_Worker[] data = new SaveInfo_Worker[totalIDCnt];
        for (int i = 0; i < totalIDCnt; ++i)
        {
            data[i] = new();
        }
        return data;
    }
    private SaveInfo_mSkill[] InitSaveInfo_mSkills()
    {
        // A starting size only; SetSaveInfo_MSkills reallocates whenever SkillManager's move skill
        // count differs.
        int totalIDCnt = TableDataManager.Instance.AllPlayableMoveSkillDatas.Count;
        SaveInfo_mSkill[] data = new SaveInfo_mSkill[totalIDCnt];
        for (int i = 0; i < totalIDCnt; ++i)
        {
            data[i] = new();
        }
        return data;
    }
    private SaveInfo_bSkill[] InitSaveInfo_bSkills()
    {
        // Unlike the move skill array, this one is never resized. SetSaveInfo_BSkills writes by
        // index, so SkillManager.BattleSkills must not outnumber the playable battle skills in the
        // table.
        int totalIDCnt = TableDataManager.Instance.AllPlayableBattleSkillDatas.Count;
        SaveInfo_bSkill[] data = new SaveInfo_bSkill[totalIDCnt];
        for (int i = 0; i < totalIDCnt; ++i)
        {
            data[i] = new();
        }
        return data;
    }
    private SaveInfo_InnStat InitSaveInfo_InnStat()
    {
        SaveInfo_InnStat data = new();
        return data;
    }
    private SaveInfo_CampStat InitSaveInfo_CampStat()
    {
        SaveInfo_CampStat data = new();
        return data;
    }
    private SaveInfo_UnitStat[] InitSaveInfo_UnitStats()
    {
        // A starting size only; SetSaveInfo_UnitStats reallocates whenever the field's character
        // count differs from the array length.
        int totalIDCnt = 10; // 일단 최대로 10개라고 가정.
        SaveInfo_UnitStat[] data = new SaveInfo_UnitStat[totalIDCnt];
        for (int i = 0; i < totalIDCnt; ++i)
        {
            data[i] = new();
        }
        return data;
    }
    private void SetSaveInfo_LockedSkills(int dayCount)
    {
        List<string> refStageLockedMoveSkillUNames = StageManager.Instance.LockedMoveSkillUNames;
        List<string> refStageLockedBattleSkillUNames = StageManager.Instance.LockedBattleSkillUNames;
        // Move skill names come first, then battle names, in one flat array, and a null list
        // counts as empty. Move [m1, m2] and battle [b1] give [m1, m2, b1], and which kind each
        // name was is not kept.
        int totalCount = (refStageLockedMoveSkillUNames?.Count ?? 0) + (refStageLockedBattleSkillUNames?.Count ?? 0);
        int currentCount = 0;
        _autosaveData[dayCount - 1].lockedSkillUNames = new string[totalCount];
        if (refStageLockedMoveSkillUNames != null)
        {
            for (int i = 0; i < refStageLockedMoveSkillUNames.Count; ++i)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[currentCount] = refStageLockedMoveSkillUNames[i];
                ++currentCount;
            }
        }
        if (refStageLockedBattleSkillUNames != null)
        {
            for (int i = 0; i < refStageLockedBattleSkillUNames.Count; ++i)
            {
                _autosaveData[dayCount - 1].lockedSkillUNames[currentCount] = refStageLockedBattleSkillUNames[i];
                ++currentCount;
            }
        }
    }
    private void SetSaveInfo_SkillTiles(int dayCount)
    {
        List<SkillTile> AdvSkillTiles = StageManager.Instance.skillTileMap.AdvSkillTiles;
        List<SkillTile> PilSkillTiles = StageManager.Instance.skillTileMap.PilSkillTiles;
        // Counts only tiles holding a skill, so the array is sized exactly. Adv tiles are written
        // first, then Pil tiles, each with its camp as int and its own index. Example: 3 occupied
        // Adv tiles and 1 occupied Pil tile give 4 entries.
        int totalCount = (AdvSkillTiles.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0) + (PilSkillTiles.FindAll(x => x.RefSkillOnTile != null)?.Count ?? 0);
        int currentCount = 0;
        _autosaveData[dayCount - 1].skillTileInfos = new SaveInfo_SkillTile[totalCount];
        for (int i = 0; i < AdvSkillTiles.Count; ++i)
        {
            // Empty tiles are skipped and do not advance currentCount, which keeps the entries
            // packed from index 0.
            if (AdvSkillTiles[i].RefSkillOnTile == null) { continue; }

            _autosaveData[dayCount - 1].skillTileInfos[currentCount].campType = (int)AdvSkillTiles[i].Camp;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].index = AdvSkillTiles[i].Index;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].mSkillUName = AdvSkillTiles[i].RefSkillOnTile.UName;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].supFXsOnTile = SaveInfo_SupEffects(AdvSkillTiles[i].SupFXsOnTile);
            ++currentCount;
        }
        for (int i = 0; i < PilSkillTiles.Count; ++i)
        {
            if (PilSkillTiles[i].RefSkillOnTile == null) { continue; }

            _autosaveData[dayCount - 1].skillTileInfos[currentCount].campType = (int)PilSkillTiles[i].Camp;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].index = PilSkillTiles[i].Index;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].mSkillUName = PilSkillTiles[i].RefSkillOnTile.UName;
            _autosaveData[dayCount - 1].skillTileInfos[currentCount].supFXsOnTile = SaveInfo_SupEffects(PilSkillTiles[i].SupFXsOnTile);
            ++currentCount;
        }
    }
    private void SetSaveInfo_InnEventFlags(int dayCount)
    {
        Dictionary<string, bool> refInnEventFlags = StageManager.Instance.InnEventFlagsOnStage;
        // A null flag dictionary gives an empty array.
        int totalCount = refInnEventFlags?.Count ?? 0;
        _autosaveData[dayCount - 1].innEventFlags = new SaveInfo_InnEvents[totalCount];
        for (int i = 0; i < totalCount; ++i)
        {
            // Keys and Values of an unmodified Dictionary enumerate in the same order, so
            // ElementAt(i) on each yields a matching name and result.
            _autosaveData[dayCount - 1].innEventFlags[i] = new SaveInfo_InnEvents
            {
                innEventUName = refInnEventFlags.Keys.ElementAt(i),
                eventResult = refInnEventFlags.Values.ElementAt(i)
            };
        }
    }
    public static void SetSaveInfo_QuestInfos(ref StageDailyRecordData slot)
    {
        List<Quest> allUsingQuests = QuestManager.Instance.AllQuestItems;
        // One entry per quest in AllQuestItems, with state and done type stored as int.
        slot.questInfos = new SaveInfo_Quest[allUsingQuests.Count];

        for (int i = 0; i < allUsingQuests.Count; ++i)
        {
            slot.questInfos[i].uName = allUsingQuests[i].UName;
            slot.questInfos[i].questState = (int)allUsingQuests[i].State;
            slot.questInfos[i].questDoneType = (int)allUsingQuests[i].QDoneType;
            slot.questInfos[i].deadline = allUsingQuests[i].Deadline;
            slot.questInfos[i].curRemainedTurn = allUsingQuests[i].RemainedTurn;
            // The quest's check action is reduced to its ParamForCheck string by
            // SetSaveInfo_QuestCondition.
            slot.questInfos[i].qCondition = SetSaveInfo_QuestCondition(allUsingQuests[i].CheckAction);
            slot.questInfos[i].noticeEventName = allUsingQuests[i].NoticeEventName;
            slot.questInfos[i].successEventName = allUsingQuests[i].SuccessEventName;
            slot.questInfos[i].failedEventName = allUsingQuests[i].FailedEventName;

        }
    }
    private static SaveInfo_QuestCondition SetSaveInfo_QuestCondition(QuestCondition refQCondition)
    {
        SaveInfo_QuestCondition qCondition;

        // A null condition is stored with an empty parameter string instead of failing.
        qCondition = new SaveInfo_QuestCondition()
        {
            paramForCheck = refQCondition?.ParamForCheck ?? "",
        };

        return qCondition;
    }
    private void SetSaveInfo_MgInfos(int dayCount)
    {
        // Goals come from the current theme, so CurThemeInfo must be set. States are narrowed to
        // byte, and PrintTestLog_MonthlyGoal casts them back to the enums.
        List<MonthlyGoal> monGoals = CurThemeInfo.CurMonGoals;
        _autosaveData[dayCount - 1].mgInfos = new SaveInfo_MonthlyGoal[monGoals.Count];

        for (int i = 0; i < monGoals.Count; ++i)
        {
            _autosaveData[dayCount - 1].mgInfos[i].uid = monGoals[i].UID;
            _autosaveData[dayCount - 1].mgInfos[i].mgState = (byte)monGoals[i].State;
            _autosaveData[dayCount - 1].mgInfos[i].mgCondState = (byte)monGoals[i].MgCondState;
            _autosaveData[dayCount - 1].mgInfos[i].isHidden = monGoals[i].IsHidden;
            _autosaveData[dayCount - 1].mgInfos[i].mgCond_curValue = monGoals[i].CurValueForCheck_Stage;
        }
    }
    public static void SetSaveInfo_HpnCaseAndItemInfos(ref StageDailyRecordData slot)
    {
        // Flattens every case's items into one array sized by TotalHpnItemCountForAutoSave, which
        // must cover the total. For each case the order is the drawn item, then each coped item,
        // then the expiration item, each linked back through parentCaseUName. A case with drawn D,
        // coped [C1, C2] and expiration E adds D, C1, C2, E, and its own record lists only the
        // coped names, as "C1" + SeparatorChar + "C2".
        List<HappeningCase> refAllHpnCases = HappeningCaseManager.Instance.AllHpnCasesOnTimeTable;
        slot.hpnCaseInfos = new SaveInfo_HpnCase[refAllHpnCases.Count];
        slot.hpnItemInfos = new SaveInfo_HpnItem[HappeningCaseManager.Instance.TotalHpnItemCountForAutoSave];
        int hpnItemIndex = 0;

        for (int i = 0; i < refAllHpnCases.Count; ++i)
        {
            // 1. derived item
            if (refAllHpnCases[i].HpnWhenDrawed != null)
            {
                slot.hpnItemInfos[hpnItemIndex] = new SaveInfo_HpnItem
                {
                    uName = refAllHpnCases[i].HpnWhenDrawed.UName,
                    hpnItemState = (int)refAllHpnCases[i].HpnWhenDrawed.State,
                    duration = refAllHpnCases[i].HpnWhenDrawed.Duration,
                    remainedTurn = refAllHpnCases[i].HpnWhenDrawed.RemainTurn,
                    parentCaseUName = refAllHpnCases[i].HpnWhenDrawed.ParentHpnCase.UName,
                    isResultB = refAllHpnCases[i].HpnWhenDrawed.IsResultB,
                };
                ++hpnItemIndex;
            }
            // 2. cope items
            string copeBufferStr = "";
            // 2-1. cope item uName buffer string
            if (refAllHpnCases[i].HpnWhenCoped != null)
            {
                for (int j = 0; j < refAllHpnCases[i].HpnWhenCoped.Length; ++j)
                {
                    // The separator goes only between names, so a single coped item gives its bare
                    // name with no separator.
                    if (j > 0)
                    {
                        copeBufferStr += DIConstants.SeparatorChar;
                    }
                    copeBufferStr += refAllHpnCases[i].HpnWhenCoped[j].UName;
                    slot.hpnItemInfos[hpnItemIndex] = new SaveInfo_HpnItem
                    {
                        uName = refAllHpnCases[i].HpnWhenCoped[j].UName,
                        hpnItemState = (int)refAllHpnCases[i].HpnWhenCoped[j].State,
                        duration = refAllHpnCases[i].HpnWhenCoped[j].Duration,
                        remainedTurn = refAllHpnCases[i].HpnWhenCoped[j].RemainTurn,
                        parentCaseUName = refAllHpnCases[i].HpnWhenCoped[j].ParentHpnCase.UName,
                        isResultB = refAllHpnCases[i].HpnWhenCoped[j].IsResultB,
                    };
                    ++hpnItemIndex;
                }
            }
            // 3. throwback item
            if (refAllHpnCases[i].HpnAtExpiration != null)
            {
                slot.hpnItemInfos[hpnItemIndex] = new SaveInfo_HpnItem
                {
                    uName = refAllHpnCases[i].HpnAtExpiration.UName,
                    hpnItemState = (int)refAllHpnCases[i].HpnAtExpiration.State,
                    duration = refAllHpnCases[i].HpnAtExpiration.Duration,
                    remainedTurn = refAllHpnCases[i].HpnAtExpiration.RemainTurn,
                    parentCaseUName = refAllHpnCases[i].HpnAtExpiration.ParentHpnCase.UName,
                    isResultB = refAllHpnCases[i].HpnAtExpiration.IsResultB,
                };
                ++hpnItemIndex;
            }
            // 4. hpn case
            slot.hpnCaseInfos[i] = new SaveInfo_HpnCase
            {
                uName = refAllHpnCases[i].UName,
                hpnCaseState = (int)refAllHpnCases[i].State,
                deadline = refAllHpnCases[i].Deadline,
                remainedTurn = refAllHpnCases[i].RemainedTurn,
                isHidden = refAllHpnCases[i].IsHidden,
                copedItems = copeBufferStr,
                unitSpawnID = refAllHpnCases[i].UnitSpawnID,
                noticeEventName = refAllHpnCases[i].NoticeEventName,
                isUnitHpn = refAllHpnCases[i].IsUnitHpn,
                facilIDForUnitHpn = refAllHpnCases[i].FacilIDForUnitHpn,
            };
        }
    }
    private void SetSaveInfo_SpawnInfos(int dayCount, CampType camp)
    {
        // 스폰ID 기반으로 
        string[] spawnIDsPerTurn = SpawnManager.Instance.GetSpawnIDsPerTurn(camp);
        // Writes into the preallocated 20-entry array of the matching camp. Positions past the
        // returned length keep whatever an earlier save of this slot stored there.
        for (int i = 0; i < spawnIDsPerTurn.Length; ++i)
        {
            if (camp == CampType.MOUNTAIN)
            {
                _autosaveData[dayCount - 1].spawnIds_forest.spawnIds[i] = spawnIDsPerTurn[i];
            }
            else
            {
                _autosaveData[dayCount - 1].spawnIds_seaside.spawnIds[i] = spawnIDsPerTurn[i];
            }
        }
    }
    public static void SetSaveInfo_DrawnReactHpnIds(ref StageDailyRecordData slot)
    {
        // 이미 그려진 REACTION HPN들
        short[] drawnReactHpnIDs = HappeningCaseManager.Instance.DrawnReactHpnIDs;
        // Makes a fresh array and copies each ID into it, so later changes to
        // HappeningCaseManager's array do not reach the slot.
        slot.drawnReactHpnIds = new short[drawnReactHpnIDs.Length];
        for (int i = 0; i < drawnReactHpnIDs.Length; ++i)
        {
            slot.drawnReactHpnIds[i] = drawnReactHpnIDs[i];
        }
    }
    public static void SetSaveInfo_HpnDrawInfos(ref StageDailyRecordData slot)
    {
        // 이번 턴에 그린 Hpn Case class들 중, 초기화하는 Class는 삭제되고
        // 새로 만든 HpnCaseClass들이 추가됨. 그러니 이 함수를 두번 호출하며,
        // 두번째 실행을 끝낸 시점에서의 함수가 유효함.
        string[] hpnDrawnIDs = HappeningCaseManager.Instance.GetHpnDrawIDsPerTurn();
        // Written in place into hpnCaseUNames, which holds 20 names; entries past this turn's
        // count keep their earlier values.
        for (int i = 0; i < hpnDrawnIDs.Length; ++i)
        {
            slot.hpnDrawIds.hpnCaseUNames[i] = hpnDrawnIDs[i];
        }
    }
    private void SetSaveInfo_SpecEventDrawInfos(int dayCount)
    {
        // 이번 턴에 그린 Hpn Case class들 중, 초기화하는 Class는 삭제되고
        // 새로 만든 HpnCaseClass들이 추가됨. 그러니 이 함수를 두번 호출하며,
        // 두번째 실행을 끝낸 시점에서의 함수가 유효함.
        string[] worldEventCaseIDs = StageManager.Instance.GetSpecEventDrawIDsPerTurn();
        // The same in-place write as for the happening draw IDs, into the slot's 20-entry
        // specEventsUName array.
        for (int i = 0; i < worldEventCaseIDs.Length; ++i)
        {
            _autosaveData[dayCount - 1].specEventDrawIds.specEventsUName[i] = worldEventCaseIDs[i];
        }
    }
    public static void SetSaveInfo_QuestDrawInfos(ref StageDailyRecordData slot)
    {
        // Writes into questUNames of the slot's questDrawIds, so that array must already exist;
        // InitStageRecordData provides it.
        string[] allUseQuestUNames = QuestManager.Instance.GetQuestDrawIDsPerTurn();
        for (int i = 0; i < allUseQuestUNames.Length; ++i)
        {
            slot.questDrawIds.questUNames[i] = allUseQuestUNames[i];
        }
    }
    public static void SetSaveInfo_Wisps(ref StageDailyRecordData slot)
    {
        List<Worker> refWorkers = WorkerManager.Instance.Workers;
        // Workers.Count must not exceed the length of workerInfos: the most wispies and the four
        // staff when the slots come from InitStageRecordData. The array is never resized here.
        for (int i = 0; i < refWorkers.Count; ++i)
        {
            // Fields are written onto existing array elements, so workerInfos must already be
            // allocated. Entries past Workers.Count are not cleared.
            slot.workerInfos[i].workerType = (int)refWorkers[i].WorkerType;
            slot.workerInfos[i].workerState = (int)refWorkers[i].WorkerState;
            slot.workerInfos[i].remainedTurnToReturn = refWorkers[i].RemainedTurnToReturn;
            slot.workerInfos[i].refObjUName = refWorkers[i].RefObjUName;
            slot.workerInfos[i].refObjType = refWorkers[i].RefObjType;
            slot.workerInfos[i].workerCurAP = refWorkers[i].CurAP;
        }
    }
    private void SetSaveInfo_MSkills(int dayCount)
    {
        List<MoveSkill> refMSkills = SkillManager.Instance.MoveSkills;
        // The array is reallocated only when the move skill count changes; otherwise every element
        // is overwritten in place, index by index.
        if (_autosaveData[dayCount - 1].mSkillInfos.Length != refMSkills.Count)
        {
            _autosaveData[dayCount - 1].mSkillInfos = new SaveInfo_mSkill[refMSkills.Count];
        }
        for (int i = 0; i < refMSkills.Count; ++i)
        {
            _autosaveData[dayCount - 1].mSkillInfos[i].uName = refMSkills[i].UName;
            _autosaveData[dayCount - 1].mSkillInfos[i].skillState = (int)refMSkills[i].State;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedTurnForCooldown = refMSkills[i].RemainedTurnForCooldown;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedTurnForArea = refMSkills[i].RemainedTurnForArea;
            _autosaveData[dayCount - 1].mSkillInfos[i].curRemainedNumOfUse = refMSkills[i].RemainedNumOfUse;
            _autosaveData[dayCount - 1].mSkillInfos[i].uTag = refMSkills[i].UTag;
        }
    }
    private void SetSaveInfo_BSkills(int dayCount)
    {
        List<BattleSkill> refBSkills = SkillManager.Instance.BattleSkills;
        // No resize here: each battle skill writes to the element with the same index.
        // RemainedTurnForCost is stored in curRemainedTurnForUsing.
        for (int i = 0; i < refBSkills.Count; ++i)
        {
            _autosaveData[dayCount - 1].bSkillInfos[i].uName = refBSkills[i].UName;
            _autosaveData[dayCount - 1].bSkillInfos[i].skillState = (int)refBSkills[i].State;
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedTurnForCooldown = refBSkills[i].RemainedTurnForCooldown;
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedTurnForUsing = refBSkills[i].RemainedTurnForCost;
            _autosaveData[dayCount - 1].bSkillInfos[i].curRemainedNumOfUse = refBSkills[i].RemainedNumOfUse;
        }
    }
    private void SetSaveInfo_InnStat(int dayCount)
    {
        // Besides gold, abilities and tokens, the snapshot takes tick and count values from
        // SimpleEventCon, BlackMarketEventCon, RumorEventCon, LocalEventCon and AniseEventCon. It
        // also stores inn-wide support effects, converted by SaveInfo_SupEffects.
        _autosaveData[dayCount - 1].innStatInfo.isError = false;
        _autosaveData[dayCount - 1].innStatInfo.curGold = InnManagerOnStage.Instance.CurGold;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityOperExps = InnManagerOnStage.Instance.CurAbilityOperExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityServExps = InnManagerOnStage.Instance.CurAbilityServExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curAbilityFoodExps = InnManagerOnStage.Instance.CurAbilityFoodExpSum;
        _autosaveData[dayCount - 1].innStatInfo.curTokenAll = InnManagerOnStage.Instance.CurTokenAll;
        _autosaveData[dayCount - 1].innStatInfo.curTokenMou = InnManagerOnStage.Instance.CurTokenMou;
        _autosaveData[dayCount - 1].innStatInfo.curTokenSea = InnManagerOnStage.Instance.CurTokenSea;
        _autosaveData[dayCount - 1].innStatInfo.supFxInfosOnInn = SaveInfo_SupEffects(InnManagerOnStage.Instance.SupFXsOnInn);

        _autosaveData[dayCount - 1].innStatInfo.curSeTickCount = InnManagerOnStage.Instance.SimpleEventCon.CurTickCount;
        _autosaveData[dayCount - 1].innStatInfo.curDeTickCount = InnManagerOnStage.Instance.BlackMarketEventCon.CurTickCount;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountM = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Mou;
        _autosaveData[dayCount - 1].innStatInfo.curDeDeathCountS = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Sea;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountM = InnManagerOnStage.Instance.RumorEventCon.BtCount_MOU;
        _autosaveData[dayCount - 1].innStatInfo.curReBtCountS = InnManagerOnStage.Instance.RumorEventCon.BtCount_SEA;
        _autosaveData[dayCount - 1].innStatInfo.curLeInitCount = InnManagerOnStage.Instance.LocalEventCon.RefCountForInit;
        _autosaveData[dayCount - 1].innStatInfo.curLeCurCount = InnManagerOnStage.Instance.LocalEventCon.CurUseWeekCount;
        _autosaveData[dayCount - 1].innStatInfo.curAeStockCount = InnManagerOnStage.Instance.AniseEventCon.AeCount_CbStock;
        _autosaveData[dayCount - 1].innStatInfo.curAeFacilType = InnManagerOnStage.Instance.AniseEventCon.AeFacilType;
    }
    private void SetSaveInfo_CampStat(int dayCount, CampType camp)
    {
        // MOUNTAIN writes the Mou slot and every other camp writes the Sea slot, which is why
        // SaveStageData calls this once per camp.
        if (camp == CampType.MOUNTAIN)
        {
            CampStatOnStage campStat_mou = InnManagerOnStage.Instance.CampStat_Mou;
            _autosaveData[dayCount - 1].campStatInfo_Mou.isError = false;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curDoubt = campStat_mou.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFame = campStat_mou.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Mou.curFameTier = (sbyte)campStat_mou.CurFameTier;
            _autosaveData[dayCount - 1].campStatInfo_Mou.deltaFame = campStat_mou.DeltaFame;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisit = campStat_mou.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalDeath = campStat_mou.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalBreakAway = campStat_mou.TotalBreakAway;
            _autosaveData[dayCount - 1].campStatInfo_Mou.sumIncomeOnDay = campStat_mou.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Mou.sumDirectIncome = campStat_mou.SumDirectIncome;
            // The per-grade visit counts are copied into a new array, so later changes on the
            // stage do not alter the saved slot.
            _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade = new int[campStat_mou.TotalVisitOfEachGrade.Length];
            for (int i = 0; i < campStat_mou.TotalVisitOfEachGrade.Length; ++i)
            {
                _autosaveData[dayCount - 1].campStatInfo_Mou.totalVisitOfEachGrade[i] = campStat_mou.TotalVisitOfEachGrade[i];
            }
        }
        else
        {
            CampStatOnStage campStat_sea = InnManagerOnStage.Instance.CampStat_Sea;
            _autosaveData[dayCount - 1].campStatInfo_Sea.isError = false;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curDoubt = campStat_sea.CurDoubt;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFame = campStat_sea.CurFameValue;
            _autosaveData[dayCount - 1].campStatInfo_Sea.curFameTier = (sbyte)campStat_sea.CurFameTier;
            _autosaveData[dayCount - 1].campStatInfo_Sea.deltaFame = campStat_sea.DeltaFame;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisit = campStat_sea.TotalVisit;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalDeath = campStat_sea.TotalDeath;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalBreakAway = campStat_sea.TotalBreakAway;
            _autosaveData[dayCount - 1].campStatInfo_Sea.sumIncomeOnDay = campStat_sea.SumAllIncome;
            _autosaveData[dayCount - 1].campStatInfo_Sea.sumDirectIncome = campStat_sea.SumDirectIncome;
            _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade = new int[campStat_sea.TotalVisitOfEachGrade.Length];
            for (int i = 0; i < campStat_sea.TotalVisitOfEachGrade.Length; ++i)
            {
                _autosaveData[dayCount - 1].campStatInfo_Sea.totalVisitOfEachGrade[i] = campStat_sea.TotalVisitOfEachGrade[i];
            }
        }
    }
    private List<SaveInfo_SupEffect> SaveInfo_SupEffects(List<SupportEffect> refSupEffects)
    {
        // Always returns a list, empty when refSupEffects is null, so saved effect fields are
        // never null.
        List<SaveInfo_SupEffect> resultFXs = new();
        if (refSupEffects != null)
        {
            for (int i = 0; i < refSupEffects.Count; ++i)
            {
                SaveInfo_SupEffect bufferFx = new()
                {
                    uName = refSupEffects[i].UName,
                    supEffectState = (int)refSupEffects[i].State,
                    curRemainedTurn = refSupEffects[i].RemainedTurn,
                    duration = refSupEffects[i].Duration,
                    genID = refSupEffects[i].GenID,
                    param = refSupEffects[i].Param,
                    strSupComments = refSupEffects[i].StrSupComments,
                };
                resultFXs.Add(bufferFx);
            }
        }
        return resultFXs;
    }
    private void SetSaveInfo_DBUnitStats(int dayCount)
    {
        List<RefInfoDB_UnitStat> refDBUnitStats = CharacterManager.Instance.RefInfoDB_UnitStats;
        // Allocates a new array on each save and copies fields one at a time from
        // CharacterManager's list.
        _autosaveData[dayCount - 1].refInfoDB_UnitStats = new RefInfoDB_UnitStat[refDBUnitStats.Count];
        for (int i = 0; i < refDBUnitStats.Count; ++i)
        {
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].spawnID = refDBUnitStats[i].spawnID;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].uName = refDBUnitStats[i].uName;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].stateForDB = refDBUnitStats[i].stateForDB;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].curDoubt = refDBUnitStats[i].curDoubt;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].state = refDBUnitStats[i].state;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].favorScore = refDBUnitStats[i].favorScore;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].clearedUnitHpnStep = refDBUnitStats[i].clearedUnitHpnStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType1 = refDBUnitStats[i].varUnitHpnType1;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType2 = refDBUnitStats[i].varUnitHpnType2;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].varUnitHpnType3 = refDBUnitStats[i].varUnitHpnType3;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].hasBattle = refDBUnitStats[i].hasBattle;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].spentGoldAtDay = refDBUnitStats[i].spentGoldAtDay;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].unlockPsStep = refDBUnitStats[i].unlockPsStep;
            _autosaveData[dayCount - 1].refInfoDB_UnitStats[i].intDeathType = refDBUnitStats[i].intDeathType;
        }
    }
    private void SetSaveInfo_UnitStats(int dayCount)
    {
        List<CharacterInStage> refCharacters = CharacterManager.Instance.Characters;
        // Reallocates when the array is missing or its length differs from the field's character
        // count; with the same count, elements are overwritten in place.
        if ((_autosaveData[dayCount - 1].curUnitStatsOnField?.Length ?? 0) != refCharacters.Count)
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField = new SaveInfo_UnitStat[refCharacters.Count];
        }
        for (int i = 0; i < refCharacters.Count; ++i)
        {
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].spawnID = refCharacters[i].SpawnID;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].uName = refCharacters[i].UName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].skinName = refCharacters[i].SkinName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].strName = refCharacters[i].StrName;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].strTitle = refCharacters[i].StrTitle;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curTilePosRow = refCharacters[i].TilePosition.row;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curTilePosLane = refCharacters[i].TilePosition.lane;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curState = (int)refCharacters[i].State;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].curDoubtInstant = refCharacters[i].CurDoubt;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].attrScore = refCharacters[i].AttrScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].favorScore = refCharacters[i].FavorScore;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].facilityIDToWant = refCharacters[i].FacilityIDToWant;
            // Support effects on the unit come from its ActionController and are converted the
            // same way as the inn's.
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].supFxInfosOnMe = SaveInfo_SupEffects(refCharacters[i].ActionController.SupFXsOnUnit);
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].markedQuestsUNameOnMe = refCharacters[i].ActionController.MarkedQuestsUNames;
            _autosaveData[dayCount - 1].curUnitStatsOnField[i].stuckLen = refCharacters[i].StuckLen;
        }
    }
    private void PrintTestLog(int curDay)
    {
        // Logs monthly goals for day 1 up to curDay, capped at the five slots; curDay 3 logs days
        // 1, 2 and 3.
        for (int i = 1; i <= 5; ++i)
        {
            if (i > curDay)
            {
                break;
            }

            PrintTestLog_MonthlyGoal(curDay, i);
        }
    }
    private void PrintTestLog_InnStat(int curDay, int refDay)
    {
        // Builds one log line for one slot; refDay is 1-based, like SaveStageData's dayCount.
        StageDailyRecordData weeklyRecord = _autosaveData[refDay - 1];
        string bufferStr;

        bufferStr = $"%%% [AutoSave][InnStat] ({curDay}일-{refDay}) |";
        for (int j = 0; j < weeklyRecord.workerInfos.Length; ++j)
        {
            bufferStr += $" Worker{weeklyRecord.workerInfos[j].workerType}: {(WorkerState)(weeklyRecord.workerInfos[j].workerState)} {weeklyRecord.workerInfos[j].remainedTurnToReturn}T |";
        }
        for (int j = 0; j < weeklyRecord.mSkillInfos.Length; ++j)
        {
            bufferStr += $" Worker{weeklyRecord.mSkillInfos[j].uName}: {(SkillState)(weeklyRecord.mSkillInfos[j].skillState)} {weeklyRecord.mSkillInfos[j].curRemainedTurnForCooldown}T |";
        }
        bufferStr += $" Gold {weeklyRecord.innStatInfo.curGold}";
        bufferStr += $" SE TickCount {weeklyRecord.innStatInfo.curSeTickCount}";
        bufferStr += $" DE TickCount {weeklyRecord.innStatInfo.curDeTickCount}";
        // D3 pads integers to three digits, so a doubt of 7 prints as 007; the D2 and D4 formats
        // below pad the same way.
        bufferStr += $" 산악도시 의심[{weeklyRecord.campStatInfo_Mou.curDoubt:D3}] ";
        bufferStr += $"명성[{weeklyRecord.campStatInfo_Mou.curFame:D3}/{(FameTier)weeklyRecord.campStatInfo_Mou.curFameTier}/{weeklyRecord.campStatInfo_Mou.deltaFame}] ";
        bufferStr += $"누적 방문/사망/이탈[{weeklyRecord.campStatInfo_Mou.totalVisit:D2}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Mou.totalDeath:D2}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Mou.totalBreakAway:D2}] ";
        bufferStr += $"누적 숙소/숙소외 수입[{weeklyRecord.campStatInfo_Mou.sumIncomeOnDay:D4}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Mou.sumDirectIncome:D4}]";
        bufferStr += $" 항구도시 의심[{weeklyRecord.campStatInfo_Sea.curDoubt:D3}] ";
        bufferStr += $"명성[{weeklyRecord.campStatInfo_Sea.curFame:D3}/{(FameTier)weeklyRecord.campStatInfo_Sea.curFameTier}/{weeklyRecord.campStatInfo_Sea.deltaFame}] ";
        bufferStr += $"누적 방문/사망/이탈[{weeklyRecord.campStatInfo_Sea.totalVisit:D2}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Sea.totalDeath:D2}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Sea.totalBreakAway:D2}] ";
        bufferStr += $"누적 숙소/숙소외 수입[{weeklyRecord.campStatInfo_Sea.sumIncomeOnDay:D4}";
        bufferStr += $"/{weeklyRecord.campStatInfo_Sea.sumDirectIncome:D4}]";
        UnityEngine.Debug.Log(bufferStr);
    }
    private void PrintTestLog_UnitStat(int curDay, int refDay)
    {
        SaveInfo_UnitStat[] bufferUnitStats = _autosaveData[refDay - 1].curUnitStatsOnField;
        for (int i = 0; i < bufferUnitStats.Length; ++i)
        {
            // One line per saved unit, with its index padded to two digits and its tile row and
            // lane.
            UnityEngine.Debug.Log($"%%% [AutoSave][UnitStat] ({curDay}일-{refDay}) | Unit{i:D2} | {bufferUnitStats[i].strName} ({bufferUnitStats[i].curTilePosRow}, {bufferUnitStats[i].curTilePosLane})");
        }
    }
    private void PrintTestLog_SpawnInfo(int curDay, int refDay, CampType camp)
    {
        StageDailyRecordData weeklyRecord = _autosaveData[refDay - 1];
        string[] refSpawnInfos = camp == CampType.MOUNTAIN ? weeklyRecord.spawnIds_forest.spawnIds : weeklyRecord.spawnIds_seaside.spawnIds;
        string bufferStr;
        bufferStr = $"%%% [AutoSave][SpwanInfo] ({curDay}일-{refDay}) | {camp} |";
        for (int j = 0; j < refSpawnInfos.Length; ++j)
        {
            // Entries equal to "" are left out. The turn label is 1-based and two digits wide, so
            // index 0 prints as [01T].
            if (refSpawnInfos[j] == "") continue;
            bufferStr += $" [{j + 1:D2}T] {refSpawnInfos[j]}";
        }
        UnityEngine.Debug.Log(bufferStr);
    }
    private void PrintTestLog_MonthlyGoal(int curDay, int refDay)
    {
        SaveInfo_MonthlyGoal[] refMonGoalInfos = _autosaveData[refDay - 1].mgInfos;
        string bufferStr;
        bufferStr = $"%%% [AutoSave][MonthlyGoals] ({curDay}일-{refDay}) | ";
        for (int i = 0; i < refMonGoalInfos.Length; ++i)
        {
            string resultMgState;
            string resultMgCondSucceed;

            // Only IN_PROGRESS, RESULT and DONE get a label, and any other stored value gives an
            // empty label. Condition states other than FAILED and SUCCESS print "?".
            switch ((MgState)refMonGoalInfos[i].mgState)
            {
                case MgState.IN_PROGRESS:
                    resultMgState = "미정";
                    break;
                case MgState.RESULT:
                    resultMgState = "예정";
                    break;
                case MgState.DONE:
                    resultMgState = "확정";
                    break;
                default:
                    resultMgState = "";
                    break;
            }

            switch ((MgCondState)refMonGoalInfos[i].mgCondState)
            {
                case MgCondState.FAILED:
                    resultMgCondSucceed = "F";
                    break;
                case MgCondState.SUCCESS:
                    resultMgCondSucceed = "S";
                    break;
                default:
                    resultMgCondSucceed = "?";
                    break;
            }

            // Each goal appears as uid_value(labelCondition), followed by " /".
            bufferStr += $" {refMonGoalInfos[i].uid}_{refMonGoalInfos[i].mgCond_curValue}({resultMgState}{resultMgCondSucceed}) /";
        }
        UnityEngine.Debug.Log(bufferStr);
    }
}
