/*
 * Holds a target row, camp type and force flag for a happening event's skill tiles; only the
 * constructor sets these properties.
 */
using UnityEngine;

// Type - SET_SKILL_M 
// Param1 - {int},{GENKEY}
//          - 2,tile_Mou
//          - range(3~5),tile_Mou
public struct TargetSkillTilesForHpnEvent
{
    public int Row { get; private set; }
    public CampType CampType { get; private set; }
    public bool IsForce { get; private set; }

    public TargetSkillTilesForHpnEvent(int row, CampType campType, bool isForce)
    {
        Row = row;
        CampType = campType;
        IsForce = isForce;
    }
}

public class HpnEffect_SetSkillM : HappeningEffect
{

}
