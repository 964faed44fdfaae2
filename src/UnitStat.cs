/*
 * Save records for a unit on the field, holding its position, state, scores and wanted facility,
 * and for each support effect on it.
 */
using UnityEngine;
using System.Collections.Generic;

public struct SaveInfo_SupEffect
{
    public string    uName;
    public int       supEffectState;
    public int       curRemainedTurn;
    public int       duration;
    public string    genID;
    public string    param;
    public string    strSupComments;
}

public struct SaveInfo_UnitStat
{
    public string   spawnID;
    public string   uName;
    public string   skinName;
    public string   strName;
    public string   strTitle;
    public int      curTilePosRow;
    public int      curTilePosLane;
    public int      curState;
    public sbyte    attrScore;
    public sbyte    favorScore;
    public sbyte    curDoubtInstant;
    public string   facilityIDToWant;
    /// <summary>
    /// A List is a reference type, so struct copies share the same list, and it is null until
    /// assigned.
    /// </summary>
    public List<SaveInfo_SupEffect> supFxInfosOnMe;
    public string   markedQuestsUNameOnMe;
    public sbyte    stuckLen;
}
