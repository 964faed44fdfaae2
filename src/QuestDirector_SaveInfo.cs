/*
 * Holds plain-value save records for quests: the quest uNames drawn per turn, and for each quest
 * its identity, state, counters, outcome fields, deadline, remaining turns, nested condition and
 * the names of its notice, success and failure events.
 */
using UnityEngine;

public struct SaveInfo_QuestIdsPerTurn
{
    public string[]     questUNames;
}

public struct SaveInfo_Quest
{
    /// <summary>
    /// A named tuple, so its parts are read as _idConcat.questUName and _idConcat.questType.
    /// </summary>
    public  (string questUName, string questType) _idConcat;
    public  int         questState;
    public uint         evasionMask;
    public  int         curCount;
    public int          target;
    public  sbyte       qkeyword;
    public  sbyte       uResult;
    public  sbyte       plotID;
    public  sbyte       uFactor;
    public  string      couplePair;

    public string       uName;
    /// <summary>
    /// QuestDoneType as int.
    /// </summary>
    public int          questDoneType;
    public int          deadline;
    public int          curRemainedTurn;
    public SaveInfo_QuestCondition qCondition;
    public string       noticeEventName;
    public string       successEventName;
    public string       failedEventName;
}
