/*
 * Gathers the stage's shared enumerations for skills, support effects, spawning, tiles, UI states,
 * views, weather, weeks and workers. Most members carry explicit numbers with gaps, blocks or
 * repeated values, so a member is identified by its number rather than its position. Reordering
 * lines changes nothing, while renumbering changes what every integer cast to these types means.
 * Where zero is a real case, a default-initialised field reads as that case rather than as a none
 * value.
 */
using UnityEngine;

public enum SkillGeneratorType
{
    Inn = 0,
    Happening = 1,
    Weather = 2,
    Leader = 10,
}

public enum SkillGroup
{
    /// <summary>
    /// Values repeat across prefixes: the B_ groups reuse 1 to 3 from the M_ groups, and
    /// M_L_COPYCAT_LOW, M_WEATHER and M_NOTPLAYER all share 0. These names therefore compare equal,
    /// and ToString on such a value yields only one of them.
    /// </summary>
    M_I_SIGNBOARD = 1,
    M_I_FOODSTALL = 2,
    M_I_CAFFEINE = 3,
    M_I_WHEEL = 4,
    M_I_LEAFLET_CHAP = 11,
    M_L_PROMOTE = 5,
    M_L_WAIT = 6,
    M_L_PORTAL = 7,
    M_L_AMBUSH = 8,
    M_L_COPYCAT = 9,
    M_L_COPYCAT_LOW = 0,
    M_L_BUSKER = 10,
    M_WEATHER = 0,
    M_NOTPLAYER = 0,
    B_I_GUARD = 1,
    B_L_ENGAGE = 2,
    B_L_CLEAN = 3,
    M_S_PROMOTE = 12,
    M_L_SINGLE_02 = 13,
    M_L_WORK = 14,
    M_N_SPECIALSTAFF = 15,
    M_L_INVESTIGATE = 16,
    M_L_MONSTER_REPELLENT = 17,
    A_TURNING_POINT_CHAOS = 10,     // Bami's busker, as the tutorials that name it ask for group 10
    S_DOUBLE_PACE_SULK = 5,         // Sara's promotion, as the tutorials that name it ask for group 5
    S_LEADER_Caffeine = 9,          // Sara's copy-cat, the leader card that a placed copy (group 0) firms up with it
}

public enum SkillState
{
    NOT_USE = 0,
    LOCKED = 1,
    NORMAL = 2,
    SELECTED = 3,
    RESERVED = 4,
    ON_USING = 5,
    ON_COOLDOWN = 6,
    EXHAUSTED = 7,
    RESULT = 8,
    CANT_USE_NOW = 9,
}

public enum SkillUsingType
{
    None = 0,
    Move = 1,
    Battle = 2,
}

[System.Serializable]
public enum SoundType
{
    BGM = 0,
    SFX = 1,
    AMBIENCE = 2,
}

public enum SpawnType
{
    BALANCE = 0,
    LINEAR = 1,
    RUSH_EARLY = 2,
    RUSH_MID = 3,
    RUSH_LATE = 4,
}

public enum SpawnUnitRatio
{
    ALLRANDOM = 0,
    DEFAULT = 1,
    /// <summary>
    /// Week sets start past 100, so week n maps to 100 + n; for example, WEEK02 is 102.
    /// </summary>
    WEEK01 = 101,
    WEEK02 = 102,
}

public enum StageEventType
{
    HAPPENING = 0,
    QUEST = 1,
    SPAWN = 2,
    ONLY_DIALOGUE = 3,
}

public enum StageMenuTab
{
    /// <summary>
    /// The two negative members are markers rather than tabs; the real tabs run from 0 to 3.
    /// </summary>
    AS_IS = -5,
    NONE = -1,
    MONTHLY_REPORT = 0,
    TODAY_LOG = 1,
    EVENTS = 2,
    SYSTEM = 3,
}

public enum StageObjType
{
    UNIT = 0,
    SKILL_ROW = 11,
    SKILL_GLOBAL = 12,
    ETC = 99,
}

public enum SupFxState
{
    NORMAL = 0,
    RESERVED = 1,
    PRE_ACTIVE = 2,
    ACTIVED = 3,
    RESULT = 4,
    DONE = 5,
}

/// <summary>
/// Prefix blocks: R_ 0 to 8, U_ 21 to 42, BT_U_ 50 to 54, I_ 70 to 103, NOT_USE 999.
/// </summary>
public enum SupportType
{
    /// <summary>
    /// NOT_USE is 999 rather than zero, so a default support type reads as R_MOVCOST_UP. The I_
    /// block skips 81 to 89: I_NOTRIP_SARA is 80 and the next member is 90.
    /// </summary>
    R_MOVCOST_UP = 0,
    R_PULL = 1,
    R_DROPIN_ST = 2,
    R_BEDEATH = 3,
    R_WARP_ST = 4,
    R_PROMOTE = 5,
    R_BUSKER = 6,
    R_MOVCOST_DOWN = 7,
    R_LEAFLET = 8,
    U_STUN = 21,
    U_ATTR_UP = 22,
    U_SPEED_UP = 23,
    U_SPEED_DOWN = 24,
    U_NOSTAY = 25,
    U_BEDEATH = 26,
    U_USEPORTAL = 27,
    U_MUSTENTER = 28,
    U_IMMUNE = 29,
    U_ROBBERIED = 30,
    U_CANCEL_SPAWN = 31,
    U_ENTER_HPN = 32,
    U_GROUP = 33,
    U_ENTER1ST = 34,
    U_SUITE = 35,
    U_NOFACIL = 36,
    U_LEFLET_CHAP = 37,
    U_WANNABUY_AE = 38,
    U_COLDNESS = 39,
    U_NODOUBT = 40,
    U_connect_NCharVisitToM = 41,
    U_connect_NCharVisitToS = 42,
    BT_U_PROVOKE = 50,
    BT_U_AVOID = 51,
    BT_U_TOKEN_UP = 52,
    BT_U_TOKEN_DOWN = 53,
    BT_U_NODOUBT = 54,
    I_SPAWN_VISIT_M = 70,
    I_SPAWN_VISIT_S = 71,
    I_NOFACIL_M = 72,
    I_NOFACIL_S = 73,
    I_UNSTABLEPORTAL = 74,
    I_CLOSEINN = 75,
    I_DOUBLEDOUBT_M = 76,
    I_DOUBLEDOUBT_S = 77,
    I_RUMORDOUBT_M = 78,
    I_RUMORDOUBT_S = 79,
    I_NOTRIP_SARA = 80,
    I_COOLDOWN_UP_INNSKILL = 90,
    I_CANCELSPAWN = 91,
    I_INFINITEAP = 92,
    I_FLOCK_M = 93,
    I_FLOCK_S = 94,
    I_ONTRIP_SARA = 95,
    I_ONTRIP_BUTTER = 96,
    I_RENTAL = 97,
    I_NOTRIP_BAMI = 98,
    I_ANISECB = 99,
    I_JUST_UI = 100,
    I_LEFLET_CHAP_M = 101,
    I_LEFLET_CHAP_S = 102,
    I_ONEDGE = 103,
    NOT_USE = 999,
}

public enum ThemeRank
{
    RANK_S = 0,
    RANK_A = 1,
    RANK_B = 2,
    NONE = 99,
}

public enum TilePosIndex
{
    /// <summary>
    /// F_ slots take 0 to 5 and R_ slots take 6 to 12. Values 7 and 9 are each named twice, once by
    /// a standard room and once by a deluxe room, so each of those pairs compares equal.
    /// </summary>
    F_CAFE = 0,
    F_TAVERN = 1,
    F_TRAINING = 2,
    F_BISTRO_1 = 3,
    F_BISTRO_2 = 4,
    F_SHOP = 5,
    R_STANDARD_TW06_12 = 6,
    R_STANDARD_SN07_12 = 7,
    R_DELUXE_07 = 7,
    R_STANDARD_TW08 = 8,
    R_STANDARD_SN09 = 9,
    R_DELUXE_09 = 9,
    R_DELUXE_10 = 10,
    R_SUITE = 11,
    R_DORMITORY = 12,
}

public enum TileSpaceLvState
{
    /// <summary>
    /// The tens digit gives the level, and a units digit of 1 means OPEN and 2 means GET; for
    /// example, LV3_GET is 32. FIX follows no single pattern: it is 13 and 43 for levels 1 and 4,
    /// but 20 and 30 for levels 2 and 3.
    /// </summary>
    NOT_OPEN = 0,
    LV1_OPEN = 11,
    LV1_GET = 12,
    LV1_FIX = 13,
    LV2_OPEN = 21,
    LV2_GET = 22,
    LV2_FIX = 20,
    LV3_OPEN = 31,
    LV3_GET = 32,
    LV3_FIX = 30,
    LV4_OPEN = 41,
    LV4_GET = 42,
    LV4_FIX = 43,
    HIDE_CLOSE = 99,
}

public enum TileType
{
    Normal = 0,
    SpawnWP = 1,
    Spawn = 2,
    Crossroad = 3,
    GoPast = 4,
    GoAway = 5,
    EnterWP = 6,
    Enter = 7,
    Battle = 8,
    Approach = 9,
    Skill = 10,
}

public enum TileUIState
{
    None = -1,
    Normal = 0,
    Using = 1,
    Upgradable = 2,
    Hide = 99,
}

public enum TipConditionType
{
    WEEK_COUNT = 0,
    HAS_SKILL = 1,
    HAS_EVENT = 2,
    ALL = 99,
}

public enum TitlePoolType
{
    NOTUSE = 99,
    COMMON = 0,
    EXCEPT_JOB = 1,
}

public enum TlcEventType
{
    Weather = 0,
    HpnCase = 1,
    HpnItem = 2,
    Skill = 3,
}

public enum TlcWorkerState
{
    NORMAL = 0,
    SELECTED = 1,
    RESERVED = 2,
    USING = 3,
    NONE = 4,
}

public enum ToastMsgType
{
    None = 0,
    Default = 1,
    Alert = 2,
    Inform = 3,
}

public enum TutorialFileFormat
{
    IMAGE = 0,
    SPINE = 1,
    VIDEO = 2,
}

public enum TutorialPointerType
{
    /// <summary>
    /// Members are declared out of numeric order; BOTTOM holds zero, so an unset pointer type reads
    /// as BOTTOM.
    /// </summary>
    TOP = 2,
    LEFT = -1,
    BOTTOM = 0,
    RIGHT = 1,
}

public enum UIExecuteBtnState
{
    MOVE_NORMAL = 0,
    BATTLE_NORMAL = 1,
    ACTIVE = 2,
    OTHERS = 3,
}

public enum UIMgState
{
    HIDE = 0,
    ALWAYS = 1,
    SUCCESSED = 2,
    SUCCESS_SOON = 3,
    SUCCESS_ING = 4,
    SECRET = 5,
    FAIL_ING = 6,
    FAIL_SOON = 7,
    FAILED = 8,
}

public enum UIkhbBuyState
{
    /// <summary>
    /// FAILED is zero even though it is listed last, so a default buy state reads as FAILED rather
    /// than as bought.
    /// </summary>
    BOUGHT = 1,
    OWNED = 2,
    PURCHASABLE = 3,
    NEED_FTIER = 4,
    NEED_PREV = 5,
    FAILED = 0,
}

public enum UsableTileType
{
    None = 0,
    NormalTile = 1,
    GoAwayTile = 2,
    CITY = 3,
    CROSSROAD = 4,
}

public enum VerInfoMigration
{
    /// <summary>
    /// Values rise strictly down the list, from 0 up to 100 with gaps, so a numeric comparison
    /// between members follows declaration order. NOTYET, at zero, is the default.
    /// </summary>
    NOTYET = 0,
    DEC24 = 1,
    JAN25 = 2,
    APR25 = 20,
    MAY25 = 30,
    JUN25_A = 40,
    JUN25_B = 41,
    JUN25_C = 42,
    JUN25_D = 43,
    OCT25_A = 50,
    OCT25_B = 51,
    OCT25_C = 52,
    NOV25_A = 60,
    JAN26_A = 71,
    MAR26DEV = 80,
    MAR26_A = 81,
    AUG26DEV = 90,
    OCT26 = 100,
}

public enum ViewType
{
    None = 0,
    /// <summary>
    /// General views use 100 to 110, and theme prologues use 200 plus the theme number, so
    /// Theme07PrologueView is 207. The epilogue, trial and free-mode result views sit between 299
    /// and 501.
    /// </summary>
    TitleView = 100,
    InnLobbyView = 101,
    InnAtticView = 102,
    StageView = 103,
    ExtrasView = 104,
    CollectionView = 105,
    MonthlyResultView = 106,
    SaveLoadView = 107,
    CreditView = 108,
    NewGameView = 109,
    FreeModeView = 110,
    Theme01PrologueView = 201,
    Theme02PrologueView = 202,
    Theme03PrologueView = 203,
    Theme04PrologueView = 204,
    Theme05PrologueView = 205,
    Theme06PrologueView = 206,
    Theme07PrologueView = 207,
    Theme08PrologueView = 208,
    Theme09PrologueView = 209,
    Theme10PrologueView = 210,
    Theme11PrologueView = 211,
    Theme12PrologueView = 212,
    EpilogueLobbyView = 299,
    EpilogueView = 300,
    YearlyResultView = 301,
    EpilogueTrialView = 401,
    FM_ResultView = 501,
}

public enum VisitorIncomeType
{
    GOLD = 1,
    FAME = 2,
    DOUBT = 3,
    TIP = 4,
}

public enum WeatherState
{
    NotUse = 0,
    Normal = 1,
    InProgress = 2,
    Done = 3,
    Error = 4,
}

public enum WeatherType
{
    NONE = -1,
    SUNNY = 0,
    RAINY = 1,
    SNOWY = 2,
    GALE = 3,
    LIGHTNING = 4,
    RAINSTORM = 5,
    BLIZZARD = 6,
    HEATWAVE = 7,
}

public enum WeekProgress
{
    /// <summary>
    /// WEEK1 to WEEK4 equal their week number, with NOT_BEGIN at 0 before them and DONE at 5 after
    /// them.
    /// </summary>
    NOT_BEGIN = 0,
    WEEK1 = 1,
    WEEK2 = 2,
    WEEK3 = 3,
    WEEK4 = 4,
    DONE = 5,
}

public enum WinRateGrade
{
    /// <summary>
    /// Grades skip 1 and 5, so the values are not consecutive: MUSTLOSE at 0 and MUSTWIN at 6
    /// bracket WEAK, EQUAL and STRONG at 2 to 4.
    /// </summary>
    MUSTLOSE = 0,
    WEAK = 2,
    EQUAL = 3,
    STRONG = 4,
    MUSTWIN = 6,
}

public enum WorkerState
{
    NORMAL = 0,
    SELECTED = 1,
    RESERVED = 2,
    USING = 3,
}

/// <summary>
/// NONE is -1; a zero-filled field reads WISPIE. ALL (99) stands for every worker in conditions.
/// </summary>
public enum WorkerType
{
    WISPIE = 0,
    SARA = 1,
    BUTTER = 2,
    BAMI = 3,
    MAY = 4,
    NONE = -1,
    ALL = 99,
}

public enum WrCompoType
{
    SKILL = 1,
    ROOM = 2,
    FACIL = 3,
    STAFF = 4,
    KNOWHOW = 5,
    /// <summary>
    /// ERROR is zero, so a default composition type reads as ERROR.
    /// </summary>
    ERROR = 0,
}
