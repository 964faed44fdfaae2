/*
 * Holds the stage road tiles for the two camps, read from the child Tile components in Awake and
 * keyed by row and lane. SearchPathsToDestWithSkill walks row by row from a character's tile while
 * it has move power, following crossroads and skill-tile pull, drop-in and warp paths. FindPath
 * then trims that path from its end until it ends on a usable tile, moving the last tile to a free
 * lane in the same row when its tile is taken. For group members it also reports how the path
 * ended as an EFindStMoveResult code. Separate walks cover the route from a spawn tile up to the
 * first normal tile and back from a spawn waypoint to the spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 타일맵.
/// 스테이지를 구성하는 길 정보들 
/// </summary>
public class TileMap : MonoBehaviour
{
    /// <summary>
    /// Mountain camp tiles; seaside tiles go to _pilgrimTiles, and GetTileList picks between them
    /// by camp.
    /// </summary>
    private Dictionary<TileIndex, Tile> _humanTiles = new Dictionary<TileIndex, Tile>();
    private Dictionary<TileIndex, Tile> _pilgrimTiles = new Dictionary<TileIndex, Tile>();
    private int _lowestNormalTileRow;
    private int _highestNormalTileRow;
    /// <summary>
    /// Minimum CurAttrScore a character needs at a crossroad before entering the inn is considered.
    /// </summary>
    private int _basisScoreToEnter = 50;

    public int LowestNormalTileRow { get { return _lowestNormalTileRow; } }
    public int HighestNormalTileRow { get { return _highestNormalTileRow; } }
    public int BasisScoreToEnter { get { return _basisScoreToEnter; } }

    void Awake()
    {
        // Reads child tiles, including inactive ones; a later tile with the same index replaces an
        // earlier one in the dictionary.
        Tile[] tilesInChild = GetComponentsInChildren<Tile>();
        _lowestNormalTileRow = 0;
        _highestNormalTileRow = 0;

        foreach (Tile t in tilesInChild)
        {
            // Only mountain tiles set the row bounds; tiles of other camps are left out entirely.
            if (t.camp == CampType.MOUNTAIN)
            {
                _humanTiles[t.tilePos] = t;

                if (t.type == TileType.Spawn || t.type == TileType.SpawnWP)
                {
                    // A spawn tile sets the lowest row to the row just past it, overwriting any
                    // earlier value; a spawn at row 0 gives 1.
                    _lowestNormalTileRow = t.tilePos.row + 1;
                }
                else if (t.type == TileType.Normal)
                {
                    // The lowest row starts at 0, so Math.Min can only lower it after a spawn tile
                    // has raised it. For example, a spawn at row 0 sets 1, and a later normal tile
                    // at row 3 leaves it at 1.
                    _lowestNormalTileRow = Math.Min(_lowestNormalTileRow, t.tilePos.row);
                    _highestNormalTileRow = Math.Max(_highestNormalTileRow, t.tilePos.row);
                }
            }
            else if (t.camp == CampType.SEASIDE)
            {
                _pilgrimTiles[t.tilePos] = t;
            }
        }
    }

    /// <summary>
    /// SkillTile에서의 특수 경로 설정을 사용한 경로탐색
    /// FindPath 에서 호출된다.
    /// 반환값을 그대로 호출부에서 사용하면 안된다 (예외 처리 되어있음.)
    /// </summary>
    /// <param name="character">이동 경로를 찾으려는 캐릭터</param>
    /// <returns>이동경로</returns>
    private List<Tile> SearchPathsToDestWithSkill(CharacterInStage character, byte extraCalPathType)
    {
        // Builds the path without the starting tile. The caller must still trim it, because it can
        // end on taken tiles, waypoints or skill lanes.
        List<Tile> path = new List<Tile>();
        Dictionary<TileIndex, Tile> tileList = GetTileList(character.Camp);

        TileIndex curTilePos = character.TilePosition;
        TileIndex nextTilePos;
        bool hasEndCalculation = false;
        int spentMoveCost = 0;
        int plannedLane;

        Tile tile;
        // Only group members with a nonzero extra type take the group rules; type 1 also ignores
        // the inn portal at crossroads.
        bool isGroupPathFinder = character.IsInGroup && extraCalPathType > 0;

        nextTilePos = curTilePos;

        while (!hasEndCalculation)
        {
            // Each loop iteration handles the tile the path last reached, starting with the
            // character's own tile.
            tile = tileList[nextTilePos];
            SkillTile skillTile = tile.RelatedSkillTile;
            MoveSkill moveSkill = tile.MoveSkillOnTile;
            // Move-skill effects are attached while the path is searched; FindPath detaches them
            // when it drops a tile that has no free lane.
            moveSkill?.AttachSEsWhileFindPath(tile.RelatedSkillTile, character);

            if (skillTile != null && skillTile.HasEffectiveSpecialPath(character))
            {
                if (skillTile.HasPull_Able(character))
                {
                    if (path.Count > 0)
                    {
                        // A pull swaps a last path tile in this row for lane 0 of the same row; an
                        // empty path gets lane 0 added instead.
                        if (path.Last().tilePos.row == nextTilePos.row)
                        {
                            path.RemoveAt(path.Count - 1);
                            path.Add(tileList[new TileIndex(nextTilePos.row, 0)]);
                        }
                    }
                    else
                    {
                        path.Add(tileList[new TileIndex(nextTilePos.row, 0)]);
                    }

                    plannedLane = 0;
                }
                else if (skillTile.HasDropInST_Able(character))
                {
                    // The drop-in effect is followed only when the character's matching effect,
                    // found by generation id, is still RESERVED; a missing effect counts as DONE.
                    string genIDOfDropInST = skillTile.SupFXsOnTile.Find(x => x.SupType == SupportType.R_DROPIN_ST)?.GenID ?? "";
                    SupFxState curState = character.ActionController.SupFXsOnUnit.Find(x => x.GenID == genIDOfDropInST)?.State ?? SupFxState.DONE;

                    if (curState == SupFxState.RESERVED)
                    {
                        // The skill-lane tile of this row joins the path, and the walk carries on
                        // from lane 0 of the next row.
                        path.Add(tileList[new TileIndex(nextTilePos.row, DIConstants.LaneNumOfSkillTile)]);
                        plannedLane = 0;
                    }
                    else
                    {
                        plannedLane = nextTilePos.lane;
                    }
                }
                else if (skillTile.HasWarp_Able(character))
                {
                    string genIDOfWarpST = skillTile.SupFXsOnTile.Find(x => x.SupType == SupportType.R_WARP_ST)?.GenID ?? "(none)";
                    SupFxState curState = character.ActionController.SupFXsOnUnit.Find(x => x.GenID == genIDOfWarpST)?.State ?? SupFxState.DONE;

                    // A reserved warp ends the walk on the skill lane; group searchers with a
                    // nonzero type go on along the road.
                    if (curState == SupFxState.RESERVED && !isGroupPathFinder)
                    {
                        path.Add(tileList[new TileIndex(nextTilePos.row, DIConstants.LaneNumOfSkillTile)]);
                        plannedLane = 0;
                        hasEndCalculation = true;
                        break;
                    }
                    else
                    {
                        plannedLane = nextTilePos.lane;
                    }
                }
                else
                {
                    plannedLane = nextTilePos.lane;
                }
            }
            else
            {
                plannedLane = nextTilePos.lane;
            }

            // 목적지에 도달하면 더이상 패스를 생성하지 않는다.
            if (tile.type == TileType.Enter || tile.type == TileType.GoAway)
            {
                break;
            }

            // The tile's cost is charged when the walk leaves it, including the starting tile.
            // With move power 3 and cost 1 everywhere, remaining power goes 3, 2, 1, so three
            // tiles are added and the fourth check stops at 0.
            int remainingMovePower = character.CurMovPowWhileFindPath(tile) - spentMoveCost;
            if (remainingMovePower < tile.CurMoveCost(character.HasImmune))
            {
                // When power runs out on a drop-in or warp skill tile, lane 0 of its row is added
                // so that the path ends on the road; for warp this is skipped for group searchers.
                if (tile.RelatedSkillTile != null && tile.RelatedSkillTile.HasEffectiveSpecialPath(character))
                {
                    if (tile.RelatedSkillTile.HasDropInST_Able(character))
                    {
                        path.Add(tileList[new TileIndex(nextTilePos.row, 0)]);
                        break;
                    }
                    else if (tile.RelatedSkillTile.HasWarp_Able(character))
                    {
                        if (!isGroupPathFinder)
                        {
                            path.Add(tileList[new TileIndex(nextTilePos.row, 0)]);
                        }
                        break;
                    }
                    else { break; }
                }
                else { break; }
            }

            spentMoveCost += tile.CurMoveCost(character.HasImmune);

            int nextRow;
            if (tile.type == TileType.Crossroad)
            {
                // Below 50 points of score the character always takes nextRow1.
                if (character.CurAttrScore >= _basisScoreToEnter)
                {
                    bool isIgnorePotal = isGroupPathFinder && extraCalPathType == 1 ? true : false;
                    // A character who does not stay, or whom the inn can receive, takes nextRow2
                    // in lane 0.
                    if ((InnManagerOnStage.Instance.IsReceivableVisitor(character) || character.NoStayType != NoStayType.STAY) && !isIgnorePotal)
                    {
                        nextRow = tile.nextRow2;
                        plannedLane = 0;
                    }
                    else // 마을에 거주할 방이 없는 경우
                    {
                        // With no room, a must-enter character or an ignoring group searcher stops
                        // at lane 0 of the crossroad row and raises the must-enter event.
                        if (isIgnorePotal || character.MustEnter)
                        {
                            if (nextTilePos.lane != 0)
                            {
                                path.Add(tileList[new TileIndex(nextTilePos.row, 0)]);
                            }
                            hasEndCalculation = true;
                            InnEventManager.Instance.CheckEvent_CharacterFindPathOnCrossRoadWithMustEnter(character.UName);
                            break;
                        }
                        else
                        {
                            nextRow = tile.nextRow1;
                        }
                    }
                }
                else // 캐릭터의 평판이 부족할때
                {
                    nextRow = tile.nextRow1;
                }
            }
            else
            {
                nextRow = tile.nextRow1;
            }

            // Adds the chosen row in the planned lane; that tile must exist in the camp
            // dictionary, because its indexer throws for a missing key.
            path.Add(tileList[new TileIndex(nextRow, plannedLane)]);

            nextTilePos = path.Last().tilePos;
        }

        return path;
    }

    public List<Tile> FindPathFromSpawnToReturn(CharacterInStage character)
    {
        // Runs only from a spawn waypoint for a unit carrying the cancel-spawn effect; otherwise
        // it logs and returns null.
        if (GetTile(character.Camp, character.TilePosition).type != TileType.SpawnWP
            || !character.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
        {
            Debug.Log("Not Valid Condition for Finding Path From SpawnTile(SpawnWayPoint) To Return");

            return null;
        }

        List<Tile> newPath = new List<Tile>();
        Dictionary<TileIndex, Tile> tileList = GetTileList(character.Camp);

        bool hasReachedSpawn = false;
        TileIndex nextTilePos = character.TilePosition;

        while (!hasReachedSpawn)
        {
            Tile tile = tileList[nextTilePos];

            if (tile.type == TileType.Spawn)
            {
                hasReachedSpawn = true;
                break;
            }

            // Walks one row down in the same lane until a spawn tile is reached. From a waypoint
            // at row 2 with a spawn at row 0, the path is row 1 then row 0.
            int nextRow = tile.tilePos.row - 1;
            newPath.Add(tileList[new TileIndex(nextRow, tile.tilePos.lane)]);

            nextTilePos = newPath.Last().tilePos;
        }

        return newPath;
    }

    /// <summary>
    /// 새 경로 + 성공여부 
    /// </summary>
    public (List<Tile> newPath, byte extraCalPathResult) FindPath(CharacterInStage character, byte extraCalPathType)
    {
        List<Tile> newPath = new List<Tile>();
        Dictionary<TileIndex, Tile> tileList = GetTileList(character.Camp);

        bool isGroup = character.IsInGroup;
        // Groups start at F_DEST and keep it when the kept end tile is neither GoPast, GoAway nor
        // Enter; single units always get NONE.
        byte extraCalPathResult = isGroup ? (byte)EFindStMoveResult.F_DEST : (byte)EFindStMoveResult.NONE;

        TileIndex curTilePos = character.TilePosition;

        // 현재 가려고 하는 경로
        newPath = SearchPathsToDestWithSkill(character, extraCalPathType);

        //현재 가려는 목적지에 유닛이 존재하는지 체크
        while (newPath.Count > 0)
        {
            Tile curCheckingTile = newPath.Last();

            // BeComing Warp Path(Entrance WayPoint) : Skip CheckingPath
            if (curCheckingTile.type == TileType.EnterWP)
            {
                newPath.Remove(curCheckingTile);
                continue;
            }

            // SkillTile의 체크는 따로 해준다.
            if (curCheckingTile.tilePos.lane == DIConstants.LaneNumOfSkillTile)
            {
                // A warp skill lane survives only for units carrying U_USEPORTAL, and for groups
                // it reports T_MOVE. Any other skill-lane tile is dropped.
                if (curCheckingTile.RelatedSkillTile.HasWarp_Able(character))
                {
                    // Without a U_USEPORTAL effect the warp lane cannot be used, so the tile is
                    // dropped.
                    if (!character.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_USEPORTAL))
                    {
                        newPath.Remove(curCheckingTile);
                        continue;
                    }
                    else if (isGroup)
                    {
                        extraCalPathResult = (byte)EFindStMoveResult.T_MOVE;
                    }
                    break;
                }
                else
                {
                    newPath.Remove(curCheckingTile);
                    continue;
                }
            }
            else
            {// 새 Path의 마지막 타일을 정한다
                // A tile with no arriver is kept as the end; for groups its type sets T_GOAWAY for
                // GoPast or GoAway and T_ENTER for Enter.
                if (curCheckingTile.ArriverForPath == null)
                {
                    if (isGroup)
                    {
                        if (curCheckingTile.type == TileType.GoPast || curCheckingTile.type == TileType.GoAway)
                        {
                            extraCalPathResult = (byte)EFindStMoveResult.T_GOAWAY;
                        }
                        else if (curCheckingTile.type == TileType.Enter)
                        {
                            extraCalPathResult = (byte)EFindStMoveResult.T_ENTER;
                        }
                    }

                    break;
                }
                else
                {
                    // A taken end tile moves to another free lane in the same row; with none free
                    // it is dropped and the previous tile is checked.
                    int emptyLane = SearchEmptyLaneExceptSelfLane(curCheckingTile.tilePos, tileList);

                    if (emptyLane == -1)
                    {
                        // 경로가 없는 경우, 이동 사용효과 관련 쿨타임 정보를 복원
                        MoveSkill mvSk = curCheckingTile.MoveSkillOnTile;
                        mvSk?.DetachSEsWhenRevertPathAtUnit(curCheckingTile.RelatedSkillTile, character);

                        newPath.Remove(curCheckingTile);
                        continue;
                    }
                    else
                    {
                        // GroupPath의 마지막이라면 성공 처리 전에 성공여부를 코드로서 저장해둔다
                        if (isGroup)
                        {
                            if (curCheckingTile.type == TileType.GoPast || curCheckingTile.type == TileType.GoAway)
                            {
                                extraCalPathResult = (byte)EFindStMoveResult.T_GOAWAY;
                            }
                            else if (curCheckingTile.type == TileType.Enter)
                            {
                                extraCalPathResult = (byte)EFindStMoveResult.T_ENTER;
                            }
                        }

                        TileIndex nextCheckingTilePos = new TileIndex(curCheckingTile.tilePos.row, emptyLane);
                        // The end tile is swapped in place, so the path length stays the same.
                        newPath[newPath.Count - 1] = tileList[nextCheckingTilePos];
                        break;
                    }
                }
            }
        }

        return (newPath, extraCalPathResult);
    }

    /// <summary>
    /// 스폰 경로를 계산하는 기능.
    /// </summary>
    /// <returns>스폰 경로</returns>
    public List<Tile> FindPathForSpawn(CharacterInStage character)
    {
        List<Tile> newPath = new List<Tile>();
        Dictionary<TileIndex, Tile> tileList = GetTileList(character.Camp);

        TileIndex nextTilePos;
        // Starts one row past the character and climbs in the same lane, collecting tiles until
        // the first Normal tile, which is left out. From a spawn at row 0 with a waypoint at row 1
        // and a normal tile at row 2, the path is row 1 only.
        nextTilePos.row = character.TilePosition.row + 1;
        nextTilePos.lane = character.TilePosition.lane;

        while (tileList[nextTilePos].type != TileType.Normal)
        {
            newPath.Add(tileList[nextTilePos]);
            nextTilePos.row++;
        }

        return newPath;
    }

    public Tile GetTile(CampType camp, int row, int lane)
    {
        TileIndex tilePos = new TileIndex(row, lane);
        if (!isValidTilePos(tilePos))
        {
            return null;
        }

        // Only MOUNTAIN and SEASIDE return a tile; an index missing from that camp's dictionary
        // makes the indexer throw.
        var list = GetTileList(camp);
        if (list != null) return list[tilePos];

        return null;
    }


    public Tile GetTile(CampType camp, TileIndex pos)
    {
        if (!isValidTilePos(pos))
        {
            return null;
        }

        var list = GetTileList(camp);
        if (list != null) return list[pos];

        return null;
    }

    /// <summary>
    /// 특정 SkillTile에 관련된 타일들을 찾아 List로 반환
    /// </summary>
    /// <param name="skillTileIndex">찾을 대상 SkillTile의 Index</param>
    /// <returns>찾은 타일들의 List</returns>
    public List<Tile> GetTilesAboutSkillTile(CampType camp, int skillTileIndex)
    {
        Dictionary<TileIndex, Tile> list = GetTileList(camp);
        if (list == null)
        {
            return null;
        }

        List<Tile> foundTiles = new List<Tile>();
        // Linear scan of every tile in the camp; no match gives an empty list, and an unknown camp
        // gives null.
        foreach (Tile t in list.Values)
        {
            if (t.relatedSkillTileIndex == skillTileIndex)
            {
                foundTiles.Add(t);
            }
        }

        return foundTiles;
    }

    /// <summary>
    /// lane에 해당하는 스폰 타일을 반환한다.
    /// lane에 해당하는 스폰 타일이 없을 경우 스폰 타일 중 하나를 반환한다.
    /// </summary>
    /// <param name="lane">찾을 스폰 타일의 lane</param>
    public Tile GetSpawnTile(CampType camp, int lane)
    {
        Dictionary<TileIndex, Tile> list = GetTileList(camp);
        if (list == null)
        {
            return null;
        }

        // Spawn tiles sit in row 0; a lane with no spawn tile falls back to lane 1 of row 0.
        int spawnTileRow = 0;
        TileIndex spawnTilePos = new TileIndex(spawnTileRow, lane);

        if (list.ContainsKey(spawnTilePos))
        {
            return list[spawnTilePos];
        }
        else
        {
            return list[new TileIndex(0, 1)];
        }
    }

    public Dictionary<TileIndex, Tile> GetTileList(CampType camp)
    {
        switch (camp)
        {
            // Mountain maps to the human dictionary and seaside to the pilgrim one; every other
            // camp gets null.
            case CampType.MOUNTAIN: return _humanTiles;
            case CampType.SEASIDE: return _pilgrimTiles;
            default: return null;
        }
    }

    public Vector3 ConvertUIBattleTilePos(TileIndex tilePos)
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 유효한 타일 인덱스인지 체크한다
    /// </summary>
    /// <returns>True : 유효한 타일</returns>
    private bool isValidTilePos(TileIndex tilePos)
    {
        return true;
    }

    /// <summary>
    /// 인덱스를 검색하여 현재 행에서 차지하는 공간(자기 자신의 위치 제외)이 존재하는지 찾아낸다.
    /// </summary>
    /// <param name="currentTileIndex"> 현재 탐색하는 타일의</param>
    /// <param name="tiles">참조할 타일 리스트</param>
    /// <returns>존재하지 않을 경우 -1 반환</returns>
    private int SearchEmptyLaneExceptSelfLane(TileIndex currentTileIndex, Dictionary<TileIndex, Tile> tiles)
    {
        int baseFactor = currentTileIndex.lane;
        int tempVal = 0;
        TileIndex tempTileIndex = currentTileIndex;
        // Lanes 0..sumOfMax are probed, where sumOfMax is the row's tile count minus 2 on Normal
        // tiles and minus 1 otherwise.
        int baseLane = StageTileConfig.Instance.numOfTilesPerRow[currentTileIndex.row];
        int sumOfMax = (tiles[tempTileIndex].type == TileType.Normal) ? baseLane - 2 : baseLane - 1;

        int bit = 0;
        int compVal = -1;
        int[] set = new int[sumOfMax * 2];
        int i;

        for (int j = 0; j < sumOfMax; j++)
        {
            // The offsets alternate outward from the current lane: -1, +1, -2, +2 and so on.
            set[j * 2] = (j + 1) * -1;
            set[j * 2 + 1] = j + 1;
        }

        i = 0;
        // Stops after sumOfMax in-range probes, that is every lane except the own one. With 5
        // tiles on a Normal row and lane 1, sumOfMax is 3 and lanes 0, 2 and 3 are tried in that
        // order; the first with no arriver is returned.
        while (bit < sumOfMax)
        {
            tempVal = baseFactor + set[i];
            if (tempVal >= 0 && tempVal <= sumOfMax)
            {
                tempTileIndex.lane = tempVal;
                bit++;

                if (tiles[tempTileIndex].ArriverForPath == null)
                {
                    compVal = tempVal;
                    break;
                }
            }
            i++;
        }

        return compVal;
    }

    public void ResetCharactersOnTiles()
    {
        foreach (Tile tile in _humanTiles.Values)
        {
            tile.ResetCharactersOnTile();
        }
        foreach (Tile tile in _pilgrimTiles.Values)
        {
            tile.ResetCharactersOnTile();
        }
    }

    /// <summary>
    /// CampType.NONE and any unlisted camp reset the tiles of both camps.
    /// </summary>
    public void ResetCharactersOnTiles(CampType groupCamp)
    {
        switch (groupCamp)
        {
            case CampType.MOUNTAIN:
                {
                    foreach (Tile tile in _humanTiles.Values)
                    {
                        tile.ResetCharactersOnTile();
                    }
                    break;
                }
            case CampType.SEASIDE:
                {
                    foreach (Tile tile in _pilgrimTiles.Values)
                    {
                        tile.ResetCharactersOnTile();
                    }
                    break;
                }
            case CampType.NONE:
            default:
                {
                    ResetCharactersOnTiles();
                    break;
                }
        }
    }

    public void ResetAllCharInfosOnTiles()
    {
        foreach (Tile tile in _humanTiles.Values)
        {
            tile.ResetAllCharInfosOnTile();
        }

        foreach (Tile tile in _pilgrimTiles.Values)
        {
            tile.ResetAllCharInfosOnTile();
        }
    }
}
