using UnityEngine;

// Type - SPAWN
// Param1 - MON:unitUName,
//           - unitUName
//           - unitUName, spawnTile#
//           - unitUName, spawnTile#, WeekScaleOption:true|false

public class HpnEffect_Spawn : HappeningEffect
{

}
