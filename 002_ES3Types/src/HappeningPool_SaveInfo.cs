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
}

public struct SaveInfo_HpnCase
{
    public short            dialogueNum;
    public int              caseResult;
    public int              gotAE;
    public int              gotDoubt;
    public string           tlcSituationUName;
}

public struct SaveInfo_HpnItem
{
    public string           itemUName;
    public int              itemState;
}
