/// <summary>
/// Common 에서 사용하는 리소스명 모음
/// </summary>
public struct DICommonResourceNames
{
    /*아틀라스*/
    public const char SeparatorChar = ',';  //csv 리스트 구분자

    /*여관 이미지*/
    public static string SpriteName_BedIcon => "common_icon_bed";
    public static string SpriteName_GoldIcon => "common_icon_gold";
    public static string SpriteName_GoldIncreaseIcon => "h_gold_increase";
    public static string SpriteName_CapacityIcon => "common_icon_bed_bk";

    /// <summary>
    /// Each of these two-entry arrays is read by index, so an index outside 0–1 throws
    /// IndexOutOfRangeException. readonly fixes only the array reference, so a caller can still
    /// overwrite elements, and every later reader sees the change.
    /// </summary>
    public static readonly string[] SpriteName_FameIcon = { "icon_fame_seaside", "icon_fame_mountain" };
    public static readonly string[] SpriteName_FameIcon_Color = { "inn_stat_fame_s_blue", "inn_stat_fame_s_green" };
    /// <summary>
    /// Returns the same backing array on every call rather than a copy, so it follows the same
    /// element rule as the readonly arrays around it. Its three entries are indexed 0–2.
    /// </summary>
    public static string[] ExpIconName => _expIconName;
    static readonly string[] _expIconName = { "icon_exp_operation", "icon_exp_service", "icon_exp_food" };
    public static readonly string[] SpriteName_DoubtIcon = { "inn_stat_doubt_blue", "inn_stat_doubt_green" };
    public static readonly string[] SpriteName_DoubtDecreaseIcon_Color = { "h_doubt_decrease_s", "h_doubt_decrease_f" };

    /*캐릭터 이미지*/
    public static string GetSpriteNamePrefix_HpnCard_CostType(int costType)
    {
        // Casting an int to CostType always succeeds, even for values with no named member. Any
        // unmatched number falls through to default and yields an empty string rather than an
        // exception.
        var intVal = (CostType)costType;
        switch (intVal)
        {
            // Plain gold and both skill-button states share one sprite prefix. Only the character
            // and all-staff costs get their own.
            case CostType.GOLD:
            case CostType.SKILLBTN_GRAY:
            case CostType.SKILLBTN_RED:
                return "stage_gold";
            // WISPIE uses the stage_ prefix like gold, while the other characters use skillbtn_,
            // so a prefix cannot be built from the name alone.
            case CostType.WISPIE:
                return "stage_wisp";
            case CostType.SARA:
                return "skillbtn_sara";
            case CostType.BUTTER:
                return "skillbtn_butter";
            case CostType.BAMI:
                return "skillbtn_bami";
            case CostType.MAY:
                return "skillbtn_may";
            case CostType.ALL_STAFF_EVENT:
                return "skillbtn_allStaff";
            default:
                return "";
        }
    }

    /// <summary>
    /// This uses the same int-to-enum mapping as the cost lookup. Any value without an arm,
    /// including a WorkerType member not listed, returns an empty string.
    /// </summary>
    public static string GetSpriteTimelineNamePrefix_WorkerType(int workerType) =>
        (WorkerType)workerType switch
        {
            WorkerType.WISPIE => "timeline_wisp",
            WorkerType.SARA => "timeline_sara",
            WorkerType.BUTTER => "timeline_butter",
            WorkerType.BAMI => "timeline_bami",
            WorkerType.MAY => "timeline_may",
            _ => ""
        };
    /// <summary>
    /// Takes the enum directly and covers only three workers. BUTTER, MAY and every other value
    /// return an empty string, so callers need to handle a missing sprite.
    /// </summary>
    public static string GetSpriteName_ForCheckoutStaff(WorkerType workerType) =>
        workerType switch
        {
            WorkerType.WISPIE => "checkout_innlobby_wisp",
            WorkerType.SARA => "checkout_innlobby_sara",
            WorkerType.BAMI => "checkout_innlobby_bami",
            _ => "",
        };

    /// <summary>
    /// For the five same-named members this returns the same prefixes as the cost-type lookup, e.g.
    /// SARA gives skillbtn_sara from both. The two switches only stay interchangeable if they are
    /// edited together.
    /// </summary>
    public static string GetSpriteSkillBtnNamePrefix_WorkerType(int workerType) =>
        (WorkerType)workerType switch
        {
            WorkerType.WISPIE => "stage_wisp",
            WorkerType.SARA => "skillbtn_sara",
            WorkerType.BUTTER => "skillbtn_butter",
            WorkerType.BAMI => "skillbtn_bami",
            WorkerType.MAY => "skillbtn_may",
            _ => ""
        };
    /// <summary>
    /// 작은 크기의 캐릭터 이미지. 예) SARA (O), SERVICE (X), THIEF (X)
    /// </summary>
    public static string GetSpriteCommonIconName_WorkerType(int workerType) =>
        (WorkerType)workerType switch
        {
            WorkerType.WISPIE => "common_icon_wisp",
            WorkerType.SARA => "common_icon_sara",
            WorkerType.BUTTER => "common_icon_butter",
            WorkerType.BAMI => "common_icon_bami",
            WorkerType.MAY => "common_icon_may",
            _ => ""
        };
    /// <summary>
    /// 작은 크기의 캐릭터 이름 문자열리소스 반환 예) SARA (O), SERVICE (X), THIEF (X)
    /// </summary>
    public static string GetStringRichText_WorkerType(int workerType) =>
        (WorkerType)workerType switch
        {
            WorkerType.WISPIE => "[WISPIE]",
            WorkerType.SARA => "[SARA]",
            WorkerType.BUTTER => "[BUTTER]",
            WorkerType.BAMI => "[BAMI]",
            WorkerType.MAY => "[MAY]",
            _ => ""
        };
    /// <summary>
    /// Each result is the matching GetSpriteNamePrefix_HpnCard_CostType prefix with _normal
    /// appended, e.g. MAY gives skillbtn_may and then skillbtn_may_normal. Adding a cost type means
    /// extending both switches.
    /// </summary>
    public static string GetSpriteHpnCostIconName_CostType(int costType)
    {
        var intVal = (CostType)costType;
        switch (intVal)
        {
            case CostType.GOLD:
            case CostType.SKILLBTN_GRAY:
            case CostType.SKILLBTN_RED:
                return "stage_gold_normal";
            case CostType.WISPIE:
                return "stage_wisp_normal";
            case CostType.SARA:
                return "skillbtn_sara_normal";
            case CostType.BUTTER:
                return "skillbtn_butter_normal";
            case CostType.BAMI:
                return "skillbtn_bami_normal";
            case CostType.MAY:
                return "skillbtn_may_normal";
            case CostType.ALL_STAFF_EVENT:
                return "skillbtn_allStaff_normal";
            default:
                return "";
        }
    }

    /*상인 이미지*/
    public static string GetSpriteName_CommenterIcon(int commenterType)
    {
        // Unlike the worker lookups, an unknown commenter type logs a Unity warning before
        // returning an empty string, so a bad value shows in the console.
        switch ((CommenterType)commenterType)
        {
            case CommenterType.SARA:
                return "token_sara_flat";
            case CommenterType.BUTTER:
                return "token_butter_flat";
            case CommenterType.BAMI:
                return "token_bami_flat";
            case CommenterType.MAY:
                return "token_may_flat";
            case CommenterType.FREEMODE:
                return "h_token_fm";
            default:
                UnityEngine.Debug.LogWarning("Error - SpriteName_CommenterIcon");
                return "";
        }
    }

    /// <summary>
    /// Switches on the raw int with no enum. Only 0, 1 and 2 have sprites; any other value,
    /// negatives included, logs a warning and returns an empty string.
    /// </summary>
    public static string GetSpriteName_TokenIcon(int tokenType)
    {
        switch (tokenType)
        {
            case 0:
                return "h_token_mou";
            case 1:
                return "h_token_sea";
            case 2:
                return "h_token_all";
            default:
                UnityEngine.Debug.LogWarning("Error - SpriteName_tokenType");
                return "";
        }
    }
    /// <summary>
    /// Popup variant of the worker sprites. Unlisted values return an empty string.
    /// </summary>
    public static string GetSpriteSkillDescPopupName_WorkerType(int workerType) =>
        (WorkerType)workerType switch
        {
            WorkerType.WISPIE => "stageview_wisp_normal",
            WorkerType.SARA => "stageview_sara_normal",
            WorkerType.BUTTER => "stageview_butter_normal",
            WorkerType.BAMI => "stageview_bami_normal",
            WorkerType.MAY => "stageview_may_normal",
            _ => ""
        };
    /// <summary>
    /// 명성에 따른 등급 아이콘 반환
    /// </summary>
    public static string GetSpriteFameTierIconName(FameTier fameTier, CampType camp)
    {
        // Every camp other than MOUNTAIN, INN included, takes the sea prefix.
        string sName1 = camp == CampType.MOUNTAIN ? "tier_fame_mou_" : "tier_fame_sea_";
        // The tier is written as its underlying integer, so a tier whose value is 3 on MOUNTAIN
        // yields tier_fame_mou_3. Changing FameTier's numeric values changes every generated name.
        return $"{sName1}{(int)fameTier}";  //P1. Lv.2
    }

    /// <summary>
    /// This overload takes no tier and uses the same two-way split: anything but MOUNTAIN gets the
    /// _s icon.
    /// </summary>
    public static string GetSpriteFameTierIconName(CampType camp) 
        => camp == CampType.MOUNTAIN ? "common_icon_fametier_m" : "common_icon_fametier_s";

    /// <summary>
    /// MOUNTAIN maps to the _2 icon and SEASIDE to _1. Other camp values get an empty name.
    /// </summary>
    public static string GetSpriteCampIconName(CampType camp) =>
        camp switch
        {
            CampType.MOUNTAIN => "camp_icon_2",
            CampType.SEASIDE => "camp_icon_1",
            CampType.INN => "camp_icon_inn",
            _ => ""
        };
    public static string GetSpriteCampStampName(CampType camp) =>
        camp switch
        {
            CampType.MOUNTAIN => "flag-bg-forest-stamp",
            CampType.SEASIDE => "flag-bg-seaside-stamp",
            CampType.INN => "flag-bg-inn-stamp",
            _ => ""
        };

    /// <summary>
    /// Like the stamp and icon lookups, only the three listed camps have a title background.
    /// </summary>
    public static string GetSpriteHpnCardTitleBgName(CampType camp) =>
        camp switch
        {
            CampType.MOUNTAIN => "hpncard_titlebg_forest",
            CampType.SEASIDE => "hpncard_titlebg_seaside",
            CampType.INN => "hpncard_titlebg_inn",
            _ => ""
        };

    /// <summary>
    /// Two emblem names read by index, with the same element and range rules as the arrays above.
    /// </summary>
    public static readonly string[] SpriteName_CampEmblem = { "camp_emblem_0_s", "camp_emblem_1_s" };

    /// <summary>
    /// Returns localization keys, not display text. The key digit runs 0–4 in the order WOOD,
    /// BRONZE, SILVER, GOLD, PLATINUM.
    /// </summary>
    public static string GetStringFameGrade(FameTier fameTier)
    {
        switch (fameTier)
        {
            case FameTier.WOOD: return "STRSYS_UI_TERM_FAMEGRADE_0";
            case FameTier.BRONZE: return "STRSYS_UI_TERM_FAMEGRADE_1";
            case FameTier.SILVER: return "STRSYS_UI_TERM_FAMEGRADE_2";
            case FameTier.GOLD: return "STRSYS_UI_TERM_FAMEGRADE_3";
            case FameTier.PLATINUM: return "STRSYS_UI_TERM_FAMEGRADE_4";
            default: return ""; //not in use
        }
    }

    public static UnityEngine.Color GetUnitGradeColor(CharacterGrade targetGrade, bool isLightColor = false)
    {
        // Opaque black is the result for any grade without a case below.
        UnityEngine.Color color = new(0, 0, 0, 1);
        switch (targetGrade)
        {
            // isLightColor picks the White variant for NORMAL and the Light variant for the other
            // grades.
            case CharacterGrade.NORMAL: color = isLightColor ? UIColor.CharNormalWhite : UIColor.CharNormal; break;
            case CharacterGrade.RARE: color = isLightColor ? UIColor.CharRareLight : UIColor.CharRare; break;
            case CharacterGrade.UNIQUE: color = isLightColor ? UIColor.CharUniqueLight : UIColor.CharUnique; break;
            case CharacterGrade.STORY: color = isLightColor ? UIColor.CharStoryLight : UIColor.CharStory; break;
        }
        return color;
    }
}
