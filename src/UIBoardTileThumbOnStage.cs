using UnityEngine;

/// <summary>
/// Small card of a tile a staying visitor used (or stays in), with the period of the day it was
/// used in; the title is tinted by the visitor's camp.
/// </summary>
public class UIBoardTileThumbOnStage : MonoBehaviour
{
    [SerializeField] private UISprite _imgTile;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UISprite _imgTitleBg;
    // One marker per period of the day, in period order.
    [SerializeField] private GameObject[] _objPeriods;

    public void Init(RoomTile roomTile, CharacterInStage visitor, int period)
    {
        if (roomTile == null)
        {
            ResetTile();
            return;
        }

        RoomTileData tileBase = TableDataManager.Instance.FindRoomTileData(roomTile.UName);
        SetInfo(tileBase?.cardImgName, roomTile.L10N_Name, visitor, period);
    }

    public void Init(FacilTile facilTile, CharacterInStage visitor, int period)
    {
        if (facilTile == null)
        {
            ResetTile();
            return;
        }

        FacilTileData tileBase = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        SetInfo(tileBase?.cardImgName, facilTile.L10N_Name, visitor, period);
    }

    public void ResetTile()
    {
        _imgTile.spriteName = "";
        _labelName.text = "";
        SetPeriod(-1);
    }

    private void SetInfo(string cardImgName, string tileName, CharacterInStage visitor, int period)
    {
        _imgTile.spriteName = cardImgName ?? "";
        _labelName.text = tileName ?? "";
        _imgTitleBg.color = visitor != null && visitor.Camp == CampType.SEASIDE ? UIColor.CampSeasideLight : UIColor.CampMountainLight;
        SetPeriod(period);
    }

    private void SetPeriod(int period)
    {
        for (int i = 0; i < _objPeriods.Length; i++)
            _objPeriods[i].SetActive(i == period);
    }
}
