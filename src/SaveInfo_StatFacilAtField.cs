/*
 * Two structs made only of public fields, with no methods; a default instance holds null strings
 * and arrays, zeros and false.
 */
using UnityEngine;

public struct SaveInfo_InnEvents
{ 
    public string    innEventUName; 
    public uint      payload;
    public bool      eventResult;
}

public struct SaveInfo_HpnSkillGuest
{ 
    /// <summary>
    /// Defaults to StageObjType.UNIT, the zero value.
    /// </summary>
    public StageObjType invokingType;
    /// <summary>
    /// These short fields only hold values from -32768 to 32767.
    /// </summary>
    public short invokingSkillNum;
    public short invokingSequence;

    public short removingSkillOnField;
    public int[] protectRoomNums;
}
