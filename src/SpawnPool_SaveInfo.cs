/*
 * Save records for spawned units, holding base id, skin, attribute score, wanted facility, a path
 * flag and linked quest and effect names, and for the spawn and special-event ids drawn per turn.
 */
using UnityEngine;

public struct SaveInfo_SpawnData
{
    public int      baseUID;
    public string   SkinNameForNormal;
    public sbyte    attrScore;
    public string   spawnID;
    public string   facilNameToWant;
    public bool     notCalculSpawnPath;
    public string   markedQuestsUNameOnMe;
    public string   beAddMSEbaseDataUNames;
}

public struct SaveInfo_SpawnIdsPerTurn
{        
    public string[]  spawnIds;
}

public struct SaveInfo_SpecEventIdsPerTurn
{
    public string[] specEventsUName;
}
