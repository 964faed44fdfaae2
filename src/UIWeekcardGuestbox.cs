/*
 * Shows guest thumbnails in a grid paged five at a time. InitGuest replaces the thumbnails with
 * copies of a template, one per name. ClickNext and ClickPrev change _pageNum, tween the grid
 * sideways by a page, and update which arrow buttons are visible. _numberOfGuest and _pageNum
 * drive both the tween target and the arrow state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWeekcardGuestbox : MonoBehaviour
{
    [SerializeField] private UIButton _btnPrev;
    [SerializeField] private UIButton _btnNext;
    [SerializeField] private CharacterThumbnail _refCharThumb;
    [SerializeField] private UIGrid _uiGrid;
    private List<CharacterThumbnail> guestChars = new List<CharacterThumbnail>();

    private int _numberOfGuest;
    private int _pageNum = 0;
    private readonly int NUM_OF_PAGE = 5;

    public void InitGuest(List<string> UNames)
    {
        // On the first call _numberOfGuest is still zero, so nothing is destroyed.
        ResetGuestChars();

        for (int i = 0; i < UNames.Count; i++)
        {
            CharacterThumbnail created = Instantiate(_refCharThumb);
            created.transform.SetParent(_uiGrid.transform);
            created.transform.SetAsLastSibling();
            created.transform.localScale = Vector3.one;
            created.transform.localRotation = Quaternion.identity;
            guestChars.Add(created);

            created.SetCharacterThumbnailByUName(UNames[i]);
            created.gameObject.SetActive(true);
        }

        // The template is hidden after copying. The copies were activated one by one, so they stay
        // visible.
        _refCharThumb.gameObject.SetActive(false);

        _uiGrid.Reposition();

        _numberOfGuest = UNames.Count;

        CheckButtonState();
    }

    private void CheckButtonState()
    {
        if (_pageNum > 0)
        {
            _btnPrev.gameObject.SetActive(true);
        }
        else
        {
            _btnPrev.gameObject.SetActive(false);
        }

        // Next stays visible while the page is below floor(guests / 5). With 12 guests floor(2.4)
        // is 2, so pages 0, 1 and 2 can be reached.
        if (_pageNum < System.Math.Truncate((float)_numberOfGuest / (float)NUM_OF_PAGE))
        {
            _btnNext.gameObject.SetActive(true);
        }
        else
        {
            _btnNext.gameObject.SetActive(false);
        }
    }

    private void GoPage(int pageNum)
    {
        // The grid shifts left by five cells per page, e.g. cellWidth 100 on page 2 gives x =
        // -1000. Y and z are kept.
        Vector3 to = new Vector3(-_uiGrid.cellWidth * NUM_OF_PAGE * pageNum,
            _uiGrid.gameObject.transform.localPosition.y, _uiGrid.gameObject.transform.localPosition.z);
        // The move is a 0.1-second ease-in-out tween.
        TweenPosition tp = TweenPosition.Begin(_uiGrid.gameObject, 0.1f, to);
        tp.method = UITweener.Method.EaseInOut;
    }

    public void ClickNext()
    {
        // There is no bound check here. CheckButtonState hides the arrow at the last page, which
        // stops further steps.
        _pageNum++;
        GoPage(_pageNum);
        CheckButtonState();
    }

    public void ClickPrev()
    {
        _pageNum--;
        GoPage(_pageNum);
        CheckButtonState();
    }

    private void ResetGuestChars()
    {
        if (_numberOfGuest == 0)
        {
            return;
        }
        else
        {
            // Thumbnails are destroyed from the end, then the list is cleared for the new set.
            for (int i = guestChars.Count - 1; i >= 0; i--)
            {
                Destroy(guestChars[i].gameObject);
            }

            guestChars.Clear();
        }
    }
}
