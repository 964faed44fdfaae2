using System;

/// <summary>
/// 정적인 값으로 이루어진 상수들을 모아 둔 Struct이다.<br></br>
/// ()를 통해 인스턴스화 한 후에 참조하는게 아니라, <br />
/// Struct.상수형변수(공개된)로 바로 참조한다.
/// </summary>
public struct DIConstants
{
    #region 빌드 및 플랫폼 타입
    /// <summary>
    /// 이 값이 저장한 상태로, build를 뽑을 경우, <br/>
    /// 보안상 문제가 있으니 주의!!
    /// </summary>
    public static GameBuildType CurBuildType => GameBuildType.RC;
    public static PlatformType CurPlatform => PlatformType.STEAM;
    /// <summary>
    /// Debug.isDebugBuild 를 한 번 더 check할 안전장치겸,<br/>
    /// Infomations 오브젝트 on/off로 분기하기 위한 상수
    /// </summary>
    public static bool ShowBuildInfoObj 
    {
        // Only the build type decides this; unknown build types show the info object.
        get    
        {  switch (CurBuildType)
            {
                case GameBuildType.DEMO: return true;
                case GameBuildType.PROLOGUE: return false;
                case GameBuildType.CBT: return true;
                case GameBuildType.EA: return false;
                case GameBuildType.RC: return false;
                case GameBuildType.DEV: return true;
                case GameBuildType.EXHIBITION: return true;
                default: return true;
            }
        }
    }
    /// <summary>
    /// Steamworks is used only on the Steam platform and never in exhibition builds.
    /// </summary>
    public static bool UseSteamworks { get
        {
            if (CurPlatform == PlatformType.STEAM)
            {
                if (CurBuildType != GameBuildType.EXHIBITION) return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Extra debug logging of the skill lists, on only in development builds.
    /// </summary>
    public static bool CopyModeAvaliable => CurBuildType == GameBuildType.DEV;
    public static bool UseStoveSDK { get
        {
            if (CurPlatform == PlatformType.STOVE)
            {
                if (CurBuildType != GameBuildType.EXHIBITION) return true;
            }
            return false;
        }
    }
    public static string GetDemoLabelForTitle { get {
            // Exhibition builds show the DEMO label on the title.
            if (CurBuildType == GameBuildType.EXHIBITION) return GameBuildType.DEMO.ToString();
            else return CurBuildType.ToString();
        } 
    }
    public static string GetVersionInfo { get {
            // Non-prologue builds prefix the lower-case build type, e.g. RC gives "rc:
            // version...".
            return CurBuildType switch
            {
                GameBuildType.PROLOGUE => "version.1.0.240924",
                GameBuildType.DEMO => CurBuildType.ToString().ToLower() + @": version.0.7.0.260907",
                GameBuildType.CBT => CurBuildType.ToString().ToLower() + @": version.0.7.0.260907",
                GameBuildType.EA => CurBuildType.ToString().ToLower() + @": version.0.7.0.260907",
                GameBuildType.DEV => CurBuildType.ToString().ToLower() + @": version.1.0.0.261023.2.DEV",
                GameBuildType.RC => CurBuildType.ToString().ToLower() + @": version.1.0.0.261023.2",
                GameBuildType.EXHIBITION => CurBuildType.ToString().ToLower() + @": version.0.7.0.260113",
                _ => "",
            };
        }
    }
    #endregion

    /*[--------*/
    #region Directory 경로
    public static string SaveFilePath => "SaveData/savefile.es3";
    #endregion

    /*[--------*/
    #region DATA Conversion Rate
    /// <summary>
    /// (Old) 분기 Sec단위 기준 원본 
    /// </summary>
    public static float StandardMovSpeed = 1f;
    // 게임 시간
    public static int MaxMonthCount = 12;   //actual op is 12
    /// <summary>
    /// Weeks in one month (theme); story stage numbers count weeks across themes, so theme 2
    /// week 2 is stage 6.
    /// </summary>
    public static int WeekCountPerMonth => 4;

    /// <summary>
    /// FreeMode limits stored as byte, so values above 255 cannot be held.
    /// </summary>
    public static byte FM_WEEK_MAX = 10;
    public static byte FM_REROLL_MAX = 2;
    public const byte FM_WREWARDS_MAX = 4; //for fame gain reward condition (table: optional fame pt)
    /// <summary>
    /// FreeMode Cost<br />
    /// 0: 무료<br />
    /// 1: 명포인트 1개당<br />
    /// 2: 바다 포인트 1개당<br />
    /// </summary>
    public static byte[,] FM_ReRollCost = new byte[,] { { 0, 1, 1 }, { 1, 2, 2 }, { 1, 2, 3 } };
    #endregion

    // 챕터별 정보
    public static (int, string, bool) LimitThemeInfos
    {
        // Tuple of (theme count allowed, end trigger name, whether no end trigger applies) chosen
        // by build type; unknown types allow zero themes.
        get
        {
            switch (CurBuildType)
            {
                case GameBuildType.DEMO: return (1, "w04_theme_end", false);
                case GameBuildType.PROLOGUE: return (1, "", true);
                case GameBuildType.CBT: return (3, "cbt_2407_end", false);
                case GameBuildType.EA: return (12, "", true);
                case GameBuildType.DEV: return (12, "", true);
                case GameBuildType.RC: return (12, "", true);
                case GameBuildType.EXHIBITION: return (1, "w04_theme_end", false);
                default: return (0, "", false);
            };
        }
    }

    /// <summary>
    /// 이 값이 저장한 상태로, build를 뽑을 경우,<br/>
    /// 보안상 문제가 있으니 주의!!
    /// </summary>
    public static ChapProgress CurDoneChap => ChapProgress.CHAP_12;

    /// <summary>
    /// SaveDataLoader의 목차를 타고 들어간 다음, 그 안에서의 Migration Version목차로 보시오
    /// </summary>
    public static VerInfoMigration CurVerInfoM => VerInfoMigration.OCT26;        //P1. Lv.2
    /// <summary>
    /// FreeMode saves track their own migration version apart from the stage saves.
    /// </summary>
    public static VerInfoMigration CurVerInfoM_FM => VerInfoMigration.AUG26DEV;        //P1. Lv.2

    /*[--------*/
    #region CHAR
    /// <summary>
    /// 대표 구분자 문자 리턴 ('c#') ,
    /// </summary>
    public static char SeparatorChar => ',';
    /// <summary>
    /// ProgressManager -> hpnAtFacil / 대표 구분자 문자 리턴 ('c#') '/'
    /// </summary>
    public static char SeparatorForSpawnID => '/';
    /// <summary>
    /// ProgressManager -> hpnAtFacil / 대표 구분자 문자 리턴 ('c#') '/'
    /// </summary>
    public static char SeparatorForHpnAtFacil => '/';
    /// <summary>
    /// 대표 구분자 문자 리턴 ('c#') -
    /// </summary>
    public static char SeparatorForTileID => '-';
    /// <summary>
    /// 스킬 범위 표기용 구분자 ('c#') '~'
    /// </summary>
    public static char SeperatorForScope => '~';
    /// <summary>
    /// 스킬 조건 'or' 표기용 구분자 ('c#') '|'
    /// </summary>
    public static char SeperatorForOr => '|';
    /// <summary>
    /// 스받침 / 구분자 ('c#')
    /// </summary>
    public static char SeperatorForSlash => '/';
    /// <summary>
    /// dash - 구분자 ('c#')
    /// </summary>
    public static char SeperatorForDash => '-';
    /// <summary>
    /// 클릭 불가능 상태. 예) 컷씬 진행 중
    /// </summary>

    public static string NotUseTag => "notUse";
    /// <summary>
    /// NoSkill. 대표 태그 값. #endCheck
    /// </summary>
    public static string NoSkillTag => "noSkill";
    /// <summary>
    /// noHpnItem. 대표 태그 값. #endCheck
    /// </summary>
    public static string NoHpnItemTag => "noHpnItem";
    /// <summary>
    /// noSpawn. 대표 태그 값. #endCheck
    /// </summary>
    public static string NoSpawnTag => "noSpawn";
    /// <summary>
    /// noNameTag. 대표 태그 값. #endCheck
    /// </summary>
    public static string NoNameTagForGenID => "noNamgTag";
    #endregion

    /*[--------*/
    #region SKILLTILE
    /// <summary>
    /// Trigger의 tri_Spacee_Grid column에 o가 있을 경우, 스킬 타일의 Lane은 99가 default 이다.
    /// </summary>
    public static int LaneNumOfSkillTile => 99;
    #endregion

    /*[--------*/
    #region SAVE_FILE
    /*Per Load/Save*/
    /// <summary>
    /// 전체 수집 리스트 저장 key
    /// </summary>
    public static string SaveKeyTotalCollection => "totalCollection";          //P1. Lv.2
    /// <summary>
    /// 게임 재시작 여부 판단 key
    /// </summary>
    public static string SaveKeyForContinueStage => "playerInfo_Continuable";              //P1. Lv.2
    /// <summary>
    /// 게임 재시작 여부 판단 key
    /// </summary>
    public static string SaveKeyForContinueFM => "playerInfo_ContinuableFM";              //P1. Lv.2


    /*Timestamp, Write time*/
    public static string SaveKeyPrefix_slotInfo => "slotInfo";       //P1. Lv.2
    public static string SaveKeyPrefix_mainData => "mainData";           //P1. Lv.2

    /*Ch1 chac via TT.LoadSaveFileData_Stage()*/
    /// <summary>
    /// Save file Prefix key of STAGE DATA without Migration ver.
    /// </summary>
    public static string SaveKeyPrefix_stageData => "stageData";         //P1. Lv.2
    public static string SaveKeyPrefix_stageDataFM => "stageDataFM";         //P1. Lv.2
    /// <summary>
    /// Save file Prefix key of STAGE DATA @ FreeMode Stage
    /// </summary>
    public static string SaveKeyPrefix_weeklyDataFM => "weeklyDataFM";       //P1. Lv.2
    #endregion

    /*[WINDOW{C}]*/
    #region SpawnPopup
    /// <summary>
    /// 숙련도에 따른 패배 처리 기준 (0 : null, 1 : Wood, ...)
    /// P1. Lv.1 #txtUpdate
    /// </summary>
    public static float[,] UnitTipRatio => new float[2, 4] { { 0.0f, 0.1f, 0.2f, 0.3f }, { 0.05f, 0.15f, 0.3f, 0.4f } };
    /// <summary>
    /// 명성에 따른 패배 처리 기준 (0 : null, 1 : Wood, ...)
    /// P1. Lv.1 #txtUpdate
    /// </summary> 
    public static float[] UnitFameRatio => new float[4] { 1f, 1.1f, 1.25f, 1.5f };
    /// <summary>
    /// Unit 등급에 따른 Spawn 시 사용하고자하는 시설 확률 Buff.<br />
    /// 0: 출석부(spawnPopup.cs) 클릭 시 return을 0으로 하면 되니까 0으로 메워둔 것<br />
    /// 1 : Noraml Unit으로 생각하면 됨 / 50은 테이블 기본값을 의미<br />
    /// 2 : Rare Unit / 60은 테스트용. 원래 0<br />
    /// 3 : Unique Unit / 70은 테스트용. 원래 0<br />
    /// </summary>
    public static int[] UseFacilProbByGradeAtSpawn => new int[4] { -1, 50, 60, 70 };
    /// <summary>
    /// Unit 등급에 따른 Spawn 시 이익율.<br />
    /// 0 : Noraml Unit<br />
    /// 1 : Rare Unit<br />
    /// 2 : Unique Unit<br />
    /// </summary>
    public static float[] ProfitRatioByUnitGrade => new float[4] { 1f, 1.2f, 1.5f, 2f };
    /// <summary>
    /// Unit 등급에 따른 Spawn 시 사용하고자하는 시설 확률 Buff.<br />
    /// 0 : Noraml Unit / 0 으로 메워둔 것<br />
    /// 1 : Rare Unit<br />
    /// 2 : Unique Unit<br />
    /// </summary>
    public static int[,] Weights_FindRoomByUnitGrade => new int[4, 4] { { 50, 25, 10, 1 }, { 30, 40, 30, 15 }, { 15, 30, 40, 30 }, { 80, 20, 5, 1 } };
    /// <summary>
    /// Unit 등급에 따른 반응 ScriptDialog가 Unlock되는 favorScore.<br />
    /// Index 2 : Rare Unit<br />
    /// Index 1 : Unique Unit<br />
    /// 반환값의 0 elem은 Default Value이다.<br />
    /// Favor는 0부터 시작한다. 그러므로 Index 0은 0fav에서만 가능하다. <br />
    /// </summary>
    public static SByte[,] UnlockInfos_FavorScore_Story => new SByte[,] { { 1, 4, 7 }, { 1, 5, 10 } };
    /// <summary>
    /// Grade 2 reads row 0 column 2 (7); every other grade reads row 1 column 1 (5), not that row's
    /// last value.
    /// </summary>
    public static SByte MaxFavorScore_Story(int intGrade)
    {
        switch (intGrade)
        {
            case 2: return UnlockInfos_FavorScore_Story[0, 2];
            default: return UnlockInfos_FavorScore_Story[1, 1];
        }
    }
    #endregion

    /*Stage/Freemode*/
    #region Stage
    /// <summary>
    /// StageData의 slotN모드에서, 디버깅용 슬롯 이름
    /// </summary>
    public static int OnlyStageSaveSlotNumber => 99;
    /// <summary>
    /// Slot numbers 98 and 99 sit well above the normal slot count of 10, so they cannot clash with
    /// player slots.
    /// </summary>
    public static int FreemodeSlotNumber => 98;
    public static int SaveSlotCountMAX => 10;
    /// <summary>
    /// Doubt 연결 작업이 미진행 되었던 시절에 재료로 사용하던 Doubt 기준값 #txtUpdate
    /// </summary>
    public static int DefaultDoubtMAX => 100;
    /// <summary>
    /// Doubt가 n 이상일 경우, Alert 표시. #safe_alert #txtUpdate
    /// </summary>
    public static int DoubtRateAlertMax => 80;
    /// <summary>
    /// Doubt가 n 미만일 경우. Safe 표시. #safe_alert #txtUpdate
    /// </summary>
    public static int DoubtRateSafeMax => 50;
    #endregion

    /*Freemode*/
    #region Freemode
    public static byte[] FM_FamePointTable => new byte[5] { 5, 10, 20, 40, 60 };
    /// <summary>
    /// FreeMode일 경우 항목별 default 비용 (animal token상인)
    /// </summary>
    public static int[] FameCostPerToken => new int[5] { 70, 100, 130, 170, 200 };
    /// <summary>
    /// [None] FreeMode 확정되면 없앨 것임 - animal token상인
    /// </summary>
    public static int MaxWispNum => 20;
    #endregion

    /*[--------*/
    #region VALUE_USER
    /*초기 세팅 수치*/
    /// <summary>
    /// 초기 세팅 수치 기본 골드 값
    /// </summary>
    public static int InitialGold => 0;
    /// <summary>
    /// 초기 세팅 수치 기본 wispie 수
    /// </summary>
    public static int InitialWispNum => 4;
    /// <summary>
    /// 초기 세팅 수치 유닛의 기본 ability 경험치
    /// </summary>
    public static int[] InitialAbilityExps => new int[3] { 0, 0, 0 };    //temp data

    //FreeMode
    /// <summary>
    /// 초기 세팅 수치 (FreeMode) 기본 명성수치 (숲)
    /// </summary>
    public static int InitialFame_M => 0;
    /// <summary>
    /// 초기 세팅 수치 (FreeMode) 기본 의심수치 (숲)
    /// </summary>
    public static int InitialDoubt_M => 10;
    /// <summary>
    /// 초기 세팅 수치 (FreeMode) 기본 명성수치 (바다)
    /// </summary>
    public static int InitialFame_S => 0;
    /// <summary>
    /// 초기 세팅 수치 (FreeMode) 기본 의심수치 (바다)
    /// </summary>
    public static int InitialDoubt_S => 10;

    /*레벨별 requiredExp*/
    /// <summary>
    /// 레벨별 requiredExp
    /// </summary>
    public static int[] AbilExpTable => new int[] { 0, 30, 60, 100, 140, 180, 230, 280, 330, 380, 440, 500, 560, 620, 680, 750, 820, 890, 960, 1030, 1110, 1190, 1270, 1350, 1430, 1520, 1610, 1700, 1790, 1880, 1980, 2080, 2180, 2280, 2380, 2490, 2600, 2710, 2820, 2930, 3040, 3160, 3280, 3400, 3520, 3640, 3760, 3890, 4020, 4150, 4280, 4410, 4540, 4680, 4820, 4960, 5100, 5240, 5380, 5530, 5680, 5830, 5980, 6130, 6280, 6430, 6590, 6750, 6910, 7070, 7230, 7390, 7560, 7730, 7900, 8070, 8240, 8410, 8580, 8760, 8940, 9120, 9300, 9480, 9660, 9840, 10030, 10220, 10410, 10600, 10790, 10980, 11180, 11380, 11580, 11780, 11980, 12180, 12380 };
    #endregion

    /*[--------*/
    /*AtSpawn*/
    #region STAY_AT_BC
    /// <summary>
    /// TileNumber 중 시설이 아닌 곳의 시작 수. spawnTile tileNumber 값. 
    /// NOT spaceID. 즉, tileNumber는 타일마다의 번호. spaceID는 스페이스 당 유니크한 번호
    /// </summary>
    public static int TileSpacesUID_First => 510001;
    #region ProbabilityAtBC
    /// <summary>
    /// 유닛의 머물 연출 여부를 결정. 스킬 타이밍에 영향을 줌
    /// 재료타일이 아닌 경우(NotSkillTile)에만 적용됨
    /// TB에 설정된 값이 무조건 우선함.
    /// </summary>
    public static int DefaultProb_UsingFacil => 25;
    #endregion
    #endregion

    /*CSVostream*/
    #region TB에 설정된 의심수치 값 보정 (음수일 경우)
    public static int[] DecDoubt_VolunteerRegDoubt => new int[] { -10, -20, -30, -40, -50 };  //P1. Lv.1 #txtUpdate
    /// <summary>
    /// Each of these getters builds a new array on every call, so editing the returned array
    /// changes nothing stored.
    /// </summary>
    public static int ReferCostPerDoubt => 40;  //P1. Lv.1 #txtUpdate
    #endregion

    /*[--------*/
    /*WORK배틀*/
    #region BATTLE
    /// <summary>
    /// 전투 연출 시작 시 적용되는 의심수치 보정 값
    /// TB에 설정된 의심수치 값 보정 (음수일 경우)
    /// </summary>
    public static int DoubtVarAtBattleBegin => 4;   //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 전투 연출 종료 시 적용되는 의심수치 보정 값
    /// TB에 설정된 의심수치 값 보정 (음수일 경우)
    /// </summary>
    public static int DoubtVarAtBattleEnd => 4; //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 전투 페널티 정량요소
    /// </summary>
    public static int BattleCountPenaltyBasis => 3; //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 전투 페널티 정량요소
    /// </summary>
    public static int[] BattleTipPerDeceased => new[] { 2, 5, 10, 20 };
    /// <summary>
    /// 전투보너스 유닛등급에 대한 기여율(%)
    /// </summary>
    public static byte[] BattleBonusWeight => new byte[] { 100, 110, 125, 150 };   //P1. Lv.1 #txtUpdate
    /// <summary>
    /// Cleanup 시 EquipBreakDown 확률
    /// </summary>
    public static byte ProbEquipBreakDownByCleanup => 50;
    /// <summary>
    /// 전투보너스 Factor 의심 정량
    /// </summary>
    public static sbyte[,,] BattleBonusTable_Doubt => ToBattleBonusTable(new sbyte[][] {
        new sbyte[]{ 7, -10, -8, -3}, new sbyte[]{8, -8, -6, -2}, new sbyte[]{10, -6, -4, -1},
        new sbyte[]{ 17, -18, -12, -4}, new sbyte[]{20, -15, -10, -3}, new sbyte[]{25, -12, -8, -2},
        new sbyte[]{ 25, -22, -15, -4}, new sbyte[]{30, -18, -12, -3}, new sbyte[]{37, -14, -9, -2}
    //교역 낮공   교역 밤     교역 새벽     유생 낮공 유생 밤      유생 새벽    무덤 낮공     무덤 밤       무덤 새벽
    //{ {팔로우_S} {팔로우_A} {팔로우_B} }, 
    //{ {팔로우_S} {팔로우_A} {팔로우_B} }, 
    //{ {팔로우_S} {팔로우_A} {팔로우_B} }, 

    });  //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 전투보너스 Factor 길드 토큰
    /// </summary>
    public static sbyte[,,] BattleBonusTable_GuildToken => ToBattleBonusTable(new sbyte[][] {
        new sbyte[]{0, 4, 3, 2}, new sbyte[]{0, 3, 2, 1}, new sbyte[]{0, 2, 1, 0},
        new sbyte[]{0, 4, 3, 2}, new sbyte[]{0, 3, 2, 1}, new sbyte[]{0, 2, 1, 0},
        new sbyte[]{0, 4, 3, 2}, new sbyte[]{0, 3, 2, 1}, new sbyte[]{0, 2, 1, 0}});    //P1. Lv.1 #txtUpdate

    /// <summary>
    /// 3개씩 묶인 4칸 배열을 [묶음, 칸, 배열] 순서의 3차원 테이블로 변환
    /// </summary>
    static sbyte[,,] ToBattleBonusTable(sbyte[][] columns)
    {
        // Input is nine 4-entry columns; column n goes to block n/3 and position n%3, e.g.
        // columns[4] fills table[1, 0..3, 1]. Fewer than nine columns, or columns shorter than
        // four, throw IndexOutOfRangeException.
        sbyte[,,] table = new sbyte[3, 4, 3];
        for (int block = 0; block < 3; block++)
        {
            for (int col = 0; col < 3; col++)
            {
                sbyte[] column = columns[block * 3 + col];
                for (int i = 0; i < 4; i++)
                    table[block, i, col] = column[i];
            }
        }
        return table;
    }
    /// <summary>
    /// 승리확률 도출식 반복횟수 (N)
    /// </summary>
    public static int RepeatCountForWinRate => 1000;        //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 승리확률 도출식 상수값
    /// </summary>
    public static float ConstantForWinProb => 0.001f;       //P1. Lv.1 #txtUpdate
    /// <summary>
    /// 전투력 품질 비교값은 최대 100 (PDF 기획서)
    /// </summary>
    public static int MaxDPS => 100;
    /// <summary>
    /// 전투력 계산 유리 상황일 경우 HPN전투력 상승치
    /// </summary>
    public static float RatioInBT_Weak => 0.4f;
    /// <summary>
    /// 전투력 계산 유리 상황일 경우 HPN전투력 상승치
    /// </summary>
    public static float RatioInBT_Strong => 0.6f;
    #endregion

    /// <summary>
    /// Half the height of the 1440-pixel standard UI; screens shorter than twice this use the log
    /// variant of talk balloons.
    /// </summary>
    public static int STANDARD_UI_HARFHEIGHT_INLOG => 720;

    /// <summary>
    /// Localization keys used from code; each value is its own name.
    /// </summary>
    public static class LOC
    {
        public const string STRSYS_UI_COMMON_CLOSE = nameof(STRSYS_UI_COMMON_CLOSE);
        public const string STRSYS_UI_COMMON_CONFIRM = nameof(STRSYS_UI_COMMON_CONFIRM);
        public const string STRSYS_UI_FM_GAMERESULT_REWARD_DESC1 = nameof(STRSYS_UI_FM_GAMERESULT_REWARD_DESC1);
        public const string STRSYS_UI_FM_GAMERESULT_REWARD_DESC2 = nameof(STRSYS_UI_FM_GAMERESULT_REWARD_DESC2);
        public const string STRSYS_UI_HPNDESC_LASTTURN = nameof(STRSYS_UI_HPNDESC_LASTTURN);
        public const string STRSYS_UI_HPNDESC_NODEADLINE = nameof(STRSYS_UI_HPNDESC_NODEADLINE);
        public const string STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT = nameof(STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT);
        public const string STRSYS_UI_HPNDESC_REMAINEDTURN = nameof(STRSYS_UI_HPNDESC_REMAINEDTURN);
        public const string STRSYS_UI_QUESTCARD_REMAINCOUNT = nameof(STRSYS_UI_QUESTCARD_REMAINCOUNT);
        public const string STRSYS_UI_STAGE_MSG_SUCCESSSTAGE = nameof(STRSYS_UI_STAGE_MSG_SUCCESSSTAGE);
    }
}
