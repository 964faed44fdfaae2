/*
 * Snowy setup picks snowdrift or icy road, draws a free normal tile that fits the spacing rule,
 * places the matching weather move skill there and refreshes all tiles. The draw first honours
 * story stage 39. It then searches both tile groups for empty normal tiles whose neighbours within
 * _gap rows in the same camp do not hold the conflicting skill. Weather_Blizzard reuses these
 * helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weather_Snowy : Weather
{
    protected int _uid_snowdrift = 301004;
    protected int _uid_icyRoad = 301005;

    /// <summary>
    /// The number of rows checked on each side of a candidate. With 1, a tile on row 5 looks at
    /// rows 4 and 6.
    /// </summary>
    protected int _gap = 1;

    protected override void SetupWeather()
    {
        bool isSnowdrift = ChooseBetweenSnowdriftAndIcyroad();
        
        SkillTile targetTile = DrawSkillTileForSnowy(isSnowdrift, false);
        if (targetTile == null)
        {
            Debug.Log("Failed to find target row for snowy");
            return;
        }
        MakeSnowyRowsWithMoveSkill(targetTile, isSnowdrift);

        UpdateAllSkillTileRowsForWeaterSkill();
    }

    protected bool ChooseBetweenSnowdriftAndIcyroad()
    {
        // In story stage 39, turn 1 always gives snowdrift and turn 2 gives icy road. Any other
        // case is a coin flip, where true means snowdrift.
        if(!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 39)
        {
            int turnCount = StageManager.Instance.TurnCount;
            if (turnCount == 1)
                return true;
            else if(turnCount == 2)
                return false;
        }

        return Random.Range(0, 100) < 50;
    }

    protected SkillTile DrawSkillTileForSnowy(bool isSnowdrift, bool needSpaceAlways)
    {
        SkillTile storyTile = DrawSkillTileForSnowyByStory();
        if (storyTile != null) return storyTile;

        List<SkillTile> candidateTiles = new();
        for (int i = 0; i < 2; i++)
        {
            List<SkillTile> targetTiles = i == 0 ?
                StageView.Instance.SkillTileMap.AdvSkillTiles.FindAll(x => x.SkillTileType == UsableTileType.NormalTile)
                : StageView.Instance.SkillTileMap.PilSkillTiles.FindAll(x => x.SkillTileType == UsableTileType.NormalTile);
            // With needSpaceAlways, the blocking skill is the one being placed, so tiles of the
            // same kind stay apart. Otherwise it is the other kind, so snowdrift and icy road do
            // not sit side by side.
            int targetUID = needSpaceAlways ?
                (isSnowdrift ? _uid_snowdrift : _uid_icyRoad)
                : (isSnowdrift ? _uid_icyRoad : _uid_snowdrift);
            foreach (SkillTile refSTile in targetTiles)
            {
                // Tiles that already hold any skill are never candidates.
                if (refSTile.RefSkillOnTile != null)
                    continue;

                int curRowNum = refSTile.CloseTileRow;
                bool isExistTargetUIDNearOnThisTile = false;
                for (int curGap = 1; curGap <= _gap; curGap++)
                {
                    // Neighbours are looked up only within the same group and camp.
                    SkillTile lowerTile = targetTiles.Find(x => x.Camp == refSTile.Camp &&  x.CloseTileRow == curRowNum - curGap);
                    if (lowerTile != null)
                    {
                        if (lowerTile.RefSkillOnTile?.UID == targetUID)
                        {
                            isExistTargetUIDNearOnThisTile = true;
                            break;
                        }
                    }
                    SkillTile upperTile = targetTiles.Find(x => x.Camp == refSTile.Camp && x.CloseTileRow == curRowNum + curGap);
                    if (upperTile != null)
                    {
                        if (upperTile.RefSkillOnTile?.UID == targetUID)
                        {
                            isExistTargetUIDNearOnThisTile = true;
                            break;
                        }
                    }
                }
                if(!isExistTargetUIDNearOnThisTile)
                    candidateTiles.Add(refSTile);
            }
        }
        if (candidateTiles == null || candidateTiles.Count == 0)
        {
            Debug.LogError("Error - No Exist Tile with range");
            return null;
        }
        // Candidates from both groups share one pool, so each is equally likely.
        return candidateTiles[Random.Range(0, candidateTiles.Count)];
    }

    protected void MakeSnowyRowsWithMoveSkill(SkillTile targetTile, bool isSnowdrift)
    {
        int uIDForSnowy = isSnowdrift ? _uid_snowdrift : _uid_icyRoad;
        MoveSkillData mSkillData = TableDataManager.Instance.FindMoveSkillData(uIDForSnowy);
        if (mSkillData == null)
        {
            Debug.Log("Error - Invalid MoveSkill for Weather");
            return;
        }
        SkillCreator.CreateWeatherMoveSkill(mSkillData).ReserveAndFirmUpUsing(targetTile);
    }

    protected SkillTile DrawSkillTileForSnowyByStory()
    {
        if (StageView.Instance.IsFreeMode)
            return null;

        if (RecordDataManager.Instance.CurStageNum == 39)
        {
            var data = InnEventManager.Instance.SelectSkillRows_Week39();
            // A zero count from the inn event means no story placement this turn, so the normal
            // search runs.
            if (data.Item1 == 0)
                return null;
            // Item4 is the camp filter; INN means any camp.
            return DrawTargetRowsAmongNormalTileWithRange(data.Item1, data.Item2, data.Item3, data.Item4)[0];
        }
        return null;
    }
}
