/*
 * A row of fame tier icons that all use the same camp sprite and shows the first N of them. The
 * serialized camp is applied in Awake, and the tier setters switch icons on or off by index.
 */
using UnityEngine;

public class UIFameTierGrid : MonoBehaviour
{
    [SerializeField]
    private UISprite[] _imgFame;
    [SerializeField]
    private CampType _camptype;
    [SerializeField]
    private UIGrid _fameGrid;

    private void Awake()
    {
        SetCampType(_camptype);
    }

    public void SetFameTier(int num)
    {
        for (int i = 0; i < _imgFame.Length; i++)
        {
            // Icons with an index below num are shown: num 3 shows indices 0 to 2, num 0 or less
            // shows none, and a num past the array length shows all. This overload leaves the grid
            // layout alone, so callers use RepositionGrid.
            if (num <= i)
            {
                SetActiveEachTier(false, i);
            }
            else
            {
                SetActiveEachTier(true, i);
            }
        }
    }

    public void SetFameTier(FameTier fameTier)
    {
        for (int i = 0; i < _imgFame.Length; i++)
        {
            // The enum value is offset by one: a tier whose value is 2 shows three icons, and the
            // grid is then re-laid out.
            if ((int) fameTier + 1 <= i)
            {
                SetActiveEachTier(false, i);
            }
            else
            {
                SetActiveEachTier(true, i);
            }
        }

        _fameGrid.Reposition();
    }

    public void SetCampType(CampType camptype)
    {
        _camptype = camptype;
        // Every icon gets the one sprite name for the camp.
        foreach (var image in _imgFame)
        {
            image.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(_camptype);
        }
    }

    private void SetActiveEachTier(bool beActive, int nIndex)
    {
        if (beActive)
        {
            _imgFame[nIndex].gameObject.SetActive(true);
        }
        else
        {
            _imgFame[nIndex].gameObject.SetActive(false);
        }
    }

    public void RepositionGrid()
    {
        _fameGrid.Reposition();
    }
}
