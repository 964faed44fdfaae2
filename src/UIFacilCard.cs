/*
 * Fills a facility card from a FacilTile. The name, icon and illustration come from table data
 * found by the tile's UName, and the thumbnails show the visitors of the previous period. When the
 * current period is NONE or the tile has no previous-period visitor list, all thumbnails are
 * hidden, the no-visitors label is shown and income is 0. Otherwise income comes from the tile's
 * previous-period figure. InitFacil returns that income and shows the income panel only when it is
 * nonzero.
 */
using UnityEngine;

public class UIFacilCard : MonoBehaviour
{
    [SerializeField]
    protected UILabel   _textFacilName;

    [SerializeField]
    protected UISprite   _facilIcon;
    [SerializeField]
    protected UISprite   _facilIllust;

    [SerializeField]
    private GameObject _incomePanel;
    [SerializeField]
    protected UILabel   _textIncomeSum;
    [SerializeField]
    protected UILabel   _textIncomePrevTurn;

    [SerializeField]
    protected UIGrid    _gridVisitors;
    [SerializeField]
    protected UILabel   _textNoVisitors;

    [SerializeField]
    protected System.Collections.Generic.List<UICharacterThumbForCapInfo>    
                        _unitThumbs;

    /// <summary>
    /// Clears and hides the income sum label before any card is filled.
    /// </summary>
    private void Awake()
    {
        _textIncomeSum.text = "";
        _textIncomeSum.gameObject.SetActive(false);
    }

    public int InitFacil(FacilTile refFacilTile)
    {
        int income = 0;

        FacilTileData tableData = TableDataManager.Instance.FindFacilTileData(refFacilTile.UName);

        int capacity = refFacilTile.Capacity;
        
        _textFacilName.text = tableData.strName;
        _facilIcon.spriteName = "icon_box_" + tableData.iconImgName;

        _facilIllust.spriteName = tableData.cardImgName;

        // Free mode and story mode each keep their own current period.
        PeriodOfDay period = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
        var visitors = refFacilTile.VisitorsInPrevPeriod;
        if (period == PeriodOfDay.NONE || visitors == null)
        {
            income = 0;
            for (int i = 0; i < _unitThumbs.Count; i++)
            {
                _unitThumbs[i].gameObject.SetActive(false);
            }
            _textNoVisitors.gameObject.SetActive(true);
        }
        else
        {
            income = refFacilTile.IncomeAtPrevPeriodOnADay;
            for (int i = 0; i < _unitThumbs.Count; i++)
            {
                // Extra thumbnails are hidden and extra visitors are not shown. For example, 5
                // thumbnails with 2 visitors fill slots 0 and 1 and hide slots 2 to 4.
                if (i >= visitors.Count)
                {
                    _unitThumbs[i].gameObject.SetActive(false);
                }
                else
                {
                    _unitThumbs[i].SetCharacterThumbnail(visitors[i]);
                    _unitThumbs[i].gameObject.SetActive(true);
                }
            }
        }

        if (income == 0)
        {
            _incomePanel.SetActive(false);
        }
        else
        {
            // For example, an income of 40 shows "+40".
            _textIncomePrevTurn.text = string.Format("+{0}", income);
            _incomePanel.SetActive(true);
        }
        return income;
    }
}
