/*
 * Thin wrapper that forwards init, update and empty calls to its single UIBoardTileBase and
 * exposes that tile's sound name, so callers never touch the inner tile directly.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using MoreMountains.Tools;

public class UIBoardTileGroup : MonoBehaviour
{
    [SerializeField] UIBoardTileBase _baseTile;
    public UIBoardTileBase BaseTile { get { return _baseTile; } }

    #region public method

    public void Init(RoomTile roomTile, bool isOnTodayLog = false)
    {
        _baseTile.Init(roomTile, isOnTodayLog);
    }

    public void Init(FacilTile facilTile, bool isOnTodayLog = false)
    {
        _baseTile.Init(facilTile, isOnTodayLog);
    }

    public void UpdateTileInfo()
    {
        _baseTile.UpdateTileInfo();
    }

    public void SetEmpty()
    {
        _baseTile.SetEmpty();
    }

    #endregion // public methods

    #region properties

    public string SfxNameOnTile
    {
        get { return _baseTile.SfxName; }
    }

    #endregion // properties
}
