/*
 * Rainy setup turns one to three random empty normal tiles into muddy road by placing a weather
 * move skill on each, then refreshes all tiles. The count grows with the weather level.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weather_Rainy : Weather
{
    protected override void SetupWeather()
    {
        int count = 1;
        // Range(1,101) yields 1..100. At level 2, a roll up to 75 gives one tile, otherwise two.
        // At level 3, a roll up to 50 gives two, otherwise three. For example, 76 at level 2 makes
        // two. Other levels keep one.
        int percentVal = Random.Range(1,101);

        switch (_level)
        {
            case 2:
                count = percentVal <= 75 ? 1 : 2;
                break;
            case 3:
                count = percentVal <= 50 ? 2 : 3;
                break;
        }

        List<SkillTile> targetTiles = DrawTargetRowsAmongNormalTile(count);
        for (int i = 0; i < targetTiles.Count; i++)
        {
            if(targetTiles[i] == null)
            {
                Debug.Log($"Failed to find target row for rainy - index{i}");
                continue;
            }
            MakeMuddyRoadWithMoveSkill(targetTiles[i]);
        }

        UpdateAllSkillTileRowsForWeaterSkill();
    }

    void MakeMuddyRoadWithMoveSkill(SkillTile targetTile)
    {
        string uIDForMuddyRoad = "mSkill_Wea_MuddyRoad";
        MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(uIDForMuddyRoad);
        if (mSkillData == null)
        {
            Debug.Log("Error - Invalid MoveSkill for Weather");
            return;
        }
        SkillCreator.CreateWeatherMoveSkill(mSkillData).ReserveAndFirmUpUsing(targetTile);
    }
}
