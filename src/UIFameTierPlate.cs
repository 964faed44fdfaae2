/*
 * A fame tier plate with camp artwork, a title, and a tier icon grid. Awake applies the serialized
 * camp to both the plate and the grid. Setting a tier fills the grid and loads the title from the
 * table for that tier and camp.
 */
using UnityEngine;

public class UIFameTierPlate : MonoBehaviour
{
    [SerializeField]
    private UISprite _campImage;
    [SerializeField]
    private UISprite _campBg;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private CampType _camptype;
    [SerializeField]
    private UIFameTierGrid _fameGrid;

    private void Awake()
    {
        SetCampType(_camptype);
    }

    public void SetFameTier(int num)
    {
        // This overload updates only the grid, not the title or the layout.
        _fameGrid.SetFameTier(num);
    }

    public void SetFameTier(FameTier fameTier)
    {
        _fameGrid.SetFameTier(fameTier);
        // The title comes from the tier and camp; any UILocalize key is updated too, so a later
        // relocalization shows the same entry.
        FameTierInfoData fameTierInfo = TableDataManager.Instance.FindFameTierInfoData(fameTier, _camptype);

        _labelTitle.text = Localization.Get(fameTierInfo.strName, true);
        if (_labelTitle.GetComponent<UILocalize>() != null)
            _labelTitle.GetComponent<UILocalize>().key = fameTierInfo.strName;
    }

    public void SetCampType(CampType camptype)
    {
        _camptype = camptype;
        _fameGrid.SetCampType(camptype);
        // MOUNTAIN uses the "_m" sprites, and every other camp uses the "_s" ones.
        _campImage.spriteName = camptype == CampType.MOUNTAIN ? "fametier_plate_m" : "fametier_plate_s";
        _campBg.spriteName = camptype == CampType.MOUNTAIN ? "fametier_plate_bg_m" : "fametier_plate_bg_s";
    }

    public void RepositionGrid()
    {
        _fameGrid.RepositionGrid();
    } 
}
