/*
 * Switches a row of icon sprites between three looks. A room entry sets the second icon to the
 * empty-facility sprite, a facility entry looks up the built facility tile by its build ID and
 * sets the first icon from that tile's table icon name, and the empty case hides every icon. The
 * two fill methods show all icons again after the empty case has hidden them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICheckoutVisitorUsedFacilInfo : MonoBehaviour
{
    [SerializeField]
    private List<UISprite> _icons_room;

    private UsingInfoAtRoom _usingRoomTileInfo;
    private UsingInfoAtFacil _usingFacilTileInfo;

    private bool _isEmpty = false;

    /// <summary>
    /// Shows or hides the whole row and shows it when called with no argument.
    /// </summary>
    public void ShowUsedFacilitiesInfo(bool isUsedFacility = true)
    {
        this.gameObject.SetActive(isUsedFacility);
    }

    public void InitUsedRoomInfo(UsingInfoAtRoom usingRoomInfo)
    {
        _isEmpty = false;
        _usingRoomTileInfo = usingRoomInfo;
        // Needs at least two icons in _icons_room.
        _icons_room[1].spriteName = "ui_log_facil_empty";

        for (int i = 0; i < _icons_room.Count; i++)
        {
            _icons_room[i].gameObject.SetActive(true);
        }
    }

    public void InitUsedFacilInfo(UsingInfoAtFacil usingFacilInfo)
    {
        _isEmpty = false;
        _usingFacilTileInfo = usingFacilInfo;
        // The found tile is used without a null check, so the build ID must match a facility on
        // the stage.
        FacilTile facil = InnTileManager.Instance.FindFacilTileAtStage(usingFacilInfo.buildID);
        var tmpData = TableDataManager.Instance.FindFacilTileData(facil.UName);
        _icons_room[0].spriteName = "icon_box_" + tmpData.iconImgName;
        for (int i = 0; i < _icons_room.Count; i++)
        {
            _icons_room[i].gameObject.SetActive(true);
        }
    }

    public void InitForEmpty()
    {
        foreach (var iconRoom in _icons_room)
        {
            iconRoom.gameObject.SetActive(false);
        }

        _isEmpty = true;
    }

    private void OnHover(bool isHover)
    {
    }
}
