using UnityEngine;

public struct SaveInfo_InnEvents
{ 
    public string    key; 
    public uint      payload;
}

public struct SaveInfo_HpnSkillGuest
{ 
    /// <summary>
    /// Defaults to StageObjType.UNIT, the zero value.
    /// </summary>
    public StageObjType invokingType;
    public short invokingSkillNum;
    public short invokingSequence;

    public short removingSkillOnField;
    public int[] protectRoomNums;
}
