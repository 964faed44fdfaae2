using UnityEngine;

public struct SaveInfo_HpnIdsPerTurn
{
    /// <summary>
    /// A default record reads as StageObjType.UNIT, because UNIT is 0.
    /// </summary>
    public StageObjType     stageObjType;
    public string           eventDescUName;
    /// <summary>
    /// These ids are short, so stored values must fit -32768 to 32767.
    /// </summary>
    public short            reactHpnId;
    public short            implicationPlotIdForQuest;
    public sbyte            unitKeywordForQuest;
    public sbyte            totalSign;
    public string           implicationEvtsUName;
    /// <summary>
    /// Per turn, the happening case uNames drawn on it, joined with DIConstants.SeparatorChar.
    /// </summary>
    public string[]         hpnCaseUNames;
}

public struct SaveInfo_HpnCase
{
    public short            dialogueNum;
    public int              caseResult;
    public int              gotAE;
    public int              gotDoubt;
    public string           tlcSituationUName;

    public string           uName;
    /// <summary>
    /// HpnCaseState as int.
    /// </summary>
    public int              hpnCaseState;
    public int              deadline;
    public int              remainedTurn;
    public bool             isHidden;
    /// <summary>
    /// The coped items' uNames joined with DIConstants.SeparatorChar; their saved items follow
    /// the drawn item in the item array.
    /// </summary>
    public string           copedItems;
    public string           unitSpawnID;
    public string           noticeEventName;
    public bool             isUnitHpn;
    public string           facilIDForUnitHpn;
}

public struct SaveInfo_HpnItem
{
    public string           uName;
    /// <summary>
    /// HpnItemState as int.
    /// </summary>
    public int              hpnItemState;
    public int              duration;
    public int              remainedTurn;
    public string           parentCaseUName;
    public bool             isResultB;
}
