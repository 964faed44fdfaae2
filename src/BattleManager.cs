/*
 * Estimates and then resolves a battle between the SEASIDE and MOUNTAIN camps, and derives the
 * doubt change, guild tokens and gold tip that go with the result. The two CalculateWinRate
 * methods run many randomized token-draw simulations. They store win counts and dead-count ranges
 * per scenario key, and the public GetWinGrade_/GetWinProb_/GetDeadCount_ wrappers read those
 * back. For the real battle, InitBattleValues is called first, characters are registered with
 * AddCharacter, and CalculateBattleData builds the token pools. StartBattle then drains those
 * pools turn by turn and sets the winner and game-over flags. _friendlyCampByDirectSupport is
 * shared state: skill reservation sets it, and it decides the bonus-table row, the gold tip and
 * the break-away check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

// Singleton.
public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Lazily created by the Instance getter; nothing else in this class assigns it.
    /// </summary>
    private static BattleManager _instance;

    // Fields ========================
    private List<CharacterForBattle> _allBTCharacters = new List<CharacterForBattle>();
    /// <summary>
    /// Skill set by ReserveBattleSkill and cleared by CancelReservedBattleSkill and
    /// InitBattleValues.
    /// </summary>
    private BattleSkill _reservedSkill;

    /// <summary>
    /// Set at the end of StartBattle. NONE means no camp had tokens left, which covers a CLEAN
    /// battle that empties both pools.
    /// </summary>
    CampType _winnerCamp;
    /// <summary>
    /// The camp the player directly supports. A friendly skill's target camp is stored here, and a
    /// hostile skill stores the opposite camp. NONE and INN both mean no direct support for the
    /// bonus-table row and the gold tip.
    /// </summary>
    private CampType _friendlyCampByDirectSupport = CampType.NONE;
    /// <summary>
    /// True from the start of ReserveBattleSkill until the OnSkillMode callback runs, and for the
    /// whole synchronous body of CancelReservedBattleSkill.
    /// </summary>
    private bool _isInSkillSetupProgress;

    /// <summary>
    /// Units placed and shown by RefreshShowBtUnitsAtFront. Items are added and removed only
    /// through AddBtNpcAtFrontList and RemoveBtNpcAtFrontList, and ResetBattleVariablesBySkill
    /// clears the list.
    /// </summary>
    private List<CharacterForBattle> _btUnitAtFront = new List<CharacterForBattle>();
    
    /// <summary>
    /// Base tips from PreCalculateDefaultTip, built in InitBattleValues in the order MOUNTAIN then
    /// SEASIDE. It is null until InitBattleValues has run, so GetGoldTipForSup needs that call
    /// first.
    /// </summary>
    private int[] _goldTipsNoSkill;
    
    /// <summary>
    /// Slot 0 holds the MOUNTAIN count and slot 1 the SEASIDE count, snapshotted in
    /// InitBattleValues and read by GetBonusTableTypeByNumOfBTCharacters during the battle phase.
    /// </summary>
    sbyte[] _advNumAtBattle = new sbyte[2];    // 입력값 전처리 후 새로 계산.

    // 계산용 전역변수
    List<CharacterForBattle> _alivedTokens_forest = new List<CharacterForBattle>();
    /// <summary>
    /// This list and the forest list above hold one entry per remaining HP point of each enabled
    /// character, all pointing at the same character object. The _forest names hold MOUNTAIN camp
    /// data.
    /// </summary>
    List<CharacterForBattle> _alivedTokens_seaside = new List<CharacterForBattle>();
    /// <summary>
    /// Replaced with a new list on every reset. Only non-NPC characters that die in DrawAlivedToken
    /// or DrawAllAlivedTokensByCleanUp are added.
    /// </summary>
    List<string> _deadUNames;

    // 승률 계산 결과
    Dictionary<WinRateKey, int[]> _winRateInfos_Sea = new Dictionary<WinRateKey, int[]>();     // 시민캠프의 승리확률 정보(전술서= 0,1,2열)
    /// <summary>
    /// Each value in both dictionaries is a three-slot array: the number of simulated wins, then
    /// the smallest dead count, then the largest dead count seen across the attempts.
    /// </summary>
    Dictionary<WinRateKey, int[]> _winRateInfos_Mou = new Dictionary<WinRateKey, int[]>();     // 제노캠프의 승리확률 정보
    /// <summary>
    /// For the skill scenarios, the tens digit is the skill group ID. A key ending in 1 means the
    /// NPCs join SEASIDE, and a key ending in 0 means they join MOUNTAIN. NORMAL is also used as
    /// the index 0 of the win-count slot.
    /// </summary>
    enum WinRateKey
    {
        NORMAL = 0,
        GUARD_M = 10,
        GUARD_S = 11,
        ENGAGE_M = 20,
        ENGAGE_S = 21,
        CLAEN_A = 30,
    }

    /// <summary>
    /// Cleared by InitBattleValues and set to true once StartBattle has finished.
    /// </summary>
    public bool isBattleStart;

    public List<string> DeadUNames => _deadUNames;

    public bool IsGameOver_BreakAway => _isGameOver_BreakAway;
    public bool IsGameOver_MaxDoubt => _isGameOver_MaxDoubt;
    public List<CharacterForBattle> AlivedTokens_forest { get => _alivedTokens_forest; }
    public List<CharacterForBattle> AlivedTokens_seaside { get => _alivedTokens_seaside; }

    public List<CharacterForBattle> AllBTCharacters { get => _allBTCharacters; }
    public CampType WinnerCamp => _winnerCamp;

    /// <summary>
    /// Only ever set to false in StartBattle.
    /// </summary>
    public bool _needShowingGotUp;

    private bool _isGameOver_BreakAway;
    private bool _isGameOver_MaxDoubt;

    /// <summary>
    /// Running attack totals per camp, built from CurCombatPower in CalculateBattleData and reduced
    /// when a drawn unit dies.
    /// </summary>
    private int _atkPower_forest;
    private int _atkPower_seaside;
    /// <summary>
    /// Remaining will per camp. It starts at 100 per HP point and drops by the opponent's clamped
    /// attack each turn, which decides how many tokens survive the turn.
    /// </summary>
    private int _will_forest;
    private int _will_seaside;

    public bool NeedShowingGotUp => _needShowingGotUp;
    public bool IsInSkillSetupProgress => _isInSkillSetupProgress;
    public CampType FriendlyCampByDirectSupport => _friendlyCampByDirectSupport;
    public BattleSkill ReservedSkill => _reservedSkill;

    /// <summary>
    /// If no instance exists yet, a new GameObject with this component is created, so callers never
    /// get null.
    /// </summary>
    public static BattleManager Instance
    {
        get {
            // Unity's overloaded == also treats a destroyed component as null, so an instance
            // destroyed with its scene is replaced on next access.
            if (_instance == null) {
                // If instance is null, make a new one instead of throwing error.
                var battleManagerObj = new GameObject("~BattleManager");
                _instance = battleManagerObj.AddComponent<BattleManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The wrappers map a scenario to its WinRateKey. GuardAtSea and EngageAtSea use the _S keys,
    /// where NPCs joined SEASIDE, and the AtMou wrappers use the _M keys.
    /// </summary>
    public WinRateGrade GetWinGrade_Normal(CampType camp) { return GetWinGrade(camp, WinRateKey.NORMAL); }
    public WinRateGrade GetWinGrade_GuardAtSea(CampType camp) { return GetWinGrade(camp, WinRateKey.GUARD_S); }
    public WinRateGrade GetWinGrade_GuardAtMou(CampType camp) { return GetWinGrade(camp, WinRateKey.GUARD_M); }
    public WinRateGrade GetWinGrade_EngageAtSea(CampType camp) { return GetWinGrade(camp, WinRateKey.ENGAGE_S); }
    public WinRateGrade GetWinGrade_EngageAtMou(CampType camp) { return GetWinGrade(camp, WinRateKey.ENGAGE_M); }
    public WinRateGrade GetWinGrade_Clean(CampType camp) { return GetWinGrade(camp, WinRateKey.CLAEN_A); }

    /// <summary>
    /// These return the stored win count converted into a percentage-like int by GetWinProb. A
    /// scenario that was never calculated gives 0.
    /// </summary>
    public int GetWinProb_Normal(CampType camp) { return GetWinProb(camp, WinRateKey.NORMAL); }
    public int GetWinProb_GuardAtSea(CampType camp) { return GetWinProb(camp, WinRateKey.GUARD_S); }
    public int GetWinProb_GuardAtMou(CampType camp) { return GetWinProb(camp, WinRateKey.GUARD_M); }
    public int GetWinProb_EngageAtSea(CampType camp) { return GetWinProb(camp, WinRateKey.ENGAGE_S); }
    public int GetWinProb_EngageAtMou(CampType camp) { return GetWinProb(camp, WinRateKey.ENGAGE_M); }
    public int GetWinProb_Clean(CampType camp) { return GetWinProb(camp, WinRateKey.CLAEN_A); }

    /// <summary>
    /// These return the smallest and largest dead counts for the camp, or (0,0) if the scenario has
    /// not been calculated.
    /// </summary>
    public (int,int) GetDeadCount_Normal(CampType camp) { return GetDeadCount(camp, WinRateKey.NORMAL); }
    public (int,int) GetDeadCount_GuardAtSea(CampType camp) { return GetDeadCount(camp, WinRateKey.GUARD_S); }
    public (int,int) GetDeadCount_GuardAtMou(CampType camp) { return GetDeadCount(camp, WinRateKey.GUARD_M); }
    public (int,int) GetDeadCount_EngageAtSea(CampType camp) { return GetDeadCount(camp, WinRateKey.ENGAGE_S); }
    public (int,int) GetDeadCount_EngageAtMou(CampType camp) { return GetDeadCount(camp, WinRateKey.ENGAGE_M); }
    public (int,int) GetDeadCount_Clean(CampType camp) { return GetDeadCount(camp, WinRateKey.CLAEN_A); }

    /// <summary>
    /// A draw here means neither camp won a single simulated attempt. Attempts where both pools ran
    /// out on the same tick count for neither side.
    /// </summary>
    public bool IsDraw_Normal => ( GetWinProb_Normal(CampType.SEASIDE) == 0 && GetWinProb_Normal(CampType.MOUNTAIN) == 0);
    public bool IsDraw_GuardAtMou => ( GetWinProb_GuardAtMou(CampType.SEASIDE) == 0 && GetWinProb_GuardAtMou(CampType.MOUNTAIN) == 0);
    public bool IsDraw_GuardAtSea => ( GetWinProb_GuardAtSea(CampType.SEASIDE) == 0 && GetWinProb_GuardAtSea(CampType.MOUNTAIN) == 0);
    public bool IsDraw_EngageAtMou => ( GetWinProb_EngageAtMou(CampType.SEASIDE) == 0 && GetWinProb_EngageAtMou(CampType.MOUNTAIN) == 0);
    public bool IsDraw_EngageAtSea => ( GetWinProb_EngageAtSea(CampType.SEASIDE) == 0 && GetWinProb_EngageAtSea(CampType.MOUNTAIN) == 0);
    public bool IsDraw_Clean => true;   // Clean은 항상 0%임.

    /// <summary>
    /// The win count is scaled by 100 and DIConstants.ConstantForWinProb, and the int cast then
    /// truncates the fraction toward zero.
    /// </summary>
    private int GetWinProb(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                if (_winRateInfos_Mou.ContainsKey(dictKey))
                    return (int) (_winRateInfos_Mou[dictKey][(int) WinRateKey.NORMAL] * 100 * DIConstants.ConstantForWinProb);
                else return 0;
            case CampType.SEASIDE:
                if (_winRateInfos_Sea.ContainsKey(dictKey))
                    return (int) (_winRateInfos_Sea[dictKey][(int) WinRateKey.NORMAL] * 100 * DIConstants.ConstantForWinProb);
                else return 0;
        }
        return 0;
    }

    /// <summary>
    /// The grade is taken from the stored win count, slot 0.
    /// </summary>
    private WinRateGrade GetWinGrade(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                if (_winRateInfos_Mou.ContainsKey(dictKey))
                    return ConvertWinRateValueToWinRateInfo(_winRateInfos_Mou[dictKey][(int) WinRateKey.NORMAL]);
                break;
            case CampType.SEASIDE:
                if (_winRateInfos_Sea.ContainsKey(dictKey))
                    return ConvertWinRateValueToWinRateInfo(_winRateInfos_Sea[dictKey][(int) WinRateKey.NORMAL]);
                break;
        }

        // A missing scenario or a camp other than MOUNTAIN or SEASIDE falls back to EQUAL, not to
        // a losing grade.
        return WinRateGrade.EQUAL;
    }

    /// <summary>
    /// Slots 1 and 2 of the stored array hold the least and most dead characters for that camp's
    /// side.
    /// </summary>
    private (int,int) GetDeadCount(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                if (_winRateInfos_Mou.ContainsKey(dictKey))
                    return (_winRateInfos_Mou[dictKey][1], _winRateInfos_Mou[dictKey][2]);
                break;
            case CampType.SEASIDE:
                if (_winRateInfos_Sea.ContainsKey(dictKey))
                    return (_winRateInfos_Sea[dictKey][1], _winRateInfos_Sea[dictKey][2]);
                break;
        }

        return (0,0);
    }

    /// <summary>
    /// Thresholds are the weak and strong ratios scaled by the attempt count. Zero wins is
    /// MUSTLOSE, and winning every attempt (value equal to RepeatCountForWinRate) is MUSTWIN.
    /// </summary>
    private WinRateGrade ConvertWinRateValueToWinRateInfo(int value)
    {
        // Checks run in order, so each branch only sees values at or above the previous limit. A
        // value just below RatioInBT_Strong * RepeatCountForWinRate is EQUAL, and anything from
        // there up to one less than the attempt count is STRONG.
        if (value == 0)
            return WinRateGrade.MUSTLOSE;
        else if (value < DIConstants.RatioInBT_Weak * DIConstants.RepeatCountForWinRate)
            return WinRateGrade.WEAK;
        else if (value < DIConstants.RatioInBT_Strong * DIConstants.RepeatCountForWinRate)
            return WinRateGrade.EQUAL;
        else if (value < DIConstants.RepeatCountForWinRate)
            return WinRateGrade.STRONG;
        else
            return WinRateGrade.MUSTWIN;
    }

    /// <summary>
    /// 전술서 외에 아무런 전술도 사용하지 않은 상태에서 승률 사전 계산.
    /// </summary>
    public void CalculateWinRateWithoutBattleSkill()
    {
        // Cleared before simulating, so bonus rows computed afterwards treat the baseline as
        // having no direct support.
        _friendlyCampByDirectSupport = CampType.NONE;

        // With no ready characters the method returns early, and whatever NORMAL entries were
        // stored before stay in place.
        var CharsInStage = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle);
        if (CharsInStage.Count == 0)
            return;

        // The number of simulated battles. The results are raw counts out of this number.
        int attempts = DIConstants.RepeatCountForWinRate;  // 반복할 횟수.
        int numForest = 0;      // 제노 1위 횟수
        int leastDeadForForest = 0;    // 제노 1위를 할때 가장 적은 전사자 수
        int mostDeadForForest = 0;     // 제노 1위를 할때 가장 많은 전사자 수
        int numSeaside = 0;       // 시민 1위 횟수.
        int leastDeadForSeaside = 0;   // 시민 1위일때 가장 적은 전사자 수
        int mostDeadForSeaside = 0;    // 시민 1위일때 가장 많은 전사자 수

        var CharsInCamp1List = CharsInStage.FindAll(x => x.Camp == CampType.SEASIDE);
        var CharsInCamp2List = CharsInStage.FindAll(x => x.Camp == CampType.MOUNTAIN);
        // Each camp gets one token slot per HP point. A character with MaxHp 3 fills three
        // consecutive slots with its SpawnID.
        var camp1_tokenList = new string[CharsInCamp1List.Sum(x => x.MaxHp)];
        var camp2_tokenList = new string[CharsInCamp2List.Sum(x => x.MaxHp)];
        var remainHpForCamp1 = new Dictionary<string, int>();
        var remainHpForCamp2 = new Dictionary<string, int>();

        // Also seeds remainHpForCamp1. Add throws if two ready characters share a SpawnID.
        int index = 0;
        for (int i = 0; i < CharsInCamp1List.Count; i++)
        {
            remainHpForCamp1.Add(CharsInCamp1List[i].SpawnID, (int) CharsInCamp1List[i].MaxHp);
            for (int j = 0; j < CharsInCamp1List[i].MaxHp; j++)
            {
                camp1_tokenList[index] = CharsInCamp1List[i].SpawnID;
                index++;
            }
        }

        index = 0;
        for (int i = 0; i < CharsInCamp2List.Count; i++)
        {
            remainHpForCamp2.Add(CharsInCamp2List[i].SpawnID, (int) CharsInCamp2List[i].MaxHp);
            for (int j = 0; j < CharsInCamp2List[i].MaxHp; j++)
            {
                camp2_tokenList[index] = CharsInCamp2List[i].SpawnID;
                index++;
            }
        }
        
        // Each attempt is an independent battle with a fresh random draw order and full HP.
        for (int i = 0; i < attempts; i++)
        {
            // This list is the draw order: the k-th token taken from the camp is the slot at
            // shuffled[k].
            var shuffled = CommonMethods.MakeRandomNumberList(camp1_tokenList.Length);  // 100명 배틀의 경우, 0~99범위에 100개의 항목이 들어있는 배열.
            var shuffled2 = CommonMethods.MakeRandomNumberList(camp2_tokenList.Length);

            // Remaining HP is restored to MaxHp so damage from the previous attempt does not carry
            // over.
            for (int j = 0; j < CharsInCamp1List.Count; j++)
                remainHpForCamp1[CharsInCamp1List[j].SpawnID] = (int) CharsInCamp1List[j].MaxHp;
            for (int j = 0; j < CharsInCamp2List.Count; j++)
                remainHpForCamp2[CharsInCamp2List[j].SpawnID] = (int) CharsInCamp2List[j].MaxHp;

            // Starting attack is the sum over every character. It drops as characters die, which
            // slows the damage they deal.
            var curCamp1Atk = CharsInCamp1List.Sum(x => x.AtkPower);
            var curCamp2Atk = CharsInCamp2List.Sum(x => x.AtkPower);

            var currentWillOfCamp1 = 0;
            var currentWillOfCamp2 = 0;
            var numDrawnCamp1 = 0;
            var numDrawnCamp2 = 0;
            var deadCharNumC1 = 0;
            var deadCharNumC2 = 0;

            // Each pass is one tick, and the loop ends as soon as either camp has lost all its
            // tokens.
            while (numDrawnCamp1 < camp1_tokenList.Length && numDrawnCamp2 < camp2_tokenList.Length)
            {
                // Each camp's incoming damage is the opponent's attack capped at MaxDPS. Because a
                // tick adds at most MaxDPS and the threshold grows by MaxDPS per draw, at most one
                // token per camp falls per tick. If the opponent attack is a quarter of MaxDPS, a
                // token falls every fourth tick.
                currentWillOfCamp1 += Math.Min(curCamp2Atk, DIConstants.MaxDPS);
                currentWillOfCamp2 += Math.Min(curCamp1Atk, DIConstants.MaxDPS);
                // The token is taken when the accumulated damage reaches the next multiple of
                // MaxDPS.
                if (currentWillOfCamp1 >= (numDrawnCamp1 + 1) * DIConstants.MaxDPS)
                {
                    string drawUnitName = camp1_tokenList[shuffled[numDrawnCamp1]];
                    remainHpForCamp1[drawUnitName] -= 1;
                    // When a character's last token is drawn, its attack leaves the camp total and
                    // it counts as dead.
                    if (remainHpForCamp1[drawUnitName] == 0)
                    {
                        curCamp1Atk -= CharsInCamp1List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        deadCharNumC1++;
                    }
                    numDrawnCamp1++;
                }
                if (currentWillOfCamp2 >= (numDrawnCamp2 + 1) * DIConstants.MaxDPS)
                {
                    string drawUnitName = camp2_tokenList[shuffled2[numDrawnCamp2]];
                    remainHpForCamp2[drawUnitName] -= 1;
                    if (remainHpForCamp2[drawUnitName] == 0)
                    {
                        curCamp2Atk -= CharsInCamp2List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        deadCharNumC2++;
                    }

                    numDrawnCamp2++;
                }
            }

            // A camp wins only if the opponent ran out of tokens and it did not. If both ran out
            // on the same tick, neither tally changes.
            if (numDrawnCamp2 == camp2_tokenList.Length && numDrawnCamp1 != camp1_tokenList.Length)
                numSeaside++;
            else if (numDrawnCamp2 != camp2_tokenList.Length && numDrawnCamp1 == camp1_tokenList.Length)
                numForest++;
            // The min and max are taken over every attempt, whatever the outcome. The i == 0
            // branch seeds them from the first attempt.
            leastDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Min(leastDeadForSeaside, deadCharNumC1);

            mostDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Max(mostDeadForSeaside, deadCharNumC1);

            leastDeadForForest = i == 0 ? deadCharNumC2 : Math.Min(leastDeadForForest, deadCharNumC2);

            mostDeadForForest = i == 0 ? deadCharNumC2 : Math.Max(mostDeadForForest, deadCharNumC2);
        }

        // The NORMAL entries are overwritten each time this runs.
        _winRateInfos_Sea[WinRateKey.NORMAL] = new[]
            { numSeaside, leastDeadForSeaside, mostDeadForSeaside };
        _winRateInfos_Mou[WinRateKey.NORMAL] = new[]
            { numForest, leastDeadForForest, mostDeadForForest };

        return;
    }

    /// <summary>
    /// 전술서 사용 상태를 반영한 승률 계산.
    /// </summary>
    public void CalculateWinRateWithBattleSkill()
    {
        // For each skill group that has a battle skill, it simulates the battle twice: once with
        // that skill's NPCs added to SEASIDE and once with them added to MOUNTAIN. It then writes
        // the CLAEN_A entries from headcounts alone.
        var CharsInStage = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle);
        if (CharsInStage.Count == 0)
            return;

        int attempts = DIConstants.RepeatCountForWinRate;  // 반복할 횟수.
        int numForest = 0;      // 제노 1위 횟수
        int leastDeadForForest = 0;    // 제노 1위를 할때 가장 적은 전사자 수
        int mostDeadForForest = 0;     // 제노 1위를 할때 가장 많은 전사자 수
        int numSeaside = 0;       // 시민 1위 횟수.
        int leastDeadForSeaside = 0;   // 시민 1위일때 가장 적은 전사자 수
        int mostDeadForSeaside = 0;    // 시민 1위일때 가장 많은 전사자 수

        var CharsInCamp1List = CharsInStage.FindAll(x => x.Camp == CampType.SEASIDE);
        var CharsInCamp2List = CharsInStage.FindAll(x => x.Camp == CampType.MOUNTAIN);

        string[] camp1_tokenList;
        string[] camp2_tokenList;

        var remainHpForCamp1 = new Dictionary<string, int>();
        var remainHpForCamp2 = new Dictionary<string, int>();

        // Group 1 fills the GUARD keys and group 2 the ENGAGE keys, through the groupID*10 (+1)
        // key arithmetic below.
        var groupIDs = new int[2] { 1, 2 };
        for (int groupIndex = 0; groupIndex < groupIDs.Length; groupIndex++)
        {
            // Win counters and HP maps are reset per group. Dead-count extremes are reseeded by
            // the i == 0 branch of each simulation.
            numForest = 0;
            numSeaside = 0;
            remainHpForCamp1.Clear();
            remainHpForCamp2.Clear();
            
            // 버프/디버프를 건 경우.
            if (SkillManager.Instance.BattleSkills.Exists(x => x.GroupID == groupIDs[groupIndex]))
            {
                // Item1 is passed to FindCharacterData to get the NPC stats, and Item2 is used as
                // the number of NPC copies.
                var NPCInfo = SkillManager
                    .Instance.BattleSkills.Find(x => x.GroupID == groupIDs[groupIndex]).FindNPCInfoForCreateBTCharacter();
                // All NPC copies share this data's hp and atk.
                var npcData = TableDataManager.Instance.FindCharacterData(NPCInfo.Item1);

                // The SEASIDE pool is the ready characters' HP plus hp for each NPC copy.
                camp1_tokenList = new string[CharsInCamp1List.Sum(x => x.MaxHp) + npcData.hp * NPCInfo.Item2];
                int index = 0;

                // NPC IDs continue the character index: with three SEASIDE characters, the first
                // NPC uses index 3 and gets the suffix _03. Each NPC copy therefore has a distinct
                // key.
                for (int i = 0; i < CharsInCamp1List.Count + NPCInfo.Item2; i++)
                {
                    var sid = i < CharsInCamp1List.Count ? CharsInCamp1List[i].SpawnID : (NPCInfo.Item1 + $@"_{i:D2}");
                    var tokenHp = i < CharsInCamp1List.Count ? CharsInCamp1List[i].MaxHp : npcData.hp;
                    remainHpForCamp1.Add(sid, tokenHp);

                    for (int j = 0; j < tokenHp; j++)
                    {
                        camp1_tokenList[index] = sid;
                        index++;
                    }
                }

                camp2_tokenList = new string[CharsInCamp2List.Sum(x => x.MaxHp)];
                index = 0;
                for (int i = 0; i < CharsInCamp2List.Count; i++)
                {
                    remainHpForCamp2.Add(CharsInCamp2List[i].SpawnID, CharsInCamp2List[i].MaxHp);
                    for (int j = 0; j < CharsInCamp2List[i].MaxHp; j++)
                    {
                        camp2_tokenList[index] = CharsInCamp2List[i].SpawnID;
                        index++;
                    }
                }

                // The same simulation as the baseline, except that NPC tokens are mixed into
                // SEASIDE.
                for (int i = 0; i < attempts; i++)
                {
                    var shuffled = CommonMethods.MakeRandomNumberList(camp1_tokenList.Length);
                    var shuffled2 = CommonMethods.MakeRandomNumberList(camp2_tokenList.Length);

                    // NPC entries are refilled from npcData.hp with the same ID scheme, so the
                    // keys match the ones added above.
                    for (int j = 0; j < CharsInCamp1List.Count + NPCInfo.Item2; j++)
                    {
                        var sid = j < CharsInCamp1List.Count ? CharsInCamp1List[j].SpawnID : (NPCInfo.Item1 + $@"_{j:D2}");
                        var remainCount = j < CharsInCamp1List.Count ? CharsInCamp1List[j].MaxHp : npcData.hp;
                        remainHpForCamp1[sid] = remainCount;
                    }

                    for (int j = 0; j < CharsInCamp2List.Count; j++)
                        remainHpForCamp2[CharsInCamp2List[j].SpawnID] = CharsInCamp2List[j].MaxHp;

                    // NPC copies add npcData.atk each to the starting SEASIDE attack.
                    var curCamp1Atk = CharsInCamp1List.Sum(x => x.AtkPower) + npcData.atk * NPCInfo.Item2;
                    var curCamp2Atk = CharsInCamp2List.Sum(x => x.AtkPower);

                    var currentWillOfCamp1 = 0;
                    var currentWillOfCamp2 = 0;
                    var numDrawnCamp1 = 0;
                    var numDrawnCamp2 = 0;
                    var deadCharNumC1 = 0;
                    var deadCharNumC2 = 0;

                    while (numDrawnCamp1 < camp1_tokenList.Length && numDrawnCamp2 < camp2_tokenList.Length)
                    {
                        currentWillOfCamp1 += Math.Min(curCamp2Atk, DIConstants.MaxDPS);
                        currentWillOfCamp2 += Math.Min(curCamp1Atk, DIConstants.MaxDPS);
                        if (currentWillOfCamp1 >= (numDrawnCamp1 + 1) * DIConstants.MaxDPS)
                        {
                            string drawUnitName = camp1_tokenList[shuffled[numDrawnCamp1]];
                            remainHpForCamp1[drawUnitName] -= 1;
                            if (remainHpForCamp1[drawUnitName] == 0)
                            {
                                // A dead NPC removes its attack but is not counted in
                                // deadCharNumC1, so dead counts cover only real characters.
                                if (CharsInCamp1List.Exists(x => x.SpawnID == drawUnitName))
                                {
                                    curCamp1Atk -= CharsInCamp1List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                                    deadCharNumC1++;
                                }
                                else  // NPC의 경우.
                                {
                                    curCamp1Atk -= npcData.atk;
                                }
                            }

                            numDrawnCamp1++;
                        }

                        if (currentWillOfCamp2 >= (numDrawnCamp2 + 1) * DIConstants.MaxDPS)
                        {
                            string drawUnitName = camp2_tokenList[shuffled2[numDrawnCamp2]];
                            remainHpForCamp2[drawUnitName] -= 1;
                            if (remainHpForCamp2[drawUnitName] == 0)
                            {
                                curCamp2Atk -= CharsInCamp2List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                                deadCharNumC2++;
                            }

                            numDrawnCamp2++;
                        }
                    }

                    if (numDrawnCamp2 == camp2_tokenList.Length && numDrawnCamp1 != camp1_tokenList.Length)
                        numSeaside++;
                    else if (numDrawnCamp2 != camp2_tokenList.Length && numDrawnCamp1 == camp1_tokenList.Length)
                        numForest++;
                    leastDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Min(leastDeadForSeaside, deadCharNumC1);
                    mostDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Max(mostDeadForSeaside, deadCharNumC1);
                    leastDeadForForest = i == 0 ? deadCharNumC2 : Math.Min(leastDeadForForest, deadCharNumC2);
                    mostDeadForForest = i == 0 ? deadCharNumC2 : Math.Max(mostDeadForForest, deadCharNumC2);
                }

                // The key is groupID*10+1: 11 (GUARD_S) for group 1 and 21 (ENGAGE_S) for group 2.
                _winRateInfos_Sea[(WinRateKey)(groupIDs[groupIndex]*10+1)] = new[] 
                    { numSeaside, leastDeadForSeaside, mostDeadForSeaside };
                _winRateInfos_Mou[(WinRateKey)(groupIDs[groupIndex]*10+1)] = new[] 
                    { numForest, leastDeadForForest, mostDeadForForest };
                
                // NPC가 상대 캠프에 붙은 경우.
                numForest = 0;
                numSeaside = 0;
                remainHpForCamp1.Clear();
                remainHpForCamp2.Clear();
                
                // The second simulation rebuilds SEASIDE without NPCs and moves them to MOUNTAIN.
                camp1_tokenList = new string[CharsInCamp1List.Sum(x => x.MaxHp)];
                index = 0;
                for (int i = 0; i < CharsInCamp1List.Count; i++)
                {
                    remainHpForCamp1.Add(CharsInCamp1List[i].SpawnID, CharsInCamp1List[i].MaxHp);
                    for (int j = 0; j < CharsInCamp1List[i].MaxHp; j++)
                    {
                        camp1_tokenList[index] = CharsInCamp1List[i].SpawnID;
                        index++;
                    }
                }

                // MOUNTAIN now gets the NPC tokens, named with the same index-suffix scheme.
                camp2_tokenList = new string[CharsInCamp2List.Sum(x => x.MaxHp) + npcData.hp * NPCInfo.Item2];
                index = 0;
                for (int i = 0; i < CharsInCamp2List.Count + NPCInfo.Item2; i++)
                {
                    var sid = i < CharsInCamp2List.Count ? CharsInCamp2List[i].SpawnID : (NPCInfo.Item1 + $@"_{i:D2}");
                    var tokenHp = i < CharsInCamp2List.Count ? CharsInCamp2List[i].MaxHp : npcData.hp;
                    remainHpForCamp2.Add(sid, tokenHp);
                    for (int j = 0; j < tokenHp; j++)
                    {
                        camp2_tokenList[index] = sid;
                        index++;
                    }
                }
                
                for (int i = 0; i < attempts; i++)
                {
                    var shuffled = CommonMethods.MakeRandomNumberList(camp1_tokenList.Length);
                    var shuffled2 = CommonMethods.MakeRandomNumberList(camp2_tokenList.Length);

                    for (int j = 0; j < CharsInCamp1List.Count; j++)
                        remainHpForCamp1[CharsInCamp1List[j].SpawnID] = CharsInCamp1List[j].MaxHp;

                    for (int j = 0; j < CharsInCamp2List.Count + NPCInfo.Item2; j++)
                    {
                        var sid = j < CharsInCamp2List.Count ? CharsInCamp2List[j].SpawnID : (NPCInfo.Item1 + $@"_{j:D2}");
                        var remainCount = j < CharsInCamp2List.Count ? CharsInCamp2List[j].MaxHp : npcData.hp;
                        remainHpForCamp2[sid] = remainCount;
                    }

                    var curCamp1Atk = CharsInCamp1List.Sum(x => x.AtkPower);
                    var curCamp2Atk = CharsInCamp2List.Sum(x => x.AtkPower) + npcData.atk * NPCInfo.Item2;

                    var currentWillOfCamp1 = 0;
                    var currentWillOfCamp2 = 0;
                    var numDrawnCamp1 = 0;
                    var numDrawnCamp2 = 0;
                    var deadCharNumC1 = 0;
                    var deadCharNumC2 = 0;

                    while (numDrawnCamp1 < camp1_tokenList.Length && numDrawnCamp2 < camp2_tokenList.Length)
                    {
                        currentWillOfCamp1 += Math.Min(curCamp2Atk, DIConstants.MaxDPS);
                        currentWillOfCamp2 += Math.Min(curCamp1Atk, DIConstants.MaxDPS);
                        if (currentWillOfCamp1 >= (numDrawnCamp1 + 1) * DIConstants.MaxDPS)
                        {
                            string drawUnitName = camp1_tokenList[shuffled[numDrawnCamp1]];
                            remainHpForCamp1[drawUnitName] -= 1;
                            if (remainHpForCamp1[drawUnitName] == 0)
                            {
                                curCamp1Atk -= CharsInCamp1List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                                deadCharNumC1++;
                            }

                            numDrawnCamp1++;
                        }

                        if (currentWillOfCamp2 >= (numDrawnCamp2 + 1) * DIConstants.MaxDPS)
                        {
                            string drawUnitName = camp2_tokenList[shuffled2[numDrawnCamp2]];
                            remainHpForCamp2[drawUnitName] -= 1;
                            if (remainHpForCamp2[drawUnitName] == 0)
                            {
                                if (CharsInCamp2List.Exists(x => x.SpawnID == drawUnitName))
                                {
                                    curCamp2Atk -= CharsInCamp2List.Find(x => x.SpawnID == drawUnitName).AtkPower;
                                    deadCharNumC2++;
                                }
                                else // NPC의 경우.
                                {
                                    curCamp2Atk -= npcData.atk;
                                }
                            }

                            numDrawnCamp2++;
                        }
                    }

                    if (numDrawnCamp2 == camp2_tokenList.Length && numDrawnCamp1 != camp1_tokenList.Length)
                        numSeaside++;
                    else if (numDrawnCamp2 != camp2_tokenList.Length && numDrawnCamp1 == camp1_tokenList.Length)
                        numForest++;
                    leastDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Min(leastDeadForSeaside, deadCharNumC1);
                    mostDeadForSeaside = i == 0 ? deadCharNumC1 : Math.Max(mostDeadForSeaside, deadCharNumC1);
                    leastDeadForForest = i == 0 ? deadCharNumC2 : Math.Min(leastDeadForForest, deadCharNumC2);
                    mostDeadForForest = i == 0 ? deadCharNumC2 : Math.Max(mostDeadForForest, deadCharNumC2);
                }

                // The key is groupID*10: 10 (GUARD_M) for group 1 and 20 (ENGAGE_M) for group 2.
                _winRateInfos_Sea[(WinRateKey) (groupIDs[groupIndex] * 10)] = new[]
                    { numSeaside, leastDeadForSeaside, mostDeadForSeaside };
                _winRateInfos_Mou[(WinRateKey) (groupIDs[groupIndex] * 10)] = new[]
                    { numForest, leastDeadForForest, mostDeadForForest };
            }
        }

        // CLAEN_A는 승부 없이 인원 수만 반영한다.
        _winRateInfos_Sea[WinRateKey.CLAEN_A] = new[] { 0, CharsInCamp1List.Count, CharsInCamp1List.Count };
        // CLAEN_A never has a winner, and both dead-count slots hold the camp's full ready
        // headcount, on the SEASIDE line above and the MOUNTAIN line here.
        _winRateInfos_Mou[WinRateKey.CLAEN_A] = new[] { 0, CharsInCamp2List.Count, CharsInCamp2List.Count };
    }

    /// <summary>
    /// 현재 설정 상태에서 의혹 변화량(+5 등) 계산.
    /// </summary>
    /// <param name="targetCamp"></param>
    /// <returns></returns>
    public int GetDoubtVar(CampType targetCamp, bool isInBattlePhase = false)
    {
        // Only MOUNTAIN and SEASIDE have doubt changes. Other camps return 0 before any table
        // lookup.
        switch (targetCamp)
        {
            default: return 0;
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                break;
        }

        (sbyte BonusTableType, sbyte BonusTableRow, sbyte BonusTableCol) = GetBattleBonusTableInfos(targetCamp, isInBattlePhase);

        // The indices are: headcount band (0-2), support/win row (0-3) and difficulty column
        // (0-2).
        var firstIndex  = BonusTableType;
        var secondIndex = BonusTableRow;
        var thirdIndex  = BonusTableCol;

        // 전투 지원 보너스 가중치(%).
        byte bonusWeight = DIConstants.BattleBonusWeight[GetBtSupBonusLVbyFame(targetCamp)];

        // -1 means the headcount is outside 1-10 or the camp or grade is invalid. -2 means the
        // player directly supported the other camp. Either way there is no doubt change.
        if (firstIndex == -1 || secondIndex == -1) return 0;
        else if (secondIndex == -2) return 0;

        // The base signed change comes from the three-dimensional doubt table.
        sbyte txOfVar = DIConstants.BattleBonusTable_Doubt[firstIndex, secondIndex, thirdIndex];
        sbyte salvationBonus = 0;
        // The 30% boost applies only when the player gave direct support (row 1-3) and the
        // reserved player skill has one of these two names.
        if (secondIndex >= 1)
        {
            var activeBattleSkill = SkillManager.Instance.CurReservedPlayerBattleSkill != null ?
                SkillManager.Instance.CurReservedPlayerBattleSkill.UName : null;
            if (activeBattleSkill == "bSkill_Inn_Guard_lv2B" || 
                activeBattleSkill == "bSkill_Inn_Guard_lv3")
            {
                salvationBonus = 30;
            }
        }
        // Example: a base of 5 with the 30% boost gives 5 + 1.5 = 6.5, and a bonus weight of 100
        // leaves it at 6.5.
        float fixedVar = txOfVar + txOfVar * salvationBonus * 0.01f;

        fixedVar = fixedVar * bonusWeight * 0.01f;

        // Rounding goes away from zero: 6.5 becomes 7 and -2.5 becomes -3, so any nonzero change
        // is at least 1 in size.
        int resultVar;
        // 결과값은 0에서 먼 쪽의 정수로 올림한다.
        if (fixedVar >= 0)
            resultVar = (int) Math.Ceiling(fixedVar);
        else
            resultVar = (int) Math.Floor(fixedVar);

        return resultVar;
    }

    /// <summary>
    /// 현재 설정 상태에서의 보상 토큰 수(0~3).
    /// </summary>
    /// <param name="targetCamp"></param>
    /// <returns></returns>
    public int GetTokenCount(CampType targetCamp)
    {
        // Non-battle camps earn no tokens.
        switch (targetCamp)
        {
            default: return 0;
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                break;
        }

        (sbyte BonusTableType, sbyte BonusTableRow, sbyte bMasterTableCol) = GetBattleBonusTableInfos(targetCamp);

        var firstIndex  = BonusTableType;
        var secondIndex = BonusTableRow;
        var thirdIndex  = bMasterTableCol;
        
        // Invalid headcount, invalid grade or support for the other camp gives no tokens.
        if (firstIndex == -1 || secondIndex == -1) return 0;
        else if (secondIndex == -2) return 0;

        // Base token count from the guild-token table, before the level bonus.
        var tempTokenCount =  DIConstants.BattleBonusTable_GuildToken[firstIndex, secondIndex, thirdIndex];
        
        // 전투 지원 보너스 레벨이 행 이상이면 토큰 1개 추가.
        sbyte bonusLevel = GetBtSupBonusLVbyFame(targetCamp);

        bool hasTokenBonus;

        // A bonus token is added when the support level reaches the row number. For example, row 2
        // (EQUAL grade) gets it at level 2 or 3. Row 0, meaning no direct support, never gets it.
        if (secondIndex == 1 && bonusLevel >= 1)
            hasTokenBonus = true;
        else if (secondIndex == 2 && bonusLevel >= 2)
            hasTokenBonus = true;
        else if (secondIndex == 3 && bonusLevel >= 3)
            hasTokenBonus = true;
        else
            hasTokenBonus = false;

        // The result is the table value plus at most one.
        return tempTokenCount + (hasTokenBonus ? 1 : 0);
    }

    /// <summary>
    /// 현재 설정 상태에서의 골드 팁.
    /// </summary>
    public int GetGoldTipForSup(CampType targetCamp)
    {
        // The tip exists only for the two battle camps and only while some battle camp is directly
        // supported.
        switch (targetCamp)
        {
            default: return 0;
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                break;
        }

        // 어느 캠프도 자유 지원을 하지 않은 경우 팁이 발생하지 않는다.
        if (_friendlyCampByDirectSupport == CampType.NONE || _friendlyCampByDirectSupport == CampType.INN)
            return 0;

        // 계산결과 = 기본 팁 * 전술서 보너스 % * 난이도 구간 보정
        var activeBattleSkill = SkillManager.Instance.CurReservedPlayerBattleSkill != null ?
            SkillManager.Instance.CurReservedPlayerBattleSkill.UName : null;
        // A 30% boost applies for the lv2A and lv3 guard skills. GetDoubtVar uses lv2B instead of
        // lv2A.
        sbyte salvationBonus = 0;
        
        if (activeBattleSkill == "bSkill_Inn_Guard_lv2A" || 
            activeBattleSkill == "bSkill_Inn_Guard_lv3")
        {
            salvationBonus = 30;
        }
        
        // The entry is picked by the numeric CampType value, while InitBattleValues fills slot 0
        // from MOUNTAIN and slot 1 from SEASIDE. Example: a base tip of 40 with the boost gives 40
        // * 130 * 0.01 = 52.
        var beforeCalc = _goldTipsNoSkill[(int)targetCamp] * (100 + salvationBonus) * 0.01;
        sbyte optionCol = GetBonusTableColByDiffiulty;

        // The raw amount and the difficulty column go to CommonMethods.ProcessDecimalPoint, which
        // produces the final int.
        return CommonMethods.ProcessDecimalPoint(beforeCalc, optionCol, 1);
    }

    /// <summary>
    /// Builds the tip before any skill boost. It sums the per-grade tip of every ready character in
    /// the camp opposing targetCamp, then scales the sum by the support-level weight.
    /// </summary>
    int PreCalculateDefaultTip(CampType targetCamp)
    {
        switch (targetCamp)
        {
            default: return 0;
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
                break;
        }

        int tipSum = 0;
        // Reads live ReadyToBattle state, so the result reflects the selection at the moment
        // InitBattleValues runs.
        var currentlySelectedChars = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle == true);
        if (currentlySelectedChars != null && currentlySelectedChars.Count != 0)
        {
            for (int i = 0; i < currentlySelectedChars.Count; i++)
            {
                // The opponent is found through CommonMethods.FindOpponentCamp on the numeric camp
                // value.
                CampType enemyCamp = (CampType)CommonMethods.FindOpponentCamp((int) targetCamp);
                if (currentlySelectedChars[i].Camp == enemyCamp)
                {
                    tipSum += DIConstants.BattleTipPerDeceased[(int) currentlySelectedChars[i].Grade];
                }
            }
        }
        
        // The support-level weight is a percentage. A weight of 50 halves the summed tips.
        var salvationBonus = DIConstants.BattleBonusWeight[GetBtSupBonusLVbyFame(targetCamp)];

        // 상대 캠프 인원의 등급별 팁 합계 * 전투 지원 보너스 %
        double beforeCalc = tipSum * salvationBonus * 0.01;

        sbyte optionCol = GetBonusTableColByDiffiulty;

        // Rounding is handled by the same ProcessDecimalPoint call that GetGoldTipForSup uses.
        return CommonMethods.ProcessDecimalPoint(beforeCalc, optionCol, 1);
    }

    /// <summary>
    /// The support bonus level comes from KnowhowBonusManager. It indexes BattleBonusWeight and is
    /// compared with the row in GetTokenCount.
    /// </summary>
    private sbyte GetBtSupBonusLVbyFame(CampType targetCamp)
    {
        var beforeFameTier = targetCamp == CampType.MOUNTAIN ?
            (sbyte) InnManagerOnStage.Instance.CampStat_Mou.CurFameTier : (sbyte) InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;

        return KnowhowBonusManager.Instance.GetBattleSupportBonusLevel(targetCamp);
    }
    
    /// <summary>
    /// 의혹, 보상, 팁을 계산하기 위한 배틀 보너스 표의 각 인덱스 계산 (퍼센트 미반영)
    /// 인원수 기준으로 0~2, 지원 및 승률 기준으로 0~3, 난이도 기준으로 0~2을 반환.
    /// 오류값: -1 = 인원수 범위(1~10) 밖인 경우, -2 = 직접 지원한 캠프가 대상 캠프가 아닌 경우.
    /// </summary>
    private (sbyte BonusTableType, sbyte BonusTableRow, sbyte BonusTableCol) GetBattleBonusTableInfos(CampType targetCamp, bool isInBattlePhase = false)    
    {
        // The headcount band uses the live selection before the battle, and the InitBattleValues
        // snapshot when isInBattlePhase is true.
        sbyte TableType = GetBonusTableTypeByNumOfBTCharacters(targetCamp, isInBattlePhase);
        sbyte TableRow = GetBonusTableRowByPowerAndSup(targetCamp);
        sbyte TableCol = GetBonusTableColByDiffiulty;
        return (TableType, TableRow, TableCol);
    }
    /// <summary>
    /// Returns the headcount band for the bonus table, or -1 for an invalid camp or a count outside
    /// 1-10.
    /// </summary>
    private sbyte GetBonusTableTypeByNumOfBTCharacters(CampType targetCamp, bool isInBattlePhase)
    {
        if (targetCamp != CampType.MOUNTAIN && targetCamp != CampType.SEASIDE)
        {
            Debug.Log("Error - Not Available CampType");
            return -1;
        }
        
        int numOfTargetUnit = 0;
        // CheckGameOver passes true through GetDoubtVar, so the doubt check after a battle uses
        // the count taken at InitBattleValues.
        if (!isInBattlePhase)
            numOfTargetUnit = PreGetAdvNumberAtBattleByCharManager(targetCamp);
        else
            numOfTargetUnit = targetCamp == CampType.MOUNTAIN ? _advNumAtBattle[0] : _advNumAtBattle[1];
        // Example: 5 supporters fall in band 1 (4-6), and 11 or 0 give -1, which zeroes every
        // bonus.
        if (numOfTargetUnit <= 0 || numOfTargetUnit > 10) return -1;

        if (numOfTargetUnit <= 3) return 0;
        else if (numOfTargetUnit <= 6) return 1;
        else return 2;
    }
    
    // BattleSupporter 갯수 세기 전처리 과정.
    sbyte PreGetAdvNumberAtBattleByCharManager(CampType targetCamp)
    {
        // Counts ready characters of the camp from CharacterManager and narrows the count to
        // sbyte.
        var currentlySelectedChars = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle == true);
        return (sbyte) currentlySelectedChars?.Count(x => x.Camp == targetCamp);
    }

    /// <summary>
    /// Free mode reads its difficulty from FM_StageManager, and other modes from the saved record.
    /// NORMAL maps to 1, HARD to 2, and anything else to 0.
    /// </summary>
    private sbyte GetBonusTableColByDiffiulty
    {
        get
        {
            var difficulty = StageView.Instance.IsFreeMode ?
                FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
            switch (difficulty)
            {
                case DifficultyType.NORMAL: return 1;
                case DifficultyType.HARD:   return 2;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Picks the bonus-table row from direct support and the NORMAL win grade. Row 0 means no
    /// direct support, -2 means the other camp was supported, and -1 means an invalid camp or
    /// grade.
    /// </summary>
    private sbyte GetBonusTableRowByPowerAndSup(CampType targetCamp)
    {
        if (targetCamp != CampType.MOUNTAIN && targetCamp != CampType.SEASIDE)
        {
            Debug.Log("Error - Not Available CampType");
            return -1;
        }
        
        // INN support is treated like no support, so the row is 0 and the tip is skipped.
        if (_friendlyCampByDirectSupport == CampType.NONE || _friendlyCampByDirectSupport == CampType.INN) return 0;
        else if(_friendlyCampByDirectSupport != targetCamp) return -2;
        else
        {
            // The grade comes from the NORMAL scenario, so CalculateWinRateWithoutBattleSkill
            // should have run. Otherwise a missing entry reads as EQUAL, which gives row 2.
            switch (GetWinGrade_Normal(targetCamp))
            {
                case WinRateGrade.MUSTLOSE:
                case WinRateGrade.WEAK:  return 1;
                case WinRateGrade.EQUAL: return 2;
                case WinRateGrade.STRONG: return 3;
                case WinRateGrade.MUSTWIN: return 3;
                default:
                    Debug.Log("Error - Not Available WinRateGrade");
                    return -1;
            }
        }
    }

    /// <summary>
    /// 전투가 시작되기 전에 배틀 관련 전역 변수 초기화.
    /// </summary>
    public void InitBattleValues()
    {
        // The order matters: it clears the roster and reserved skill, resets battle totals and
        // skill state (including direct support), and only then snapshots headcounts and base tips
        // from the current selection.
        _allBTCharacters.Clear();
        _reservedSkill = null;
        ResetValuesBeforeCalculateBattleData();
        ResetBattleVariablesBySkill();
        
        isBattleStart = false;

        // Headcounts frozen here feed the battle-phase headcount band, so changes made later to
        // ReadyToBattle do not move it.
        _advNumAtBattle = new[] 
        { 
            PreGetAdvNumberAtBattleByCharManager(CampType.MOUNTAIN), 
            PreGetAdvNumberAtBattleByCharManager(CampType.SEASIDE)
        };
        
        // Base tips are computed after direct support is cleared, and later skill changes do not
        // recompute them.
        _goldTipsNoSkill = new [] 
        { 
            PreCalculateDefaultTip(CampType.MOUNTAIN), 
            PreCalculateDefaultTip(CampType.SEASIDE)
        };
    }
    /// <summary>
    /// Clears per-battle totals and token pools, and gives _deadUNames a fresh list, so a new call
    /// never shares it with a previous reader.
    /// </summary>
    private void ResetValuesBeforeCalculateBattleData()
    {
        _atkPower_forest = 0;
        _atkPower_seaside = 0;
        _will_forest = 0;
        _will_seaside = 0;
        _alivedTokens_forest.Clear();
        _alivedTokens_seaside.Clear();
        _deadUNames = new List<string>();
    }
    /// <summary>
    /// Clears the winner, direct support and the front-unit list. CancelSelectedBattleSkill also
    /// uses it.
    /// </summary>
    private void ResetBattleVariablesBySkill()
    {
        _winnerCamp = CampType.NONE;
        _friendlyCampByDirectSupport = CampType.NONE;

        _btUnitAtFront.Clear();
    }

    /// <summary>
    /// 전투에 참가하는 배틀 캐릭터들을 추가.
    /// </summary>
    /// <param name="uiBTCharacter"></param>
    public void AddCharacter(CharacterForBattle uiBTCharacter)
    {
        // Duplicates are not checked. A character added twice contributes its tokens and attack
        // twice in CalculateBattleData.
        _allBTCharacters.Add(uiBTCharacter);
    }

    /// <summary>
    /// Rebuilds attack totals, token pools and will from the registered characters.
    /// ReserveBattleSkill and CancelReservedBattleSkill call it again, so the pools always reflect
    /// the current roster.
    /// </summary>
    public void CalculateBattleData()
    {
        ResetValuesBeforeCalculateBattleData();

        for (int i = 0; i < _allBTCharacters.Count; i++)
        {
            var curBTChar = _allBTCharacters[i];
            // Disabled characters add no tokens, attack or will.
            if(!curBTChar.IsEnabled)
                continue;
            
            if (curBTChar.Camp == CampType.MOUNTAIN)
            {
                _atkPower_forest += curBTChar.CurCombatPower;
                // A character with MaxHP 4 adds four references of itself to the pool and 400
                // will.
                for (int j = 0; j < curBTChar.MaxHP; j++)
                    _alivedTokens_forest.Add(curBTChar);

                // 의지는 최대 HP의 100배.
                _will_forest += curBTChar.MaxHP * 100;
            }
            else if (curBTChar.Camp == CampType.SEASIDE)
            {
                _atkPower_seaside += curBTChar.CurCombatPower;
                for (int j = 0; j < curBTChar.MaxHP; j++)
                    _alivedTokens_seaside.Add(curBTChar);
                _will_seaside += curBTChar.MaxHP * 100;
            }
        }
    }

    /// <summary>
    /// Resolves the battle and returns one DrawedTokensInfo per turn, listing for each camp which
    /// units were drawn and their effects. Calling CalculateBattleData first fills the pools, and
    /// this method consumes them.
    /// </summary>
    public List<DrawedTokensInfo> StartBattle()
    {
        // If a CLEAN-category skill is in use, the battle takes one turn in which every token of
        // both camps is drawn.
        bool isEffectedByCleanUp = SkillManager.Instance.BattleSkills.Exists(x =>
            x.GroupID == (int)BattleSkillCategory.CLEAN && x.State == SkillState.ON_USING
        );
        
        // 드로잉 결과의 "턴" 단위 묶음.
        var result = new List<DrawedTokensInfo>();
        
        // 턴당 최대 피해량.
        int CLAMP = 100;
        var fromForest2Seaside = 0;
        var fromSeaside2Forest = 0;

        List<(string, List<BtCharThumbFXType>)> insidePopupOfForest = 
            new List<(string, List<BtCharThumbFXType>)>();
        List<(string, List<BtCharThumbFXType>)> insidePopupOfSeaside =
            new List<(string, List<BtCharThumbFXType>)>();
        
        // 예약된 지원 효과를 활성화.
        for (int i = 0; i < _allBTCharacters.Count; i++)
        {
            // Reserved support effects on every registered character become ACTIVED here. Avoid
            // and provoke checks only count ACTIVED effects.
            var targetBtChar = _allBTCharacters[i];
            var supFxOnMe = targetBtChar.SupFxOnMe;
            if (supFxOnMe != null && supFxOnMe.Count > 0)
            {
                foreach (var fx in supFxOnMe)
                {
                    if (fx.State == SupFxState.RESERVED)
                    {
                        fx.ReflectSupEffectState(SupFxState.ACTIVED);
                    }
                }
            }
        }
        
        // CLEAN UP의 남은 사람 모두 뽑기
        if (isEffectedByCleanUp)
        {
            // Both camps are drained in full, so the winner check below ends in NONE.
            insidePopupOfForest = DrawAllAlivedTokensByCleanUp(CampType.MOUNTAIN);
            insidePopupOfSeaside = DrawAllAlivedTokensByCleanUp(CampType.SEASIDE);

            var insideInfo = new DrawedTokensInfo()
            {
                inForestOnThisTime = insidePopupOfForest.ConvertAll(s => s),
                inSeasideOnThisTime = insidePopupOfSeaside.ConvertAll(s => s),
            };
            
            result.Add(insideInfo);
        }
        else
        {
            // 한쪽이 전멸할 때까지 서로 뽑기.
            while (_alivedTokens_forest.Count > 0 && _alivedTokens_seaside.Count > 0)
            {
                insidePopupOfForest.Clear();
                insidePopupOfSeaside.Clear();
            
                // Each turn a camp deals at most 100 damage, matching the 100 will per HP point,
                // so at most about one token per turn beyond what was already owed.
                fromForest2Seaside = Mathf.Min(_atkPower_forest, CLAMP);
                fromSeaside2Forest = Mathf.Min(_atkPower_seaside, CLAMP);
                // Will never goes below 0. At 0, DrawAlivedToken takes every remaining token of
                // that camp.
                _will_forest = Mathf.Max(_will_forest - fromSeaside2Forest, 0);
                _will_seaside = Mathf.Max(_will_seaside - fromForest2Seaside, 0);

                // Both camps draw in the same turn, after both wills are reduced, so neither
                // side's losses this turn affect the other side's damage until the next turn.
                insidePopupOfForest = DrawAlivedToken(CampType.MOUNTAIN);
                insidePopupOfSeaside = DrawAlivedToken(CampType.SEASIDE);

                // Both lists are always non-null for these two camps, so every turn is recorded.
                if (insidePopupOfForest != null && insidePopupOfSeaside != null)
                {
                    var insideInfo = new DrawedTokensInfo()
                    {
                        inForestOnThisTime = insidePopupOfForest.ConvertAll(s => s),
                        inSeasideOnThisTime = insidePopupOfSeaside.ConvertAll(s => s),
                    };
                    result.Add(insideInfo);
                }
            }
        }

        // Winner order: MOUNTAIN if it still has tokens, otherwise SEASIDE if it does, otherwise
        // NONE.
        _needShowingGotUp = false;

        if (_alivedTokens_forest.Count > 0)
        {
            _winnerCamp = CampType.MOUNTAIN;
        }
        else if (_alivedTokens_seaside.Count > 0)
        {
            _winnerCamp = CampType.SEASIDE;
        }
        else
        {
            _winnerCamp = CampType.NONE;
        }
        // The game-over flags depend on _winnerCamp, so they are set only after the winner is
        // known.
        CheckGameOver();
        
        isBattleStart = true;

        return result;
    }

    /// <summary>
    /// Sets the two game-over flags from the winner. Winning against the directly supported camp is
    /// a break-away. Otherwise the winner's doubt plus its battle-phase doubt change is compared
    /// with its maximum.
    /// </summary>
    private void CheckGameOver()
    {
        int dbt, maxDbt, dbtVar;
        switch (_winnerCamp)
        {
            case CampType.MOUNTAIN:
                // MOUNTAIN winning while SEASIDE was directly supported is a break-away, and the
                // doubt check is skipped.
                if (_friendlyCampByDirectSupport == CampType.SEASIDE)
                {
                    _isGameOver_BreakAway = true;
                    _isGameOver_MaxDoubt = false;
                    return;
                }
                else
                {
                    _isGameOver_BreakAway = false;
                    dbt = InnManagerOnStage.Instance.CampStat_Mou.CurDoubt;
                    maxDbt = InnManagerOnStage.Instance.CampStat_Mou.MaxDoubt;
                    dbtVar = GetDoubtVar(CampType.MOUNTAIN, true);
                    int tokenCount = GetTokenCount(CampType.MOUNTAIN);
                    int goldTip = GetGoldTipForSup(CampType.MOUNTAIN);
                    break;
                }
            case CampType.SEASIDE:
                if (_friendlyCampByDirectSupport == CampType.MOUNTAIN)
                {
                    _isGameOver_BreakAway = true;
                    _isGameOver_MaxDoubt = false;
                    return;
                }
                else
                {
                    _isGameOver_BreakAway = false;
                    dbt = InnManagerOnStage.Instance.CampStat_Sea.CurDoubt;
                    maxDbt = InnManagerOnStage.Instance.CampStat_Sea.MaxDoubt;
                    dbtVar = GetDoubtVar(CampType.SEASIDE, true);
                    int tokenCount = GetTokenCount(CampType.SEASIDE);
                    int goldTip = GetGoldTipForSup(CampType.SEASIDE);
                    break;
                }
            default:
                _isGameOver_BreakAway = false;
                _isGameOver_MaxDoubt = false;
                return;
        }
        

        // Example: doubt 95 with a change of +7 against a maximum of 100 gives 102, which is a
        // max-doubt game over. A draw returns earlier with both flags false.
        if (dbt + dbtVar >= maxDbt)
            _isGameOver_MaxDoubt = true;
        else
            _isGameOver_MaxDoubt = false;
    }

    /// <summary>
    /// 랜덤하게 전사한 캐릭터의 HP를 삭감하고 Popup에 출력할 데이터를 삽입하는 메소드.
    /// </summary>
    /// <param name="targetCamp"></param>
    private List<(string, List<BtCharThumbFXType>)> DrawAlivedToken(CampType targetCamp)
    {
        // Draws this turn's losses for one camp. It leaves ceil(will/100) tokens and draws the
        // rest one at a time, applying provoke, avoid and death. Other camp values return null.
        if (targetCamp != CampType.MOUNTAIN && targetCamp != CampType.SEASIDE)
            return null;

        List<(string, List<BtCharThumbFXType>)> resultList = 
            new List<(string, List<BtCharThumbFXType>)>();

        List<CharacterForBattle> alivedTokens = 
            targetCamp == CampType.MOUNTAIN ? _alivedTokens_forest : _alivedTokens_seaside;
        float will = targetCamp == CampType.MOUNTAIN ? _will_forest : _will_seaside;

        // Starts from every remaining token, which is the full draw when will has reached 0.
        int drawCount = alivedTokens.Count;

        // 남은 의지 100당 토큰 1개(올림)는 뽑지 않는다.
        if (will > 0)
        {
            // Example: will 250 gives (249 * 0.01) + 1 = 3.49, truncated to 3 kept tokens. With 10
            // alive, 7 are drawn. Will 300 also keeps 3, and will 301 keeps 4.
            drawCount -= (int) (((will - 1) * 0.01f) + 1);
        }

        for (int i = 0; i < drawCount; i++)
        {
            var targetIndex = 0;
            CharacterForBattle drawnUnit = null;

            // Popup에 출력할 캐릭터 정보. 
            string spawnId;
            var thumbFXs = new List<BtCharThumbFXType>();
            
            // 전사자 추첨을 실시하기 전에 도발 여부 확인.
            var checkedResult = FindIndexThroughCheckingProvocation(targetCamp);
            // The index is either a provoking unit's token or a uniform random one. It is chosen
            // again for each draw because the pool shrinks.
            targetIndex = checkedResult.Item1;
            if (checkedResult.Item2)
                thumbFXs.Add(BtCharThumbFXType.PROVOKE);

            // The drawn token points at its character, so HP and effects are read from that shared
            // object.
            drawnUnit = alivedTokens[targetIndex]; 

            // 회피 유무 확인.
            bool isAvoided = CheckAvoidDrawn(drawnUnit);

            if (isAvoided)
                thumbFXs.Add(BtCharThumbFXType.AVOID);
            
            // An avoided token stays in the pool. The pool then stays above the will-based target,
            // so the next turn draws more tokens to catch up.
            if (!isAvoided)
            {
                // Each draw costs 1 HP. On death, the camp loses the character's current combat
                // power.
                var isDead = drawnUnit.ReduceHPAndCheckDeath(1);
                if (isDead)
                {
                    if (targetCamp == CampType.MOUNTAIN)
                        _atkPower_forest -= drawnUnit.CurCombatPower;
                    else
                        _atkPower_seaside -= drawnUnit.CurCombatPower;
                    
                    // 사망 연출 추가.
                    thumbFXs.Add(BtCharThumbFXType.DEAD);
                    
                    if(!drawnUnit.IsNPC)
                        _deadUNames.Add(drawnUnit.Body.UName);
                }
                
                // The token is removed only after a hit, so a character with several tokens still
                // has its others in the pool.
                alivedTokens.RemoveAt(targetIndex);
            }
            
            // Avoided draws are still reported, with the AVOID effect, so the popup shows every
            // draw.
            spawnId = drawnUnit.BattleID;
            resultList.Add((spawnId, thumbFXs));
        }
        
        return resultList;
    }
    
    /// <summary>
    /// Used only for CLEAN. It takes tokens from the front of the pool until none are left, with no
    /// avoid or provoke checks, so the order follows the pool as built.
    /// </summary>
    private List<(string, List<BtCharThumbFXType>)> DrawAllAlivedTokensByCleanUp(CampType targetCamp)
    {
        if (targetCamp != CampType.MOUNTAIN && targetCamp != CampType.SEASIDE)
            return null;

        List<(string, List<BtCharThumbFXType>)> resultList =
            new List<(string, List<BtCharThumbFXType>)>();

        List<CharacterForBattle> alivedTokens =
            targetCamp == CampType.MOUNTAIN ? _alivedTokens_forest : _alivedTokens_seaside;

        int drawCount = alivedTokens.Count;

        for (int i = 0; i < drawCount; i++)
        {
            CharacterForBattle drawnUnit = null;
            string spawnId;
            var thumbFXs = new List<BtCharThumbFXType>();
            
            // Index 0 is taken each time and then removed, so the loop walks the whole original
            // pool.
            drawnUnit = alivedTokens[0];  
            var isDead = drawnUnit.ReduceHPAndCheckDeath(1);
            if (isDead)
            {
                if (targetCamp == CampType.MOUNTAIN)
                    _atkPower_forest -= drawnUnit.CurCombatPower;
                else
                    _atkPower_seaside -= drawnUnit.CurCombatPower;
                
                // 사망 연출 추가.
                thumbFXs.Add(BtCharThumbFXType.DEAD);
                
                if(!drawnUnit.IsNPC)
                    _deadUNames.Add(drawnUnit.Body.UName);
            }
                
            // Every token is removed whether or not its character died.
            alivedTokens.RemoveAt(0);
            spawnId = drawnUnit.BattleID;
            resultList.Add((spawnId, thumbFXs));
        }
        return resultList;
    }

    /// <summary>
    /// Adds up the second value of every active avoid effect as a percent chance, with a floor of
    /// 0.
    /// </summary>
    private bool CheckAvoidDrawn(CharacterForBattle btUnit)
    {
        var avoid = 0;
        foreach (var fx in btUnit.SupFxOnMe)
        {
            if (fx.SupType == SupportType.BT_U_AVOID && fx.State == SupFxState.ACTIVED)
            {
                avoid += CommonMethods.ConvertSupParamToInt(fx.Param).Item2;
            }
        }
        avoid = Math.Max(0, avoid);

        // Random.Range with ints returns 0-99 here, so avoid 30 succeeds on 30 of 100 values and
        // avoid 100 or more always succeeds.
        if (UnityEngine.Random.Range(0, 100) < avoid)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Works the same way as the avoid roll, but sums active provoke effects. It is rolled for each
    /// provoking unit on each draw.
    /// </summary>
    private bool IsSucceedProvocation(CharacterForBattle btUnit)
    {
        var provoke = 0;
        foreach (var fx in btUnit.SupFxOnMe)
        {
            if (fx.SupType == SupportType.BT_U_PROVOKE && fx.State == SupFxState.ACTIVED)
            {
                provoke += CommonMethods.ConvertSupParamToInt(fx.Param).Item2;
            }
        }
        provoke = Math.Max(0, provoke);

        if (UnityEngine.Random.Range(0, 100) < provoke)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns the token index to draw and whether provocation chose it. Units whose provoke roll
    /// succeeds pull the draw onto their tokens, and otherwise the pick is uniform.
    /// </summary>
    private (int, bool) FindIndexThroughCheckingProvocation(CampType targetCamp)
    {
        int resultIndex;
        bool isProvoked = false;
        var targetCampTokens = 
            targetCamp == CampType.MOUNTAIN ? _alivedTokens_forest : _alivedTokens_seaside;

        var keywordProvoke = "sup_BTUnitProvoke";
        var provokerList = new List<CharacterForBattle>();
        
        // Candidates are registered characters of the camp with the provoke effect active, whether
        // or not they still have tokens.
        var BTUnitWithProvoke = AllBTCharacters.FindAll(
            x => x.Camp == targetCamp && x.HasSupEffectInActive(keywordProvoke));
        
        if (BTUnitWithProvoke?.Count > 0)
        {
            for (int i = 0; i < BTUnitWithProvoke.Count; i++)
            {
                if (IsSucceedProvocation(BTUnitWithProvoke[i]))
                {
                    // A successful provoker adds all its remaining tokens, so it is weighted by HP
                    // left. If A has 3 tokens and B has 1 and both succeed, A is picked 3 times in
                    // 4.
                    provokerList.AddRange(targetCampTokens.FindAll(x => x == BTUnitWithProvoke[i]));
                }
            }
        }

        if (provokerList?.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, provokerList.Count); 
            CharacterForBattle provokeTarget = provokerList[randomIndex];
            // The first token of the chosen character is used. Any token of the same character has
            // the same effect, because they share one object.
            resultIndex = targetCampTokens.FindIndex(
                x => x == provokeTarget
            );
            isProvoked = true;
        }
        else
        {
            // No successful provoker means every remaining token is equally likely.
            resultIndex = UnityEngine.Random.Range(0, targetCampTokens.Count);
        }

        return (resultIndex, isProvoked);
    }

    /// <summary>
    /// Camp and all-target skills open the camp selection buttons. Unit-target skills do nothing
    /// here, and other target types return.
    /// </summary>
    public void SelectBattleSkill(BattleSkill refSkill)
    {
        switch (refSkill.TargetType)
        {
            case BSkillTargetType.CAMP:
            case BSkillTargetType.ALL:
                // '지키기'. '공성'
                BattleWindow.Instance.ActivateSelectingCampButtons(refSkill);
                break;
            case BSkillTargetType.UNIT:
                break;
            default:
                return;
        }
    }
    
    /// <summary>
    /// Hides the camp buttons and resets the winner, direct support and the front-unit list. It
    /// does not recalculate battle data.
    /// </summary>
    public void CancelSelectedBattleSkill(BattleSkill refSkill)
    {
        BattleWindow.Instance.DeactivateSelectingCampBtns();
        ResetBattleVariablesBySkill();
    }
    
    /// <summary>
    /// 배틀스킬 예약.
    /// </summary>
    /// <param name="battleSkill"></param>
    /// <param name="selectingCampType"></param>
    public void ReserveBattleSkill(BattleSkill battleSkill, CampType selectingCampType)
    {
        // The flag stays set until StageView finishes leaving skill mode and runs the callback.
        _isInSkillSetupProgress = true;
        
        battleSkill.Reserve(selectingCampType);

        // 등록된 BattleUnit의 적용 위치를 갱신
        RefreshShowBtUnitsAtFront();
        
        // Pools and attack totals are rebuilt after the skill is reserved and the units are
        // repositioned, so the UI refresh below reads values that include the skill.
        CalculateBattleData();
        // A hostile skill on a camp counts as supporting the other camp. Any target other than
        // MOUNTAIN maps the support to MOUNTAIN.
        if (battleSkill.IsFriendly)
            _friendlyCampByDirectSupport = selectingCampType;
        else
            _friendlyCampByDirectSupport = selectingCampType != CampType.MOUNTAIN ? CampType.MOUNTAIN : CampType.SEASIDE;

        BattleWindow.Instance.ReflectBattleVar();

        BattleWindow.Instance.RefreshUITokens();

        _reservedSkill = battleSkill;
        BattleWindow.Instance.DeactivateSelectingCampBtns();

        // Passing false leaves skill mode. The setup flag clears only when this callback runs.
        StageView.Instance.OnSkillMode(false, () =>
        {
            _isInSkillSetupProgress = false;
            if (NeedsTutorial)
            {
                _ = RecordDataManager.Instance.CurWeekCode;
            }
        });
        
    }

    private bool NeedsTutorial => !StageView.Instance.IsFreeMode && StageManager.Instance.NeedsTutorial;

    /// <summary>
    /// Mirrors ReserveBattleSkill: it cancels, repositions, recomputes and refreshes, and clears
    /// direct support. The flag is cleared synchronously at the end.
    /// </summary>
    public void CancelReservedBattleSkill(BattleSkill battleSkill)
    {
        _isInSkillSetupProgress = true;
        battleSkill.CancelReserved();

        // 등록된 BattleUnit의 적용 위치를 갱신
        RefreshShowBtUnitsAtFront();
        
        // Recomputing after the cancel drops any tokens the skill had added to the roster.
        CalculateBattleData();
        _friendlyCampByDirectSupport = CampType.NONE;

        BattleWindow.Instance.ReflectBattleVar();

        BattleWindow.Instance.RefreshUITokens();

        _reservedSkill = null;

        BattleWindow.Instance.DeactivateSelectingCampBtns();
        // Unlike ReserveBattleSkill, nothing here waits for a callback before clearing the flag.
        _isInSkillSetupProgress = false;
    }

    /// <summary>
    /// Removes every reference to the destroyed character, so later roster loops and provoke checks
    /// never see it.
    /// </summary>
    public void UpdateBTCharListWhenBTCharDestroy(CharacterForBattle target)
    {
        _allBTCharacters.RemoveAll(x => x == target);
    }

    /// <summary>
    /// BtUnit를 좌표대로 재배치.
    /// </summary>
    void RefreshShowBtUnitsAtFront()
    {
        // The layout table is chosen by whether the unit count is even or odd. Each row gives an
        // x,y pair.
        int[,] posList = _btUnitAtFront.Count % 2 == 0 ? BattleWindow.Instance.PosForEvenNumNPC : BattleWindow.Instance.PosForOddNumNPC;
        
        for (int i = 0; i < _btUnitAtFront.Count; i++)
        {
            int numIndex = i;
            // Units beyond the table's row count all reuse row 0 and log a warning.
            if (i >= posList.GetLength(0))
            {
                Debug.LogWarning("Warning: Supporter Count > PosLists Count");
                numIndex = 0;
            }

            int x = posList[numIndex, 0];
            int y = posList[numIndex, 1];
            
            // SEASIDE units are mirrored to negative x, and MOUNTAIN units use x as given. Any
            // other camp goes to x 0 at row 1's y, which needs a table with at least two rows.
            if (_btUnitAtFront[i].Camp == CampType.SEASIDE)
                _btUnitAtFront[i].transform.localPosition = new Vector3(x * -1, y, 0);
            else if(_btUnitAtFront[i].Camp == CampType.MOUNTAIN)
                _btUnitAtFront[i].transform.localPosition = new Vector3(x, y, 0);
            else    // 그 외 캠프는 중앙에 배치.
                _btUnitAtFront[i].transform.localPosition = new Vector3(0, posList[1, 1], 0);
                
            // Every listed unit is made visible after it is placed.
            _btUnitAtFront[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Units are not shown until the next RefreshShowBtUnitsAtFront, and the same unit can be added
    /// twice.
    /// </summary>
    public void AddBtNpcAtFrontList(CharacterForBattle target)
    {
        _btUnitAtFront.Add(target);
    }
    
    /// <summary>
    /// The unit is hidden before removal, so it does not stay on screen after leaving the list.
    /// </summary>
    public void RemoveBtNpcAtFrontList(CharacterForBattle target)
    {
        target.gameObject.SetActive(false);
        _btUnitAtFront.Remove(target);
    }

    /// <summary>
    /// Checks registered characters by their body's UName. Characters with no Body are compared
    /// through the ?? fallback instead of throwing.
    /// </summary>
    public bool HasUnitOnBattleByUName(string uName)
    {
        return _allBTCharacters.Exists(x => (x.Body?.UName ?? "") == uName);
    }
}
