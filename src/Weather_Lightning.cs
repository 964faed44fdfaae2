/*
 * Lightning setup places one lightning-row weather skill on a single tile and then refreshes every
 * skill tile.
 */
using UnityEngine;

public class Weather_Lightning : Weather
{
    protected override void SetupWeather()
    {
        Debug.Log("Weather_Lightning");

        MakeLightningAreaWithMoveSkill(SelectSkillTile());

        UpdateAllSkillTileRowsForWeaterSkill();
    }

    void MakeLightningAreaWithMoveSkill(SkillTile targetTile)
    {
        string uIDForLightningArea = "mSkill_Wea_LightningRow";
        MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(uIDForLightningArea);
        // If the table lacks the skill nothing is placed, though SetupWeather still refreshes the
        // tiles.
        if (mSkillData == null)
        {
            Debug.Log("Error - Invalid MoveSkill for Weather");
            return;
        }
        SkillCreator.CreateWeatherMoveSkill(mSkillData).ReserveAndFirmUpUsing(targetTile);
    }

    SkillTile SelectSkillTile()
    {
        // Story stage 13 takes the count and row range from the inn event, searches any camp and
        // uses the first drawn tile. Other stages draw one random empty normal tile.
        if(!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 13)
        {
            var data = InnEventManager.Instance.SelectSkillRows_Week13();
            return DrawTargetRowsAmongNormalTileWithRange(data.Item1, data.Item2, data.Item3, CampType.INN)[0];
        }
        else
        {
            return DrawTargetRowsAmongNormalTile(1)[0];
        }

    }
}
