using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layout of the stage's tile rows: how many lanes each row has, counted from the tiles of the
/// current mode's tile map (row 0 is the spawn row). Both camps use the same layout, so the
/// mountain camp's tiles are counted. The counts are taken again when the tile map changes.
/// </summary>
public class StageTileConfig
{
    private static StageTileConfig _instance;
    public static StageTileConfig Instance
    {
        get
        {
            TileMap curTileMap = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;
            if (_instance == null || _instance._refTileMap != curTileMap)
            {
                _instance = new StageTileConfig(curTileMap);
            }
            return _instance;
        }
    }

    private readonly TileMap _refTileMap;

    /// <summary>
    /// Lanes per row, indexed by row.
    /// </summary>
    public int[] numOfTilesPerRow;

    private StageTileConfig(TileMap tileMap)
    {
        _refTileMap = tileMap;

        if (tileMap == null)
        {
            numOfTilesPerRow = new int[0];
            return;
        }

        Dictionary<int, int> countPerRow = new Dictionary<int, int>();
        int maxRow = -1;
        foreach (Tile tile in tileMap.GetComponentsInChildren<Tile>())
        {
            if (tile.camp != CampType.MOUNTAIN) continue;
            countPerRow.TryGetValue(tile.tilePos.row, out int count);
            countPerRow[tile.tilePos.row] = count + 1;
            maxRow = Mathf.Max(maxRow, tile.tilePos.row);
        }

        numOfTilesPerRow = new int[maxRow + 1];
        foreach (var pair in countPerRow)
        {
            numOfTilesPerRow[pair.Key] = pair.Value;
        }
    }
}
