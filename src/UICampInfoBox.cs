/*
 * Fills a camp summary box with the flag and emblem sprites for the camp and five numeric labels
 * taken from values in order: doubt as a percentage, fame, max capacity, room count and amenity
 * count.
 */
using UnityEngine;
using static Define;
using static EnumDefine;

public class UICampInfoBox : MonoBehaviour
{
    [SerializeField] private UISprite _imgCampFlag;
    [SerializeField] private UISprite _imgCampEmblem;
    [SerializeField] private UILabel _txtDoubt;
    [SerializeField] private UILabel _txtFame;
    [SerializeField] private UILabel _txtMaxCapacity;
    [SerializeField] private UILabel _txtRoomCount;
    [SerializeField] private UILabel _txtAmenityCount;

    public void InitUI(CampType camp, int[] values)
    {
        // Any camp other than MOUNTAIN gets the seaside sprites.
        _imgCampFlag.spriteName = camp == CampType.MOUNTAIN ? "preparing_campflag_forest" : "preparing_campflag_seaside";
        _imgCampEmblem.spriteName = camp == CampType.MOUNTAIN ? "preparing_campemblem_forest" : "preparing_campemblem_seaside"; 
        
        // values needs at least five entries; a doubt value of 12 shows as "12%".
        _txtDoubt.text = string.Format("{0}%", values[0]);
        _txtFame.text = string.Format("{0}", values[1]);
        _txtMaxCapacity.text = string.Format("{0}", values[2]);
        _txtRoomCount.text = string.Format("{0}", values[3]);
        _txtAmenityCount.text = string.Format("{0}", values[4]);
    }
}
