public enum MgCondType
{
    VISIT = 0,
    VISIT_RAREPLUS = 1,
    VISIT_GAP_LESS = 2,
    FULLBOOKING_SAME = 3,
    NOTMISSED_ALL_LESS = 4,
    DOUBT_KEEP = 5,
    SKILL_MORE = 6,
    SKILL_LESS = 7,
    BT_MORE = 8,
    BT_LESS = 9,
    QUEST_SUCCESS = 10,
    QUEST_FAILED = 11,
}
