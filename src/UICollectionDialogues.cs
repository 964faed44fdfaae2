/*
 * Dialogue replay tab grouped by theme. ShowTab picks the highest theme available, unlocks the
 * theme buttons up to it and lists that theme's inn events, and pressing an unlocked theme calls
 * UpdateDiagList again. UICollectionDiagItem entries are pooled in _colDiagItems, grown on demand
 * from the _refColDiagItem template and hidden rather than destroyed between themes. Events that
 * have occurred can be replayed, and the rest show disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICollectionDialogues : TabMenuBase
{
    [SerializeField] private UILabel _textThemeTitle;
    [SerializeField] private List<UICollectionThemeItem> _listThemeItems;
    [SerializeField] private UICollectionDiagItem _refColDiagItem;
    [SerializeField] private UIGrid _gridDiagList;
    [SerializeField] private UIScrollView _scrollViewDiagList;
    [SerializeField] private GameObject _containerRight;

    private List<UICollectionDiagItem> _colDiagItems = new List<UICollectionDiagItem>();
    /// <summary>
    /// 1-based number of the focused theme; it is -1 until the first list update, so no theme is
    /// unfocused then.
    /// </summary>
    private int _curThemeNo = -1;


    public void Init()
    {
        // The template stays hidden; only its spawned copies are shown.
        _refColDiagItem.gameObject.SetActive(false);
    }

    public override void ShowTab()
    {
        // Collection view always starts at theme 1.
        int themeNum = CommonMethods.IsCollectionView ? 1 : RecordDataManager.Instance.CurThemeNum;
        InitThemeItems(themeNum);
        UpdateDiagList(themeNum);
        base.gameObject.SetActive(true);
    }
    public override void HideTab()
    {
        base.gameObject.SetActive(false);
    }

    private void InitThemeItems(int selectThemeNo)
    {
        for (int i = 0; i < _listThemeItems.Count; i++)
        {
            // Themes 1 to selectThemeNo are clickable: with selectThemeNo 3, items 0, 1 and 2 get
            // the callback and items from 3 on are disabled.
            if (i < selectThemeNo)
            {
                System.Action<int> actionClick = (x) =>
                {
                    UpdateDiagList(x);
                };
                _listThemeItems[i].SetThemeItem(i + 1, actionClick);
            }
            else
            {
                _listThemeItems[i].SetThemeItem(i + 1, null);
                _listThemeItems[i].SetDisabled();
            }
        }
    }

    private void UpdateDiagList(int selectThemeNo)
    {
        if (_curThemeNo > 0)
            _listThemeItems[_curThemeNo - 1].SetFocused(false);
        // selectThemeNo is 1-based and must lie between 1 and the theme item count, since it
        // indexes _listThemeItems directly.
        _listThemeItems[selectThemeNo - 1].SetFocused(true);
        HideDiagList();
        List<InnEventData> listEventData = TableDataManager.Instance.GetAllInnEventDataForCollection(selectThemeNo);
        if (listEventData.Count > 0)
        {
            for (int i = 0; i < listEventData.Count; i++)
            {
                UICollectionDiagItem diagItem;
                // The pool only grows: with 5 pooled items and 7 events, items 5 and 6 are spawned
                // and kept for later themes.
                if (i >= _colDiagItems.Count)
                {
                    diagItem = CreateDiagItem().GetComponent<UICollectionDiagItem>();
                    _colDiagItems.Add(diagItem);
                }
                else
                {
                    diagItem = _colDiagItems[i];
                }

                bool isOccured = false;
                // Collection view reads the occurred flag from the total collection by uid and
                // treats a missing entry as not occurred; otherwise the record is checked by
                // uName.
                if (CommonMethods.IsCollectionView)
                {
                    if(Managers.Instance.CurTotalCollection.InnEventFlags.TryGetValue(listEventData[i].uid, out var flags))
                        isOccured = flags.isOccured;
                }
                else
                {
                    isOccured = RecordDataManager.Instance.IsOccuredEvent(listEventData[i].uName);
                }

                diagItem.gameObject.SetActive(true);
                if (isOccured)
                    diagItem.SetDiagItem(Localization.Get(listEventData[i].strTitle), listEventData[i]);
                    
                else
                    diagItem.SetDisabled();
            }
            _gridDiagList.Reposition();
        }

        _curThemeNo = selectThemeNo;
        // Scroll back to the top and replay the right panel's fade, so each theme switch starts
        // from the same view.
        _scrollViewDiagList.SetDragAmount(0f, 0f, false);
        var tweenAlpha = _containerRight.GetComponent<TweenAlpha>();
        if (tweenAlpha != null)
        {
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

    private Transform CreateDiagItem()
    {
        Transform itemTf = UILoader.Spawn(_refColDiagItem.gameObject);
        itemTf.transform.SetParent(_gridDiagList.transform);
        itemTf.transform.SetAsLastSibling();
        itemTf.transform.localScale = Vector3.one;
        return itemTf;
    }

    private void HideDiagList()
    {
        if (_colDiagItems.Count == 0)
            return;
        for(int i = _colDiagItems.Count - 1; i >= 0; i--)
        {
            _colDiagItems[i].gameObject.SetActive(false);
        }
    }
}
