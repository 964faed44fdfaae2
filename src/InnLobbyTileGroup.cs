/*
 * Mirrors one camp's inn board as two arrays of UI tiles, room tiles and facility tiles, each tied
 * to a board position. Init stores the camp, rebuilds the board and sets the fame tier plate from
 * the lobby's fame info for that camp. Selection calls change the per-tile selection flags and
 * then rerun SetBoardInfos. SetBoardInfos reports the selected tile's space name to the inn tile
 * manager and re-inits every tile from the space found at its position. The arrays and _refCamp
 * are shared by all these methods, so Init has to run first for _refCamp to hold the camp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InnLobbyTileGroup : MonoBehaviour
{
    /// <summary>
    /// Room tiles. In ShowHighlightTile their indexes come after every facility tile.
    /// </summary>
    [SerializeField] private UIBoardTile[] _arrayRoomTiles;
    /// <summary>
    /// Facility tiles. ShowHighlightTile counts these first, starting from index 0.
    /// </summary>
    [SerializeField] private UIBoardTile[] _arrayfacilTiles;
    [SerializeField] private UIFameTierPlate _fameTierPlate;

    private int campIndex;
    private CampType _refCamp;

    void Awake()
    {

    }

    public void Init(int index, CampType camp)
    {
        campIndex = index;
        _refCamp = camp;

        // Rebuilds all tiles from the current tile spaces before the fame tier is shown.
        ReflectTiles(false, true);
        _fameTierPlate.SetFameTier(LobbyManager.Instance.GetFameInfo(camp).CurFameTier);
    }

    public void ReflectTiles(bool isForExpand, bool isPurchased)
    {
        SetBoardInfos();
    }

    /// <summary>
    /// Sets focus on every tile to the zoom state, then clears all selections, which also rebuilds
    /// the board.
    /// </summary>
    public void ZoomAllTiles(bool isZoomIn)
    {
        foreach (var item in _arrayRoomTiles)
        {
            item.SetFocus(isZoomIn);
        }

        foreach (var item in _arrayfacilTiles)
        {
            item.SetFocus(isZoomIn);
        }

        DeselectTile();
    }

    /// <summary>
    /// Selection is cleared on both arrays before SetBoardInfos runs, so the name it passes on is
    /// null.
    /// </summary>
    public void DeselectTile()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            _arrayRoomTiles[i].SelectTile(false);
        }
        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            _arrayfacilTiles[i].SelectTile(false);
        }

        SetBoardInfos();
    }

    /// <summary>
    /// Uses one combined index: facility tiles take 0 to facilCount-1 and room tiles follow. With 4
    /// facility and 6 room tiles, index 5 points at room tile 1, while index 10 or -1 is only
    /// logged.
    /// </summary>
    public void ShowHighlightTile(int nIndex)
    {
        if (nIndex < 0)
        {
            Debug.Log("(!) Wrong Range");
            return;
        }

        if (nIndex < _arrayfacilTiles.Length)
        {
            CommonTutorialEffect.Show(_arrayfacilTiles[nIndex].transform.position, TutorialPointerType.TOP, 1f);
        }
        else if (nIndex < _arrayfacilTiles.Length + _arrayRoomTiles.Length)
        {
            CommonTutorialEffect.Show(_arrayRoomTiles[nIndex - _arrayfacilTiles.Length].transform.position, TutorialPointerType.TOP, 1f);
        }
        else
        {
            Debug.Log("(!) Wrong Range");
        }
    }

    #region # TileSpace
    /// <summary>
    /// Searches only the room array or only the facility array, chosen by IsRoomSpace, for the tile
    /// whose RefSpace is this space. It marks that tile selected and rebuilds the board. Returns
    /// null when no tile refers to the space. Other tiles' selection is left as it is.
    /// </summary>
    public UIBoardTile SelectTileSpace(TileSpace beSelectedSpace)
    {
        // A null space returns before the board is rebuilt.
        if (beSelectedSpace == null) return null;

        UIBoardTile uiBoardTile = null;
        if (beSelectedSpace.IsRoomSpace)
        {
            int nIndex = Array.FindIndex(_arrayRoomTiles, (x) => { return x.RefSpace == beSelectedSpace; });
            if (nIndex != -1)
            {
                _arrayRoomTiles[nIndex].SelectTile(true);
                uiBoardTile = _arrayRoomTiles[nIndex];
            }
        }
        else
        {
            int nIndex = Array.FindIndex(_arrayfacilTiles, (x) => { return x.RefSpace == beSelectedSpace; });
            if (nIndex != -1)
            {
                _arrayfacilTiles[nIndex].SelectTile(true);
                uiBoardTile = _arrayfacilTiles[nIndex];
            }
        }

        SetBoardInfos();
        return uiBoardTile;
    }

    public void SelectTileOnInitialize()
    {
        // Picks the first room tile when IsSplitIntoRoomInDormitory is true, otherwise the last.
        // With 5 room tiles that is index 0 or index 4.
        int targetIndex = (CommonMethods.IsSplitIntoRoomInDormitory) ? 0 : _arrayRoomTiles.Length - 1;
        _arrayRoomTiles[targetIndex].SelectTile(true);

        // Makes the tile the selected object, shows its detail through the inn view, and, if it
        // has key navigation, marks it as starting selected.
        UICamera.selectedObject = _arrayRoomTiles[targetIndex].gameObject;
        InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_arrayRoomTiles[targetIndex].RefSpace);

        if (_arrayRoomTiles[targetIndex].GetComponent<UIKeyNavigationToClick>() != null)
        {
            _arrayRoomTiles[targetIndex].GetComponent<UIKeyNavigationToClick>().startsSelected = true;
        }
    }

    /// <summary>
    /// Takes the UName of the first selected tile, checking room tiles before facility tiles, and
    /// passes it with the camp to GetFacilityInfoStruct. The name stays null when no tile is
    /// selected, or when the selected tile has no space. Then every room tile and every facility
    /// tile is re-inited.
    /// </summary>
    private void SetBoardInfos()
    {
        string nameCallBase = null;
        if (Array.Exists(_arrayRoomTiles, (x) => { return x.IsSelected; }))
        {
            UIBoardTile findTile = Array.Find(_arrayRoomTiles, (x) => { return x.IsSelected; });
            if (findTile != null)
            {
                nameCallBase = findTile.RefSpace?.UName;
            }
            else
            {
                nameCallBase = "";
            }
        }
        else if (Array.Exists(_arrayfacilTiles, (x) => { return x.IsSelected; }))
        {
            UIBoardTile findTile = Array.Find(_arrayfacilTiles, (x) => { return x.IsSelected; });
            if (findTile != null)
            {
                nameCallBase = findTile.RefSpace?.UName;
            }
            else
            {
                nameCallBase = "";
            }
        }
        InnTileManager.Instance.GetFacilityInfoStruct(nameCallBase, _refCamp);

        SetRoomTilesOnBoard();
        SetFacilTilesOnBoard();
    }

    /// <summary>
    /// Splits lowData into entries by SeparatorChar, splits each entry by SeparatorForHpnAtFacil,
    /// and maps the happening name to its value parsed as an integer. Only the first entry for each
    /// name is kept. int.Parse throws on a value that is not an integer.
    /// </summary>
    private Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData)
    {
        Dictionary<string, int> infos = new Dictionary<string, int>();

        var infoArr = lowData.Split(DIConstants.SeparatorChar, StringSplitOptions.None);
        foreach (var oneInfo in infoArr)
        {
            var infoValue = oneInfo.Split(DIConstants.SeparatorForHpnAtFacil, StringSplitOptions.None);
            if (!infos.ContainsKey(infoValue[(int)Arr_CaseHpnFacilities.HappeningName]))
            {
                infos.Add(infoValue[(int)Arr_CaseHpnFacilities.HappeningName], int.Parse(infoValue[(int)Arr_CaseHpnFacilities.HappeningVar]));
            }
        }

        return infos;
    }

    /// <summary>
    /// Reads the current token and experience values for sea, mountain and all from varInfos,
    /// indexed by VariableInfo.
    /// </summary>
    private void RefreshPredictedWeeklyInfo(int[] varInfos, Dictionary<string, int> hpnCaseDataLowInfos)
    {
        int curTokenSea = varInfos[(int)VariableInfo.CUR_TOKEN_SEA];
        int curTokenMou = varInfos[(int)VariableInfo.CUR_TOKEN_MOU];
        int curTokenAll = varInfos[(int)VariableInfo.CUR_TOKEN_ALL];

        int expSea = varInfos[(int)VariableInfo.EXP_SEA];
        int expMou = varInfos[(int)VariableInfo.EXP_MOU];
        int expAll = varInfos[(int)VariableInfo.EXP_ALL];
    }
    #endregion

    /// <summary>
    /// Re-inits each room tile from the space at its PosIndex for this camp. Spaces flagged
    /// NeedsToSetHideClosed are hidden as closed instead.
    /// </summary>
    void SetRoomTilesOnBoard()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            TileSpace space = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayRoomTiles[i].PosIndex, _refCamp);
            if (space.NeedsToSetHideClosed)
            {
                _arrayRoomTiles[i].HideForClosedTile();
            }
            else
            {
                _arrayRoomTiles[i].Init(space);
            }
        }
    }

    /// <summary>
    /// Facility tiles get no closed-hide check: each one is re-inited from its space.
    /// </summary>
    void SetFacilTilesOnBoard()
    {
        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            TileSpace space = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayfacilTiles[i].PosIndex, _refCamp);
            _arrayfacilTiles[i].Init(space);
        }
    }

    public void ClickToShowFameInfoPopup()
    {
        FameInfoPopup.Instance.ShowFameInfo(false, null);
    }
}
