/*
 * Stores save snapshots for workers and skills as ints and strings: a worker's type, state, action
 * points, return countdown and referenced object; each skill's state with its cooldown and
 * remaining-use counters; and a record naming a skill effect with its id and a duration.
 */
using UnityEngine;

public struct SaveInfo_Worker
{
    public int      workerType;
    public int      workerState;
    public int      workerCurAP;
    public int      remainedTurnToReturn;
    public string   refObjUName;
    public string   refObjType;
}

public struct SaveInfo_bSkill
{
    public string   uName;
    public int      skillState;
    public int      curRemainedTurnForCooldown;
    public int      curRemainedTurnForUsing;
    public int      curRemainedNumOfUse;
}

/// <summary>
/// Differs from SaveInfo_bSkill by counting down an area duration instead of a using duration, and
/// by carrying a uTag.
/// </summary>
public struct SaveInfo_mSkill
{
    public string   uName;
    public int      skillState;
    public int      curRemainedTurnForCooldown;
    public int      curRemainedTurnForArea;
    public int      curRemainedNumOfUse;
    public string   uTag;
}

public struct SkillEffectInfoForAdd
{
    public string   skillEffectUName;
    public int      skillEffectUID;
    public int      duration;
}
