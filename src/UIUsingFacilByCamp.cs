/*
 * One camp's board of facility tiles for the facility-use popup. Init creates one board tile per
 * facility build ID, ordered by UID, skipping IDs it already holds, then hides them all.
 * AddFacilVisitor shows a tile on its first visitor, places it in the next grid cell, and adds the
 * visitor. Hide clears the shown list, so positions are handed out again from the first cell next
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UIUsingFacilByCamp : MonoBehaviour
{
    [SerializeField]
    private UITable _tableTiles;

    private CampType _campType;

    private int _nVisitCount;

    /// <summary>
    /// Keyed by build ID and kept across Hide calls, so tiles are created only once.
    /// </summary>
    private Dictionary<string, UIBoardTileOnStage> _boardTiles = new Dictionary<string, UIBoardTileOnStage>();

    /// <summary>
    /// Shown tiles in the order they appeared. Its count decides the next grid cell.
    /// </summary>
    private List<GameObject> _shownTiles = new List<GameObject>();

    public void Init(CampType campType)
    {
        foreach (FacilTile item in InnTileManager.Instance.FacilTilesOnBoardOrderByUID(campType))
        {
            if (CheckExistingTile(item.BuildID))
            {
                continue;
            }
            UIBoardTileOnStage boardTile = CreateTile(item);
            boardTile.SetBoardTile(item.BuildID, item.PrefabName);
            boardTile.InitAsFacilTile();
            _boardTiles.Add(item.BuildID, boardTile);
        }
        _campType = campType;
        Hide();
    }

    public void Show()
    {
    }

    public void AddFacilVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo)
    {
        if (_boardTiles.TryGetValue(facilInfo.buildID, out var value))
        {
            // The tile is placed only when it first becomes visible. Later visitors join it where
            // it is.
            if (!value.gameObject.activeSelf)
            {
                value.gameObject.SetActive(value: true);
                value.transform.localPosition = CalculateTilePosition();
                _shownTiles.Add(value.gameObject);
            }
            value.AddVisitor(character, facilInfo);
        }
        // Counted even when the build ID has no tile.
        _nVisitCount++;
    }

    public void Hide()
    {
        for (int i = 0; i < _boardTiles.Count; i++)
        {
            _boardTiles.ElementAt(i).Value.Hide();
        }
        _shownTiles.Clear();
        _nVisitCount = 0;
    }

    private Vector3 CalculateTilePosition()
    {
        // The grid has two columns, 228 units between rows. The second column is at +460 for
        // non-seaside camps and at -460 for seaside. A jitter of 0 to 7 adds half its value to x
        // and its full value to y. Example for a non-seaside camp with 3 shown tiles and a jitter
        // of 4: column 1, row 1, so x is 460 + 2 = 462 and y is 228 + 4 = 232.
        int secondColumnX = ((_campType != CampType.SEASIDE) ? 460 : -460);
        int columns = 2;
        int jitter = new System.Random().Next(0, 8);
        return new Vector3((float)(_shownTiles.Count % columns * secondColumnX) + (float)jitter * 0.5f, (float)(_shownTiles.Count / columns) * 228f + (float)jitter, 0f);
    }

    private UIBoardTileOnStage CreateTile(FacilTile item)
    {
        GameObject tileObj = Instantiate(Resources.Load("Prefabs/UI/InGame/UIBoardTileOnStage"), Vector3.zero, Quaternion.identity) as GameObject;
        tileObj.transform.SetParent(_tableTiles.transform);
        tileObj.transform.localScale = Vector3.one;
        tileObj.transform.localPosition = Vector3.zero;
        tileObj.name = "tile_" + item.BuildID;
        return tileObj.GetComponent<UIBoardTileOnStage>();
    }

    private bool CheckExistingTile(string BuildID)
    {
        // Gives the same result as the TryGetValue below. An empty dictionary just returns early.
        if (_boardTiles.Count == 0)
        {
            return false;
        }
        if (_boardTiles.TryGetValue(BuildID, out var _))
        {
            return true;
        }
        return false;
    }
}
