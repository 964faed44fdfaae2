/*
 * Keeps the stage's list of characters and coordinates them. Each frame it advances every
 * character's timers. In the move phase it sorts the characters and works out their paths camp by
 * camp, retrying when a group's results disagree. It detects a battle when both camps have
 * characters ready to enter, decides which visitors get rooms when vacancies run short, and
 * answers queries about characters staying at the inn. When characters are removed with recording
 * on, it stores a snapshot of each, keyed by spawn ID, which RefInfoDB_UnitStats exposes and a
 * quick load rebuilds. Stage state is read through properties that switch between the free-mode
 * and normal stage managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager : MonoBehaviour {

    // Singleton
    private static CharacterManager _instance = null;
    /// <summary>
    /// Nothing in this class assigns _instance except this getter, so the first access creates a
    /// GameObject named ~CharacterManager with this component attached, and later accesses reuse
    /// that component.
    /// </summary>
    public static CharacterManager Instance {
        get {
            if (_instance == null) {
                var tempManager = new GameObject("~CharacterManager");
                _instance = tempManager.AddComponent<CharacterManager>();
            }
            return _instance;
        }
    }

    private void Start() {
        Init();
    }
    public void Init() {

    }

    #region 캐릭터 목록
    /// <summary>
    /// Written only by CheckOccurringBattle, which recomputes it from the ready-to-enter
    /// characters, and by SetBeInBattleExceptionForStoryEvent, which forces it on.
    /// </summary>
    public bool BeInBattle {
        get { return _beInBattle; }
    }
    private bool _beInBattle = false;
    private bool _beInMove = false;

    public List<CharacterInStage> Characters {
        get { return _characters; }
    }
    private List<CharacterInStage> _characters = new List<CharacterInStage>();

    /// <summary>
    /// The loop uses an index and re-reads Count on every pass, and it skips null entries, so a
    /// destroyed or missing character never gets UpdateByTime. Each live entry receives the same
    /// frame delta.
    /// </summary>
    public void Update() {
        for(int i = 0; i < _characters.Count; ++i) {
            CharacterInStage inStage = _characters[i];
            if (inStage == null) {
                continue;
            }
            inStage.UpdateByTime(Time.deltaTime);
        }

    }
    public void AddCharacter(CharacterInStage character) {
        _characters.Add(character);
    }
    /// <summary>
    /// When the flag is set, the snapshot is recorded before the character leaves the list, because
    /// RecordWhenDestroyCharInThisStage reads the character's current state. A spawn ID that was
    /// already recorded is logged and not stored a second time.
    /// </summary>
    public void RemoveCharacter(CharacterInStage character, bool isAddedDepartureCount = false) {
        if (isAddedDepartureCount)
            RecordWhenDestroyCharInThisStage(character);

        _characters.Remove(character);
    }

    private bool _hasBeenCalled = false;

    /// <summary>
    /// Entry for a normal move phase. The characters are sorted first, so path calculation visits
    /// them in priority order, and reserved support effects stay untouched.
    /// </summary>
    public void CalculatePathOnEnterMovePhase() {
        SortCharactersForMove();

        CalculatePathAtMovePhase(false);
    }
    /// <summary>
    /// Same flow as CalculatePathOnEnterMovePhase, but reserved support effects that come from
    /// row-targeting move skills are withdrawn before each path is calculated again.
    /// </summary>
    public void ReCalculatePathForMoveSkill() {
        SortCharactersForMove();

        CalculatePathAtMovePhase(true);
    }
    /// <summary>
    /// Runs once for each camp code from MOUNTAIN to SEASIDE. charCountOnCamp counts only the
    /// grouped, alive characters. When it is zero, originCamp stays NONE and needsTryAgain is
    /// false, so the camp gets a single pass with no tallying. Otherwise the results are tallied
    /// after each pass, and the pass repeats with tryCount 1, or 2 when only the STOP results are
    /// mixed, until no result type is split. The loop ends only when a pass produces no split
    /// result.
    /// </summary>
    private void CalculatePathAtMovePhase(bool needsCancelReservedSupFX) {
        for(int campCode = (int)CampType.MOUNTAIN; campCode <= (int)CampType.SEASIDE; ++campCode) {
            int countEnter = 0;
            int countStop = 0;
            int countMoveFail = 0;
            byte preMoveResult = (byte)MoveResultType.NONE;
            byte tryCount = 0;

            // FindAll returns a list rather than null, so the ?. and ?? fallback only apply if
            // that library behaviour changes.
            int charCountOnCamp = _characters.FindAll(x => x.IsInGroup && x.State == CharStateInStage.Alive && (int)x.Camp == campCode)?.Count ?? 0;
            CampType originCamp = charCountOnCamp > 0 ? (CampType)campCode : CampType.NONE;
            bool needsTryAgain = charCountOnCamp > 0;

            bool needsTryAgainAfterCorrection = true;
            while (needsTryAgainAfterCorrection) {
                // On a retry the camp's per-tile character information is reset first, so the new
                // paths are not judged against the claims left by the previous pass.
                if (tryCount > 0) { // 다시시도 시에는 모든 타일의 끝 칸에 특정캐릭터에 대한 정보를 리셋.
                    RefTileMap.ResetCharactersOnTiles(originCamp);
                }

                List<CharacterInStage> targetChars = _characters.FindAll(x => (int)x.Camp == campCode);
                foreach(CharacterInStage character in targetChars) {
                    // Characters flagged IsUseless and characters in the Staying state take no
                    // part in move-phase pathing.
                    if (character == null || character.IsUseless || character.State == CharStateInStage.Staying)
                        continue;

                    if (tryCount > 0 && character.Camp != originCamp)
                        continue;

                    // Matching effects are gathered into a separate list and removed afterwards,
                    // so SupFXsOnUnit is not changed while the foreach is still walking it. Each
                    // effect is shown once before the whole batch is removed.
                    if (needsCancelReservedSupFX) { // 이동 스킬에 따른 대상(TargetSkillRow) 서포트 이펙트 제거.
                        if ( character.ActionController.SupFXsOnUnit?.Count > 0 ) {
                            List<SupportEffect> removeSupEffects = new List<SupportEffect>();
                            foreach (SupportEffect supEffect in character.ActionController.SupFXsOnUnit) {
                                if (supEffect.State == SupFxState.RESERVED
                                    && SkillManager.Instance.MoveSkills.Exists(x => x.UName == supEffect.RefSkillUName
                                                                            && x.TargetType == MSkillTargetType.ROW)) {
                                    character.ShowingBeforeRemovingSupEffect(supEffect);
                                    removeSupEffects.Add(supEffect);
                                }
                            }
                            character.ActionController.RemoveSupEffects(removeSupEffects);
                        }
                    }

                    // The tryCount is passed to the controller, so on a retry it can pick a
                    // different rule (1 or 2). The result comes back as a byte and is cast back to
                    // MoveResultType for the tally.
                    preMoveResult = character.ActionController.CalculatePath(tryCount);
                    // Every character of the camp that was processed is tallied, including ones
                    // outside a group. Only grouped, alive characters make up charCountOnCamp,
                    // though.
                    if(originCamp != CampType.NONE) {
                        switch ((MoveResultType)preMoveResult) {
                            case MoveResultType.ARRIVED:
                                countEnter++;
                                break;
                            case MoveResultType.STOP:
                                countStop++;
                                break;
                            case MoveResultType.MOVE_FAIL:
                                countMoveFail++;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // 부대원의 이동결과가 모두 동일하지 않을 시(한명이라도 다른 결과가 나왔을 시)에만 다시시도함.
                if(!needsTryAgain) {
                    needsTryAgainAfterCorrection = false;
                    tryCount = 0;
                } else {
                    bool isSpecialSup_StandSameTileNext = false;
                    // The checks run in order, so a split in ARRIVED wins. Example with 3 group
                    // members: 2 ARRIVED and 1 STOP gives countEnter 2 < 3, so tryCount is 1. With
                    // 0 ARRIVED, 1 STOP and 2 MOVE_FAIL, countStop 1 < 3 gives tryCount 2. With
                    // all 3 STOP, no branch matches, so the loop ends.
                    if (countEnter > 0 && countEnter < charCountOnCamp) { // 이동한 개체가 1개 이상, 부대원 수보다 작을 경우
                        isSpecialSup_StandSameTileNext = false;
                    } else if (countStop > 0 && countStop < charCountOnCamp) {
                        isSpecialSup_StandSameTileNext = true;
                    } else if (countMoveFail > 0 && countMoveFail < charCountOnCamp) { // 이동실패한 개체가 1개 이상, 부대원 수보다 작을 경우 (부대원의 결과가 서로 일치하지 않을 경우)
                        isSpecialSup_StandSameTileNext = false;
                    } else {
                        needsTryAgainAfterCorrection = false;
                        needsTryAgain = false;
                        tryCount = 0;
                    }

                    // Counters are cleared so the next pass tallies from zero. After the final
                    // else this line still sets tryCount, but the while condition is already
                    // false, so that value goes unused.
                    countEnter = 0; countStop = 0; countMoveFail = 0; tryCount = isSpecialSup_StandSameTileNext ? (byte)2 : (byte)1;
                }
            }
        }
    }

    /// <summary>
    /// Characters with a U_ENTER1ST support effect come first, then higher rows, then lower lanes.
    /// For example, A at row 3 lane 1 and B at row 3 lane 0 put B first. A row 4 character comes
    /// before both. The comparer reads ActionController.SupFXsOnUnit directly, so it needs every
    /// listed character and that list to be non-null. List.Sort is not stable, so equal keys may
    /// swap.
    /// </summary>
    private void SortCharactersForMove() {
        _characters.Sort((charA, charB) => {
            bool aEntersFirst = charA.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ENTER1ST);
            bool bEntersFirst = charB.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ENTER1ST);
            if (aEntersFirst && !bEntersFirst) return -1;
            if (!aEntersFirst && bEntersFirst) return 1;

            if (charA.TilePosition.row > charB.TilePosition.row) return -1;
            if (charA.TilePosition.row < charB.TilePosition.row) return 1;
            if (charA.TilePosition.lane > charB.TilePosition.lane) return 1;
            if (charA.TilePosition.lane < charB.TilePosition.lane) return -1;
            return 0;
        });
    }

    /// <summary>
    /// Works on a FindAll snapshot of the characters with ReadyToCheckOut set. It walks that
    /// snapshot from the end and removes each entry from the snapshot only; _characters itself is
    /// left to CheckOut.
    /// </summary>
    public void ApplyCheckoutAll() {
        List<CharacterInStage> targetChars = _characters.FindAll(x => x.ReadyToCheckOut);
        if(targetChars == null || targetChars.Count == 0) {
            return;
        }
        int counter = targetChars.Count;
        while(counter > 0) {
            counter--;
            CharacterInStage characters = targetChars[counter];
            if(characters != null) {
                characters.CheckOut();
                targetChars.Remove(characters);
            }
        }
    }

    /// <summary>
    /// Walking from the end keeps the remaining indices valid should Destroy take the character out
    /// of _characters. Null entries are skipped.
    /// </summary>
    public void DestroyAllCharacters() {
        int counter = _characters.Count;
        while(counter > 0) {
            counter--;
            CharacterInStage characters = _characters[counter];
            if(characters != null) {
                characters.Destroy();
            }
        }
    }

    /// <summary>
    /// Builds a new list on every access, so callers can change it without touching _characters.
    /// </summary>
    public List<CharacterInStage> GetBattleReadyCharacters {
        get {
            List<CharacterInStage> charsForBattle = new List<CharacterInStage>();
            foreach (CharacterInStage c in _characters) {
                if (c.ReadyToEnter) charsForBattle.Add(c);
            }

            return charsForBattle;
        }
    }

    /// <summary>
    /// Returns the first character whose row, lane and camp all match the tile, or null when the
    /// tile is empty.
    /// </summary>
    public CharacterInStage GetCharacterOnTile(Tile tile) {
        foreach (CharacterInStage c in _characters) {
            if (c.TilePosition.row == tile.tilePos.row
                && c.TilePosition.lane == tile.tilePos.lane
                && c.Camp == tile.camp) {
                return c;
            }
        }

        return null;
    }

    /// <summary>
    /// The match uses the skill tile's CloseTileRow and camp. Lane is ignored, so every character
    /// in that row of the camp is returned.
    /// </summary>
    public List<CharacterInStage> GetCharactersOnRow(SkillTile sTile) {
        return _characters.FindAll(c => c.TilePosition.row == sTile.CloseTileRow && c.Camp == sTile.Camp);
    }

    /// <summary>
    /// While a battle is flagged this always answers false. Otherwise it reports whether a
    /// ready-to-enter character has the given UName.
    /// </summary>
    public bool HasReadyToEnterWithoutBattle(string uName) {
        bool r = _characters.Exists(x => x.ReadyToEnter && x.UName == uName);

        if (BeInBattle == false) return r;
        return false;
    }
    /// <summary>
    /// If both camps have ready-to-enter characters, that is a battle, so the answer is false for
    /// any camp. If only MOUNTAIN is ready, then MOUNTAIN gives true and SEASIDE gives false. Camps
    /// other than these two always give false.
    /// </summary>
    public bool HasReadyToEnterWithoutBattle(CampType camp) {
        bool mt = _characters.Exists(x => x.ReadyToEnter == true && x.Camp == CampType.MOUNTAIN);
        bool sd = _characters.Exists(x => x.ReadyToEnter == true && x.Camp == CampType.SEASIDE);

        if (mt && sd) return false;

        switch (camp) {
            case CampType.MOUNTAIN: return mt;
            case CampType.SEASIDE: return sd;

            default: return false;
        }
    }

    /// <summary>
    /// The flag holds only until the next CheckOccurringBattle call, which overwrites it from the
    /// current characters.
    /// </summary>
    public void SetBeInBattleExceptionForStoryEvent() {
        _beInBattle = true;
    }
    /// <summary>
    /// A battle exists exactly when both camps have at least one character ready to enter. In
    /// tutorial stages, the current week code picks a story event to fire. After that, the
    /// path-recalculation callback runs every time, and the win rate is computed only when a battle
    /// exists. The returned value is the new battle flag.
    /// </summary>
    public bool CheckOccurringBattle(bool isJustOnEnter = true, bool isByReserveSkill = false) {
        bool mt = _characters.Exists(x => x.ReadyToEnter == true && x.Camp == CampType.MOUNTAIN);
        bool sd = _characters.Exists(x => x.ReadyToEnter == true && x.Camp == CampType.SEASIDE);
        _beInBattle = (mt && sd);

        if (NeedsTutorial) { // if first tutorial stage
            // Simplifies to isJustOnEnter || isByReserveSkill: an ordinary entry check, or a later
            // check triggered by a reserve skill.
            bool isBattleOnReserveTime = isJustOnEnter || (!isJustOnEnter && isByReserveSkill);
            switch (RecordDataManager.Instance.CurWeekCode) {
                case "theme01_stage01":
                    // This case ignores isJustOnEnter. It needs the Move phase and picks one of
                    // two events depending on whether a reserve skill caused the battle.
                    if (_beInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move) {
                        if (isByReserveSkill)
                            InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t11a");
                        else
                            InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t11b");
                    }
                    break;
                case "theme01_stage02":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1a");
                    break;

                case "theme03_stage01":
                    // The event needs at least one ready-to-enter character marked for no battle,
                    // on top of a battle happening at reserve time.
                    bool hasNoBattleParycombat01 = _characters.Exists(x => x.ReadyToEnter && x.HasMarkedForNoBattle);
                    if (_beInBattle && hasNoBattleParycombat01 && isBattleOnReserveTime)
                        InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_05a1");
                    break;
                case "theme04_stage04":
                    bool hasNoBattleParycombat04 = _characters.Exists(x => x.ReadyToEnter && x.HasMarkedForNoBattle);
                    if (_beInBattle && hasNoBattleParycombat04 && isBattleOnReserveTime)
                        InnEventManager.Instance.ApplyInnEventsOnStage("w16_stage_03f0");
                    break;

                case "theme05_stage01":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek17();
                    break;
                case "theme05_stage02":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek18();
                    break;
                case "theme05_stage03":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek19();
                    break;
                case "theme05_stage04":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek20();
                    break;

                case "theme07_stage04":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek28();
                    break;

                case "theme08_stage03":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek31();
                    break;
                case "theme08_stage04":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek32();
                    break;

                case "theme09_stage03":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek35();
                    break;
                case "theme09_stage04":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek36();
                    break;

                case "theme10_stage01":
                    if (_beInBattle && isBattleOnReserveTime)
                        InnEventManager.Instance.ShowEventToAlertBattleOnWeek37();
                    break;

                default:
                    break;
            }
        }

        OnCalculateAllPathOfChars?.Invoke();
        if (_beInBattle) BattleManager.Instance.CalculateWinRateWithoutBattleSkill();
        return _beInBattle;
    }
    /// <summary>
    /// Invoked on each CheckOccurringBattle call, whatever its result, and before the win-rate
    /// calculation.
    /// </summary>
    public System.Action OnCalculateAllPathOfChars;

    /// <summary>
    /// Slot 0 sums CurCombatPower and slot 1 sums MaxHp over the camp's ready-to-enter characters.
    /// Slot 2 is never written and stays 0.
    /// </summary>
    public int[] GetEnteringCharacterStat(CampType campType) {
        int[] charStat = new int[3];
        foreach (CharacterInStage c in _characters) {
            if (c.ReadyToEnter && c.Camp == campType) {
                charStat[0] += c.CurCombatPower;
                charStat[1] += c.MaxHp;
            }
        }
        return charStat;
    }

    public int GetEnteringCharacterCount(CampType campType) {
        int countForWinRate = 0;
        foreach (CharacterInStage c in _characters) {
            if (c.ReadyToEnter && c.Camp == campType) {
                countForWinRate++;
            }
        }
        return countForWinRate;
    }

    /// <summary>
    /// Candidates are ranked by Grade plus a story priority, highest first. The reordered list is
    /// local, so the caller's list order is unchanged. Top suite guests take the suite vacancies,
    /// and overflow suite guests compete with common guests for common rooms. Anyone outside the
    /// accepted window gets SetRejectedInn(true). Only the camp of the highest-ranked candidate is
    /// used to count vacancies.
    /// </summary>
    public void PickVisitorsForVacancy(List<CharacterInStage> candidates) {// 막상 들어가려는데 빈 방이 없을 경우 거절 실행.
        if (candidates == null || candidates.Count == 0) {
            return;
        }
        candidates = candidates.OrderByDescending(x => x.Grade + InnEventManager.Instance.GetPriorityForPickVisitorsOnStory(x.UName)).ToList();
        List<CharacterInStage> chIsSuiteGuests = candidates.FindAll(x => x.WantSuite);
        List<CharacterInStage> chIsCommonGuests = candidates.FindAll(x => !x.WantSuite);

        int vacancySuite;
        int vacancyCommon;
        int countSuiteGuest = 0;
        CampType originCamp = candidates[0].Camp;
        (int, int) specVacancyInfo = InnEventManager.Instance.GetSpecCountVacancyBySpecaiGuest(candidates);
        vacancySuite = specVacancyInfo.Item1;
        vacancyCommon = specVacancyInfo.Item2;
        if (vacancySuite == -1) vacancySuite = InnManagerOnStage.Instance.CountVacancy_Suite(originCamp);
        if (vacancyCommon == -1) vacancyCommon = InnManagerOnStage.Instance.CountVacancy_Common(originCamp);
        // Suite guests beyond the suite vacancies need common rooms. For example, 4 suite guests
        // with 2 suite vacancies leave 2 overflow; the value is clamped so it never drops below 0.
        countSuiteGuest = chIsSuiteGuests.Count - vacancySuite;
        countSuiteGuest = countSuiteGuest < 0 ? 0 : countSuiteGuest;

        // Returns early when everyone fits. With 2 suite and 3 common vacancies, 4 suite guests
        // and 1 common guest give 2 + 1 = 3 ≤ 3, so nobody is rejected.
        if (chIsSuiteGuests.Count == 0) {
            if (vacancyCommon >= chIsCommonGuests.Count) {
                return;
            }
        } else {
            if (countSuiteGuest + chIsCommonGuests.Count <= vacancyCommon) {
                return;
            }
        }

        bool needsChkGroupTypeVisitors = false;
        bool needsInit = false;
        // Holds the UIDs of the suite guests admitted by rank. When there are fewer suite guests
        // than vacancies, the unfilled slots keep the value 0.
        int[] allowedIDs = new int[vacancySuite];

        if (vacancySuite > 0 ) {
            for(int i = 0; i < vacancySuite; ++i) {
                if (i >= chIsSuiteGuests.Count) break;
                allowedIDs[i] = chIsSuiteGuests[i].UID;
                if (needsInit == false && chIsSuiteGuests[i].IsInGroup) needsInit = true;
            }
        }

        // The window starts at the number of common vacancies. Each admitted suite guest widens it
        // by one, because that guest does not use a common room. A grouped candidate at or beyond
        // the window edge means a group would be split.
        int globalPos = vacancyCommon;
        for(int i = 0; i < candidates.Count; ++i) {
            if (Array.Exists(allowedIDs, x => x == candidates[i].UID)) {
                globalPos++;
            } else if (i >= globalPos && candidates[i].IsInGroup) {
                needsChkGroupTypeVisitors = true;
                break;
            }
        }

        // (방 비었다고 받아들이다가 파티 인원수 맞추지 못하고 되돌려보내는 경우 방지.)
        // 손님수보다 빈방갯수가 많은 경우...
        // 그룹손님이 있다면 그룹 통째로 아웃.
        // 받을 것이 정해진 후에는 isInGroup을 체크하지 않고 그냥 무조건 차내버림.
        if (needsInit && needsChkGroupTypeVisitors) {
            allowedIDs = new int[vacancySuite];
            for(int i = 0; i < vacancySuite; ++i) {
                if (i >= chIsSuiteGuests.Count) break;
                if (!chIsSuiteGuests[i].IsInGroup)
                    allowedIDs[i] = chIsSuiteGuests[i].UID;
            }
        }

        // 긍정이 받아들여진 구간 외부에 있는 손님은 거절처리.
        // 부정손님의 경우는 여관 내부의 순위순으로 정렬한 뒤 거절처리.
        // 그룹손님의 경우는 긍부정으로 우선 파악하지 못하므로 무조건 거절하는 방식으로 처리.
        globalPos = vacancyCommon;
        // Worked example with vacancyCommon 2, vacancySuite 1 and ranked [S1 suite, C1, C2, C3],
        // none grouped. S1 is allowed, so the window becomes 3. C1 (index 1) and C2 (index 2) fall
        // inside and are kept. C3 (index 3) falls outside and is rejected.
        for (int i = 0; i < candidates.Count; ++i) {
            if (Array.Exists(allowedIDs, x => x == candidates[i].UID)) {
                globalPos++;
            } else if (i < globalPos) {
                // Inside the window, a grouped candidate is rejected only when splitting was
                // detected. The window then grows by one, so the freed slot passes to the next
                // candidate.
                if (needsChkGroupTypeVisitors && candidates[i].IsInGroup) {
                    candidates[i].SetRejectedInn(true);
                    globalPos++;
                }
            } else {
                candidates[i].SetRejectedInn(true);
            }
        }
    }

    /// <summary>
    /// Resets the once-only guard used by PreMovingIsOver and rebuilds the pre-move list.
    /// isNeedForPerfect is assigned false, so no character enters _charactersInPreMove and each
    /// controller is told it needs no pre-move.
    /// </summary>
    public void SetupPreMoveCharacterList() {
        _preMoveIsOver = false;
        _charactersInPreMove.Clear();
        foreach(CharacterInStage c in _characters) {
            bool isNeedForPerfect = false; // 손님 등장일 경우 등 그 외 상황 포함
            if (isNeedForPerfect) _charactersInPreMove.Add(c);
            c.ActionController.SetPreMoveNecessity(isNeedForPerfect);
        }
    }
    private bool _preMoveIsOver = false;
    public List<CharacterInStage> CharactersInPreMove {
        get { return _charactersInPreMove; }
    }
    private List<CharacterInStage> _charactersInPreMove = new List<CharacterInStage>();

    /// <summary>
    /// The guard makes this run only once between calls to SetupPreMoveCharacterList. It stops the
    /// moving sound and starts the move of every character not in the pre-move list. Except yields
    /// distinct elements, so a duplicated list entry moves once.
    /// </summary>
    public void PreMovingIsOver(PeriodOfDay thisPeriod) {
        if(!_preMoveIsOver) {
            SoundManager.Instance.StopMovingSound();
            _preMoveIsOver = true;
            IEnumerable<CharacterInStage> charactersForUI = _characters.Except(_charactersInPreMove);
            foreach (CharacterInStage c in charactersForUI) {
                c.ActionController.Move(thisPeriod, false);
            }
        }
    }
    #endregion 캐릭터 목록





    #region 체류 캐릭터 목록
    /// <summary>
    /// A fresh filtered list on each access: the characters whose state is Staying and whose
    /// NoStayType is STAY. Callers that use it several times each get a new snapshot.
    /// </summary>
    private List<CharacterInStage> _stayingCharacters {
        get {
            return _characters.FindAll(x => x.State == CharStateInStage.Staying && x.NoStayType == NoStayType.STAY);
        }
    }

    /// <summary>
    /// isUName chooses whether the string is compared against UName or against SpawnID.
    /// </summary>
    public bool HasStayingCharacter(string spawnIDorUName, bool isUName) {
        if(!isUName) {
            return _stayingCharacters.Exists(x => x.SpawnID == spawnIDorUName);
        } else {
            return _stayingCharacters.Exists(x => x.UName == spawnIDorUName);
        }
    }
    public bool HasStayingCharacters {
        get {
            return _stayingCharacters.Count > 0;
        }
    }
    public bool HasStayingCharacters_Camp(CampType targetCamp) {
        return _stayingCharacters.Count(x => x.Camp == targetCamp) > 0;
    }
    /// <summary>
    /// True when the camp has at least criterion staying characters, so a criterion of 0 is always
    /// true.
    /// </summary>
    public bool HasStayingCharactersMore_Camp(CampType targetCamp, int criterion) {
        return _stayingCharacters.Count(x => x.Camp == targetCamp) >= criterion;
    }

    /// <summary>
    /// Passes the current period as an int to ask each character whether it used a facility tile in
    /// that period.
    /// </summary>
    public List<CharacterInStage> GetCharactersUsedFacilOnThisPeriod(CampType targetCamp) {
        return _stayingCharacters.FindAll(x => x.UsedFacilTile((int)CurPeriod) && x.Camp == targetCamp);
    }

    /// <summary>오늘 체크인하지 않은 손님 중, 매개인자인 객실 타일 위치에 체크인 한 손님들 목록</summary>
    public List<CharacterInStage> GetCharactersStayedRoomOnThisPeriodExceptCheckIn(CampType targetCamp) {
        return _stayingCharacters.FindAll(x => x.StayedRoomTile((int)CurPeriod) && x.Camp == targetCamp);
    }
    /// <summary>어제 체크인한 손님 중, 매개인자인 객실 타일 위치에 체크인했던 손님들 목록</summary>
    public List<CharacterInStage> GetCharactersStayedRoomOnPrevPeriod(CampType targetCamp, sbyte roomPos) {
        if (CurPeriod == PeriodOfDay.MORNING) return null;
        return _stayingCharacters.FindAll(x => !x.UsedFacilTile((int)CurPeriod - 1) && x.Camp == targetCamp && x.ChkInRoomPos == roomPos);
    }

    public bool HasUsedFacilTileOnCurPeriod(CampType refCamp) {
        return _stayingCharacters?.Exists(x => x.Camp == refCamp && x.UsedFacilTile((int)CurPeriod)) == true;
    }
    /// <summary>
    /// Only MOUNTAIN and SEASIDE are checked, and SEASIDE is evaluated only if MOUNTAIN gives
    /// false.
    /// </summary>
    public bool HasUsedFacilTileOnCurPeriod_AnyCamp => HasUsedFacilTileOnCurPeriod(CampType.MOUNTAIN) || HasUsedFacilTileOnCurPeriod(CampType.SEASIDE);

    public bool HasStayedRoomTileOnCurPeriod(CampType refCamp) {
        return _stayingCharacters?.Exists(x => x.Camp == refCamp && x.StayedRoomTile((int)CurPeriod)) == true;
    }
    public bool HasStayedRoomTileOnCurPeriod_AnyCamp => HasStayedRoomTileOnCurPeriod(CampType.MOUNTAIN) || HasStayedRoomTileOnCurPeriod(CampType.SEASIDE);

    /// <summary>
    /// Keeps the camp's staying characters whose facility position for the current period equals
    /// pos.
    /// </summary>
    public List<CharacterInStage> FindUsedFacilityOnCurPeriod(CampType refCamp, sbyte pos) {
        return _stayingCharacters.FindAll(x => x.Camp == refCamp && x.FindFacilPos((int)CurPeriod) == pos);
    }

    /// <summary> 오늘 체류하고 있는 캐릭터들을 시간대별로 이용한 시설을 등록하고 체류 버튼을 활성화합니다. </summary>
    public void RegisterUsingFacilitiesByStayingUnit() {
        InnManagerOnStage.Instance.AniseEventCon.SetCountInfosBeforeActiveAniseEffectForShowCountUI();
        var listCharsForStay = _stayingCharacters;
        listCharsForStay = listCharsForStay?.OrderByDescending(x => x.Grade).ToList();
        for(int i = 0; i < listCharsForStay.Count; ++i) {
            if(!StageView.Instance.IsFreeMode && CurPeriod == PeriodOfDay.MORNING && InnEventManager.Instance.IsMultiStayGuestAtTodayOnStage(listCharsForStay[i].UName, 1)) {
                UnityEngine.Debug.Log($"### 체류 중 테스트 - MORNING : {listCharsForStay[i].CharName} - {listCharsForStay[i].ChkInRoomPos}");
                InnManagerOnStage.Instance.ReCheckInForMultipleStay(listCharsForStay[i]);
                listCharsForStay[i].ActionController.ReCheckInn();
            } else if(listCharsForStay[i].NoStayType == NoStayType.STAY) { // 오늘 체크인하지 않은 손님의 경우는 여기에서 곧바로 체크인하는 것이 아니라, 해당 손님이 생성되는 시점에 체크인하도록 함 - 밤 이벤트 등에 의해 현재 덜 초기화됨
                InnManagerOnStage.Instance.RegisterUsingFacilityWhenStaying(listCharsForStay[i]);
            }
        }
    }

    /// <summary>
    /// Returns the first staying character with that spawn ID, or null.
    /// </summary>
    public CharacterInStage FindVisitorInStaying(string spawnID) {
        return _stayingCharacters.Find(x => x.SpawnID == spawnID);
    }
    public List<CharacterInStage> FindVisitorsInStayingCurPeriod() {
        return _stayingCharacters.FindAll(x => x.CheckInPeriod == CurPeriod);
    }

    /// <summary>
    /// Finds every character whose controller's marked quests contain refQuest (compared with ==)
    /// and asks each controller to remove it. An empty result returns without doing anything.
    /// </summary>
    public void RemoveMarkedQuestFromRelatedCharacters(Quest refQuest) {
        List<CharacterInStage> charactersHasQuest = _characters.FindAll(x => x.ActionController.MarkedQuestsOnUnit.Exists(y => y == refQuest));
        if(charactersHasQuest == null || charactersHasQuest.Count == 0) {
            return;
        }
        for(int i = 0; i < charactersHasQuest.Count; ++i) {
            charactersHasQuest[i].ActionController.RemoveMakredQuest(refQuest);
        }
    }

    #endregion 체류 캐릭터 목록




    #region
    /// <summary>
    /// Both properties build a new list on every access. CurCharactersOnField keeps only Alive
    /// characters, while CharactersInRow matches camp and row whatever the state.
    /// </summary>
    public List<CharacterInStage> CurCharactersOnField => _characters.FindAll(x => x.State == CharStateInStage.Alive);
    public List<CharacterInStage> CharactersInRow(CampType camp, int tileRow) => _characters.FindAll(x => x.Camp == camp && x.TilePosition.row == tileRow);
    #endregion




    #region 보냄 >> DB 체류유닛 정보 (스테이지 퇴장 / 고대기록에서 체류유닛 입출 시)
    /// <summary>
    /// Copies the stored snapshots into a new list. Dictionary enumeration order is not guaranteed,
    /// so callers should not rely on the order.
    /// </summary>
    public List<RefInfoDB_UnitStat> RefInfoDB_UnitStats => _dictRefCharInfoForDB.Values.ToList();
    private Dictionary<string, RefInfoDB_UnitStat> _dictRefCharInfoForDB = new Dictionary<string, RefInfoDB_UnitStat>();

    /// <summary>
    /// Replaces every stored snapshot with one read from the chosen day's save: the autosave in
    /// free mode, otherwise the quick-load record. Each entry is copied field by field into a new
    /// object keyed by spawnID. A null source leaves the dictionary empty, and Dictionary.Add
    /// throws if two entries share a spawnID.
    /// </summary>
    public void SetCharacterInfosForUpdateDBWhenQuickLoad(int dayIndex) {
        _dictRefCharInfoForDB.Clear();
        var refInfoDBs = StageView.Instance.IsFreeMode ? StageSaveManager.Instance.AutosaveData[dayIndex].refInfoDB_UnitStats : RecordDataManager.Instance.QuickLoadStageData_refInfoDBs(dayIndex);
        if (refInfoDBs == null) return;

        for (int i = 0; i < refInfoDBs.Length; ++i) {
            RefInfoDB_UnitStat charInfoDB = new RefInfoDB_UnitStat() {
                spawnID = refInfoDBs[i].spawnID, uName = refInfoDBs[i].uName, stateForDB = refInfoDBs[i].stateForDB,
                curDoubt = refInfoDBs[i].curDoubt, state = refInfoDBs[i].state, favorScore = refInfoDBs[i].favorScore, clearedUnitHpnStep = refInfoDBs[i].clearedUnitHpnStep,
                varUnitHpnType1 = refInfoDBs[i].varUnitHpnType1, varUnitHpnType2 = refInfoDBs[i].varUnitHpnType2, varUnitHpnType3 = refInfoDBs[i].varUnitHpnType3, hasBattle = refInfoDBs[i].hasBattle,
                spentGoldAtDay = refInfoDBs[i].spentGoldAtDay, unlockPsStep = refInfoDBs[i].unlockPsStep, intDeathType = refInfoDBs[i].intDeathType
            };
            _dictRefCharInfoForDB.Add(refInfoDBs[i].spawnID, charInfoDB);
        }
    }
    
    /// <summary>
    /// Characters with grade NONE or lower are ignored. The state maps BreakAway and Dead straight
    /// across and anything else to Alive, and only the ID, name, zero doubt and that state are
    /// stored. Add throws if the spawn ID is already present.
    /// </summary>
    private void AddCharacterInfosForUpdateDB(CharacterInStage character) {
        if (character.Grade <= CharacterGrade.NONE) return;
        CharStateOnDB csdb;
        RefInfoDB_UnitStat charInfoDB;
        switch (character.State) {
            case CharStateInStage.BreakAway: csdb = CharStateOnDB.BreakAway; break;
            case CharStateInStage.Dead: csdb = CharStateOnDB.Dead; break;
            default: csdb = CharStateOnDB.Alive; break;
        }
        charInfoDB = new RefInfoDB_UnitStat {
            spawnID = character.SpawnID, uName = character.UName, curDoubt = 0, stateForDB = (int)csdb
        };

        _dictRefCharInfoForDB.Add(character.SpawnID, charInfoDB);
    }

    /// <summary>
    /// Characters with grade NONE or lower are skipped, and a spawn ID already present is logged
    /// and ignored, so each spawn ID is stored once. VarUnitHpnType must hold at least three
    /// entries.
    /// </summary>
    public void RecordWhenDestroyCharInThisStage(CharacterInStage charInStage) {
        if (charInStage.Grade <= CharacterGrade.NONE) return;
        if(_dictRefCharInfoForDB.ContainsKey(charInStage.SpawnID)) {
            Debug.Log("Duplicated Error on RefCharInfoForDB - " + charInStage.UName);
            return;
        }

        RefInfoDB_UnitStat charInfoDB = new RefInfoDB_UnitStat {
                    spawnID = charInStage.SpawnID,
                    uName = charInStage.UName,
                    stateForDB = 0,
                    curDoubt = 0,
                    state = (int)charInStage.State,
                    favorScore = charInStage.FavorScore,
                    clearedUnitHpnStep = charInStage.ClearedUnitHpnStep,
                    varUnitHpnType1 = charInStage.VarUnitHpnType[0],
                    varUnitHpnType2 = charInStage.VarUnitHpnType[1],
                    varUnitHpnType3 = charInStage.VarUnitHpnType[2],
                    hasBattle = charInStage.CurBattleInfo != BattleInfo.NoBattle,
                    spentGoldAtDay = charInStage.SpentGoldAtDay,
                    unlockPsStep = (sbyte)charInStage.GetCurUnlockedPsStoryLevel,
                    intDeathType = (int)charInStage.CurDeathType
                };

        // Alive and Staying both map to the Alive DB state. Any other state is logged, and the
        // snapshot is discarded without being stored.
        switch (charInStage.State) {
            case CharStateInStage.Alive:
            case CharStateInStage.Staying:
                charInfoDB.stateForDB = (int)CharStateOnDB.Alive;
                break;
            case CharStateInStage.BreakAway:
                charInfoDB.stateForDB = (int)CharStateOnDB.BreakAway;
                break;
            case CharStateInStage.Dead:
                charInfoDB.stateForDB = (int)CharStateOnDB.Dead;
                break;
            default: // else CharStatesInStage.None
                Debug.Log("Error - Not Valid CharacterState");
                return;
        }

        _dictRefCharInfoForDB.Add(charInStage.SpawnID, charInfoDB);
    }
    #endregion 보냄 >> DB 체류유닛 정보 (스테이지 퇴장 / 고대기록에서 체류유닛 입출 시)

    /// <summary>
    /// Counts NORMAL-grade alive characters standing on Normal or Crossroad tiles. INN sums
    /// MOUNTAIN and SEASIDE; any other camp gives 0.
    /// </summary>
    public int GetTotalUnitCountOnNormalAndCrossroad_Normal(CampType camp) {
        switch (camp) {
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                return GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, camp);

            case CampType.INN:
                int mt = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, CampType.MOUNTAIN);
                int sd = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.NORMAL, CampType.SEASIDE);
                return mt + sd;

            default: return 0;
        }
    }
    /// <summary>
    /// Same as the NORMAL variant but adds RARE and UNIQUE counts. For example, INN with 1 RARE and
    /// 2 UNIQUE on MOUNTAIN and 1 UNIQUE on SEASIDE gives 4.
    /// </summary>
    public int GetTotalUnitCountOnNormalAndCrossroad_RarePlus(CampType camp) {
        switch (camp) {
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                return GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, camp)
                    + GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, camp);

            case CampType.INN:
                int mt = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, CampType.MOUNTAIN)
                        + GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, CampType.MOUNTAIN);
                int sd = GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.RARE, CampType.SEASIDE)
                        + GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade.UNIQUE, CampType.SEASIDE);
                return mt + sd;

            default: return 0;
        }
    }
    /// <summary>
    /// Built on CurCharactersOnField, so only Alive characters are counted.
    /// </summary>
    private int GetTotalUnitCountOnNormalAndCrossroad(CharacterGrade grade, CampType camp) {
        return CurCharactersOnField.FindAll(x => x.Camp == camp && x.Grade == grade
                                                && (x.CurTileType == TileType.Normal || x.CurTileType == TileType.Crossroad)
        ).Count;
    }


    /// <summary>
    /// Tutorials never apply in free mode, whatever StageManager reports.
    /// </summary>
    private bool NeedsTutorial {
        get => (!StageView.Instance.IsFreeMode) && StageManager.Instance.NeedsTutorial;
    }
    /// <summary>
    /// This and the next two properties read from FM_StageManager in free mode and from
    /// StageManager otherwise, so callers always see the active stage's turn, period and tile map.
    /// </summary>
    private int CurTurnOnWeek {
        get => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
    }
    private PeriodOfDay CurPeriod {
        get => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
    }
    private TileMap RefTileMap {
        get => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
    }
}
