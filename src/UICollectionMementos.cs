/*
 * Memento tab with two sub-tabs, chapter trophies (MementoType.CHAP) and adventure gifts
 * (MementoType.ADV). InitMementosData builds one dictionary per kind from the table, pairing each
 * entry with whether it is owned, and writes the owned/total counts. A tab click resets to page 1
 * through InitListItems, NavigatePage fills the slot list for that page, and ShowItemDetail fills
 * the right panel for the first owned item on the page or for a clicked one. Pages and sub-tabs
 * change through the buttons, the Pan and SubTab inputs, and PanX when a joystick is present.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionMementos : TabMenuBase
{
    [SerializeField] private UIToggle[] _toggleTab;
    [SerializeField] private UILabel[] _textItemNumbers;
    [SerializeField] private List<UICollectionGalleryItem> _listItems;
    [SerializeField] private GameObject _containerRight;
    [SerializeField] private SpriteRenderer _colIllustSprite;
    [SerializeField] private UnityEngine.U2D.SpriteAtlas _atlasCollection;
    [SerializeField] private UILabel _labelItemName;
    [SerializeField] private UILabel _labelItemDesc;
    [SerializeField] private UILabel _labelItemExtraDesc;
    [SerializeField] private UICharacterThumb _charThumb;
    [SerializeField] private UIButton[] _buttonPageNavigations;
    [SerializeField] private UILabel _labelPageNum;

    private int _currentPageNum = 1;
    private int _maxPageNum = 1;
    private MementoType _currentTab;
    /// <summary>
    /// Keyed by the table index cast to byte, with the data shown and whether it is owned; Add
    /// throws on a repeated key, so indices must be unique.
    /// </summary>
    private Dictionary<byte, (MementoData data, bool isOwn)> _dictTrophyData;
    private Dictionary<byte, (MementoData data, bool isOwn)> _dictGifts;

    public void Init()
    {
        for (int i = 0; i < _listItems.Count; i++)
        {
            // Items at positions 0, 4, 8 and so on get a left-key handler that goes to the
            // previous page, and positions 3, 7, 11 and so on get a right-key handler for the next
            // page, so moving off the first or last item of each group of four changes page.
            if (i % 4 == 0)
            {
                EventDelegate.Add(_listItems[i].gameObject.AddComponent<UIKeyNavigationOnPages>().onEventLeft, ClickToNavigatePrev);
            }
            if (i % 4 == 3)
            {
                EventDelegate.Add(_listItems[i].gameObject.AddComponent<UIKeyNavigationOnPages>().onEventRight, ClickToNavigateNext);
            }
        }
    }

    public void InitMementosData()
    {
        InitReferenceDictTrophy();
        InitReferenceDictGift();
        // Both counts need the two dictionaries built just above.
        _textItemNumbers[0].text = $"{CountOwnedTrophies}/{_dictTrophyData.Count}";
        _textItemNumbers[1].text = $"{CountOwnedGifts}/{_dictGifts.Count}";
    }

    public override void ShowTab()
    {
        // Outside collection view the dictionaries are not rebuilt here and must already exist
        // from an earlier InitMementosData call.
        if (CommonMethods.IsCollectionView)
        {
            InitMementosData();
        }
        ClickTabTrophy();
        base.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed += OnNavigatePage;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed += OnChangeSubTab;
        if (Joystick.current != null)
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed += OnNavigatePageOnJoystick;
    }
    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed -= OnNavigatePage;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed -= OnChangeSubTab;
        if (Joystick.current != null)
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed -= OnNavigatePageOnJoystick;
    }

    private void InitReferenceDictTrophy()
    {
        _dictTrophyData = new Dictionary<byte, (MementoData data, bool isOwn)>();
        List<MementoData> allTrophyData = TableDataManager.Instance.GetValidTrophyDatas;
        // Each trophy comes in three rows told apart by subIndex 1, 2 and 3, and the lists are
        // matched by position, so smallTrophys and mediumTrophys must be at least as long as
        // lastTrophys.
        List<MementoData> lastTrophys = allTrophyData.FindAll(x => x.subIndex == 3);
        List<MementoData> mediumTrophys = allTrophyData.FindAll(x => x.subIndex == 2);
        List<MementoData> smallTrophys = allTrophyData.FindAll(x => x.subIndex == 1);

        byte key;
        bool isCollectionView = CommonMethods.IsCollectionView;
        for (int i = 0; i < lastTrophys.Count; i++)
        {
            // All three levels share one key, taken from the subIndex 3 row.
            key = (byte)lastTrophys[i].index;
            if (isCollectionView)
            {
                // The first taken level in the order subIndex 1, 2, 3 is shown as owned; if none
                // is taken, the subIndex 3 row is shown as not owned.
                if(Managers.Instance.CurTotalCollection.MementoFlags.TryGetValue(smallTrophys[i].uid, out var smallFlags) && smallFlags.isTaken)
                    _dictTrophyData.Add(key, (smallTrophys[i], true));
                else if(Managers.Instance.CurTotalCollection.MementoFlags.TryGetValue(mediumTrophys[i].uid, out var medFlags) && medFlags.isTaken)
                    _dictTrophyData.Add(key, (mediumTrophys[i], true));
                else if(Managers.Instance.CurTotalCollection.MementoFlags.TryGetValue(lastTrophys[i].uid, out var lastFlags) && lastFlags.isTaken)
                    _dictTrophyData.Add(key, (lastTrophys[i], true));
                else
                    _dictTrophyData.Add(key, (lastTrophys[i], false));
                    
            }
            else
            {
                // In this path the last position in lastTrophys gets no entry, so it adds nothing
                // to the trophy total or the grid.
                if (i + 1 != lastTrophys.Count)
                {
                    if (RecordDataManager.Instance.HasUnlockedMemento(smallTrophys[i].uid))
                        _dictTrophyData.Add(key, (smallTrophys[i], true));
                    else if (RecordDataManager.Instance.HasUnlockedMemento(mediumTrophys[i].uid))
                        _dictTrophyData.Add(key, (mediumTrophys[i], true));
                    else if (RecordDataManager.Instance.HasUnlockedMemento(lastTrophys[i].uid))
                        _dictTrophyData.Add(key, (lastTrophys[i], true));
                    else
                        _dictTrophyData.Add(key, (lastTrophys[i], false));
                }
            }
        }
    }

    private void InitReferenceDictGift()
    {
        _dictGifts = new Dictionary<byte, (MementoData data, bool isOwn)>();
        List<MementoData> allGifts = TableDataManager.Instance.GetValidGiftDatas;
        byte key;
        bool hasFlags = false;
        bool isCollectionView = CommonMethods.IsCollectionView;
        foreach (MementoData data in allGifts)
        {
            // The byte cast keeps only the low eight bits, so indices must stay below 256 to give
            // distinct keys.
            key = (byte)data.index;
            hasFlags = false;
            if(isCollectionView)
            {
                // A gift with no flags entry counts as not owned.
                if(Managers.Instance.CurTotalCollection.MementoFlags.TryGetValue(data.uid, out var flags))
                    hasFlags = flags.isTaken;
            }
            else
            {
                hasFlags = RecordDataManager.Instance.HasUnlockedMemento(data.uid);
            }
            _dictGifts.Add(key, (data, hasFlags));
        }
    }

    private int CountOwnedTrophies
    {
        get
        {
            return _dictTrophyData.Values.Count(x => x.isOwn);
        }
    }

    private int CountOwnedGifts
    {
        get
        {
            return _dictGifts.Values.Count(x => x.isOwn);
        }
    }

    public override void HideTab()
    {
        base.gameObject.SetActive(false);
    }

    private void InitListItems(MementoType targetMementoType)
    {
        // Page count rounded up: 10 entries over 8 slots gives 9 / 8 + 1 = 2 pages.
        int dataCount = targetMementoType == MementoType.CHAP ? _dictTrophyData.Count : _dictGifts.Count;
        _currentPageNum = 1;
        _maxPageNum = (dataCount - 1) / _listItems.Count + 1;
        _currentTab = targetMementoType;
        NavigatePage(_currentPageNum);
    }

    private void NavigatePage(int pageNum)
    {
        // The page reads the dictionary values in enumeration order, and that order decides slot
        // order.
        var refReadonlyDatas = _currentTab == MementoType.CHAP ? _dictTrophyData.Values.ToList() : _dictGifts.Values.ToList();
        int index = 0;
        int longitude = (pageNum - 1) * _listItems.Count;
        bool hasNull = false;
        int firstItemIndex = -1;
        for (int i = longitude; i < longitude + _listItems.Count; i++)
        {
            // Owned entries show their thumbnail, slots past the end of the data are hidden, and
            // entries not yet owned show as locked.
            bool hasItem = i < refReadonlyDatas.Count && refReadonlyDatas[i].isOwn ? true : false;
            hasNull = i >= refReadonlyDatas.Count ? true : false;
            if (hasItem)
            {
                // Remembers the first owned entry on this page so that its detail opens
                // automatically.
                if(firstItemIndex == -1)
                firstItemIndex  = i;
                MementoData refData = refReadonlyDatas[i].data;
                Action<int> actionClick = (x) => {
                    ShowItemDetail(x);
                };
                _listItems[index].SetItem(refData.uid, refData.imgThumbnail, actionClick);
            }
            else if(hasNull)
            {
                _listItems[index].gameObject.SetActive(false);
            }
            else
            {
                _listItems[index].SetItem(0, "", null);
                _listItems[index].SetDisabled();
            }
            index++;
        }
        _currentPageNum = pageNum;
        // Navigation buttons are disabled, not hidden, when everything fits on one page, and
        // otherwise stay enabled on every page; the navigate methods still stop at the ends.
        if (refReadonlyDatas.Count <= _listItems.Count)
        {
            foreach (UIButton item in _buttonPageNavigations)
                item.isEnabled = false;
        }
        else
        {
            foreach (UIButton item in _buttonPageNavigations)
                item.isEnabled = true;
        }
        _labelPageNum.text = $"{_currentPageNum} / {_maxPageNum}";
        if(firstItemIndex != -1)
            ShowItemDetail(refReadonlyDatas[firstItemIndex].data.uid);
        else
        {
            // A page with nothing owned closes the detail panel and clears all focus.
            HideItemDetail();
        }
    }

    private void HideItemDetail()
    {
       _containerRight.gameObject.SetActive(false);
       foreach (var item in _listItems)
            item.SetFocused(false);
    }

    private void ShowItemDetail(int refUID)
    {
        MementoData refData = TableDataManager.Instance.FindMementoData(refUID);
        _labelItemName.text = Localization.Get(refData.strName);
        _labelItemDesc.text = Localization.Get(refData.strDesc);
        // For CHAP, extraData holds a chapter number that int.Parse turns into the heading key,
        // and it throws if the text is not numeric; for ADV it holds a character uName used for
        // the name and thumbnail. Other types leave the extra text and thumbnail as they were.
        if (refData.mementoType == MementoType.CHAP)
        {
            string strHeadKey = TableDataManager.Instance.GetStrKey_Chapter(int.Parse(refData.extraData));
            _labelItemExtraDesc.text = "#" + refData.extraData + " " + Localization.Get(strHeadKey);
            _charThumb.gameObject.SetActive(false);
        }
        else if (refData.mementoType == MementoType.ADV)
        {
            string strCharName = TableDataManager.Instance.FindCharacterData(refData.extraData).StrName;
            _labelItemExtraDesc.text = string.Format(Localization.Get(refData.GetStrTitleByAdv), $"{Localization.Get(strCharName)}");
            _charThumb.gameObject.SetActive(true);
            _charThumb.SetCharacterThumbnailByUName(refData.extraData);
        }
        _colIllustSprite.sprite = _atlasCollection.GetSprite(refData.imgFileName);
        // Deactivating and then reactivating the panel makes its enable callbacks run again even
        // when it is already open.
        _containerRight.gameObject.SetActive(false);
        _containerRight.gameObject.SetActive(true);
        // Only the slot showing refUID gets focus and hover; a uid not on this page leaves every
        // slot unfocused.
        foreach (var item in _listItems)
        {
            if (item.RefItemUID == refUID)
            {
                UICamera.hoveredObject = item.gameObject;
                item.SetFocused(true);
            }
            else
                item.SetFocused(false);
        }
    }

    public void ClickTabTrophy()
    {
        InitListItems(MementoType.CHAP);
        _toggleTab[0].Set(true, true);
    }
    public void ClickTabGift()
    {
        InitListItems(MementoType.ADV);
        _toggleTab[1].Set(true, true);
    }

    public void ClickToNavigateNext()
    {
        // Stays on the last page instead of wrapping, and Prev likewise stops at page 1.
        if (_currentPageNum + 1 > _maxPageNum)
            return;
        NavigatePage(_currentPageNum + 1);
    }
    public void ClickToNavigatePrev()
    {
        if (_currentPageNum - 1 < 1)
            return;
        NavigatePage(_currentPageNum - 1);
    }

    private void OnNavigatePage(InputAction.CallbackContext context)
    {
        Vector2 refVal = context.ReadValue<Vector2>();
        if (refVal.x > 0.1f)
        {
            ClickToNavigateNext();
        }
        else if (refVal.x < -0.1f)
        {
            ClickToNavigatePrev();
        }
    }

    private void OnNavigatePageOnJoystick(InputAction.CallbackContext context)
    {
        float refVal = context.ReadValue<float>();
        if (refVal > 0.1f)
        {
            ClickToNavigateNext();
        }
        else if (refVal < -0.1f)
        {
            ClickToNavigatePrev();
        }
    }

    private void OnChangeSubTab(InputAction.CallbackContext context)
    {
        // The sign picks the sub-tab: positive opens gifts and negative opens trophies, with the
        // same 0.1 dead zone as paging.
        float refVal = context.ReadValue<float>();
        if (refVal > 0.1f)
        {
            ClickTabGift();
        }
        else if (refVal < -0.1f)
        {
            ClickTabTrophy();
        }
    }
}
