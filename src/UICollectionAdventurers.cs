/*
 * Shows a camp's adventurer collection as pages of thumbnail slots with a detail panel on the
 * right. Init takes the slots from the grid's children, and their count is the page size. ShowTab
 * and the click handlers rebuild the page through ShowAdvThumbItems, which also finds the first
 * encountered slot, and then UpdateDetail focuses a slot and fills _containerRight. Whether a
 * character counts as encountered, and which detail mode is used, depend on
 * CommonMethods.IsCollectionView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using static Define;
using static EnumDefine;

public class UICollectionAdventurers : TabMenuBase
{
    [SerializeField] private UILabel _textTitle;
    [SerializeField] private UILabel _textDescription;
    [SerializeField] private UISprite _imgCampEmblem; 
    [SerializeField] private UICollectionAdvSubTab[] _subTabs;
    [SerializeField] private UIGrid _gridList;
    [SerializeField] private UICollectionAdvDetail _containerRight;
    [SerializeField] private UIButton _btnShowPrevGroup;
    [SerializeField] private UIButton _btnShowNextGroup;   
    
    private List<UICollectionAdvThumbItem> _listAdvThumbItems = new List<UICollectionAdvThumbItem>();

    private int _curPageNo = 1;
    private int _maxPageNum = 1;
    /// <summary>
    /// Slot index within the current page, not an index into the adventurer list; -1 means no
    /// selection.
    /// </summary>
    private int _curIndexNo = -1;
    private CampType _curCampType = CampType.SEASIDE; 
    
    private CharacterGrade _curGradeTab = CharacterGrade.UNIQUE;
    
    public void Init()
    {
        List<Transform> childList = _gridList.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            var item = childList[i].GetComponent<UICollectionAdvThumbItem>();
            _listAdvThumbItems.Add(item);
        }

        // 초기화시 동일한 버튼들을 숨겨준다. (최초에 보이게 되면서 적용됨.)
        _btnShowPrevGroup.gameObject.SetActive(false);
        _btnShowNextGroup.gameObject.SetActive(false);
    }
    
    private void Start()
    {

    }
    
    public void ShowTab(CampType campType)
    {
        gameObject.SetActive(true);

        _curCampType = campType;

        DeselectItem();

        InitAdvThumbItems();
        // Shows the first encountered slot found by the rebuild, or hides the detail when there is
        // none.
        UpdateDetail(_curIndexNo);
    }
    
    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    
    private void InitAdvThumbItems()
    {
        _textDescription.text = _curCampType == CampType.SEASIDE ? Localization.Get("STRSYS_UI_TERM_CAMP_SEASIDE") : Localization.Get("STRSYS_UI_TERM_CAMP_MOUNTAIN");
        _imgCampEmblem.spriteName = "stage_campemblem_" + (_curCampType == CampType.SEASIDE ? "1" : "2");

        ShowAdvThumbItems();
    }
    
    private void ShowAdvThumbItems()
    {
        foreach (var subTab in _subTabs)
        {
            // _curGradeTab only decides which sub-tab is highlighted; the list below is always
            // unique entries followed by rare ones.
            subTab.Set(_curGradeTab == subTab.Grade);
        }

        List<CharacterData> listAdventurers =
            TableDataManager.Instance.CharacterDatas.FindAll(x =>
                x.IsInCollectTab(_curCampType, CharacterGrade.UNIQUE));
        List<CharacterData> listAdvRares =
            TableDataManager.Instance.CharacterDatas.FindAll(x =>
                x.IsInCollectTab(_curCampType, CharacterGrade.RARE));
        listAdventurers.AddRange(listAdvRares);

        // Focus is cleared before _curIndexNo is reset, because DeselectItem uses the old index.
        DeselectItem();
        _curIndexNo = -1;

        // 현재 페이지에 그려질 아이템들 중, 첫 번째 아이템의 인덱스
        int firstInIdx = (_curPageNo - 1) * _listAdvThumbItems.Count;

        // 페이지 최댓값 재설정
        _maxPageNum = ((listAdventurers.Count - 1) / _listAdvThumbItems.Count) + 1;


        // 현재 페이지에서, 뒤에 그려질 아이템들의 인덱스가 최대탐험가수보다 적으면 다음 페이지 보기 버튼을 비활성화.
        bool showPrev = _curPageNo == 1 ? false : true;
        bool showNext = listAdventurers.Count > firstInIdx + _listAdvThumbItems.Count ? true : false;

        UpdatePageButtons(showPrev, showNext);

        // 여기서 모든 Thumb Item의 보이기 설정을 처리합니다.
        for (var i = 0; i < _listAdvThumbItems.Count; i++)
        {
            int xIdx = i + firstInIdx;

            // Slots past the end of the list are hidden; on page 3 of the example above, slots 3
            // to 7 are hidden.
            if (xIdx < listAdventurers.Count)
            {
                bool isEncountered = false; 
                if (CommonMethods.IsCollectionView)
                {
                    // In collection view a character counts as encountered only if it has a favor
                    // entry above HIDE; otherwise a recorded inn visit is required.
                    isEncountered = Managers.Instance.CurTotalCollection.AdvFavorInfos.TryGetValue(listAdventurers[xIdx].uid, out var result) && result.Item1 > PsUnlockLV.HIDE;
                }
                else
                {
                    isEncountered = RecordDataManager.Instance.HasVisitedInnForCollection(listAdventurers[xIdx].uName);
                }

                if (isEncountered)
                {
                    Action<int> showDetailFunc = x => UpdateDetail(x);
                    _listAdvThumbItems[i].SetThumbItem(i, listAdventurers[xIdx].uName, showDetailFunc);

                    // The first encountered slot on the page becomes the default selection.
                    if (_curIndexNo == -1) _curIndexNo = i;
                }
                else
                {
                    Action<int> showDetailFunc = x => UpdateDetail(x);
                    _listAdvThumbItems[i].SetThumbItem(i, listAdventurers[xIdx].uName, showDetailFunc);
                    // Locked slots still get the click callback, so a locked entry can open its
                    // detail.
                    _listAdvThumbItems[i].SetLocked();
                }
            }
            else
            {
                _listAdvThumbItems[i].Hide();
            }
        }           
    }

    private void UpdatePageButtons(bool hasPrev, bool hasNext)
    {
        _btnShowPrevGroup.gameObject.SetActive(hasPrev);
        _btnShowNextGroup.gameObject.SetActive(hasNext);
    }

    /// <summary>
    /// Expects a slot index on the current page; -1 hides the detail.
    /// </summary>
    private void UpdateDetail(int selectNo)
    {
        DeselectItem();

        if (selectNo == -1)
        {
            HideDetail();

            return;
        }

        _listAdvThumbItems[selectNo].SetFocused(true);

        //동작을 위해서는 필요
        UICamera.hoveredObject = _listAdvThumbItems[selectNo].gameObject;
        UICamera.selectedObject = _listAdvThumbItems[selectNo].gameObject;
        
        _curIndexNo = selectNo;
        _containerRight.gameObject.SetActive(true);

        if (CommonMethods.IsCollectionView)
        {
            // If the name has no table row the lookup uses uid 0, and with no favor entry the
            // unlock level falls back to HIDE.
            PsUnlockLV stepCount = Managers.Instance.CurTotalCollection.AdvFavorInfos.TryGetValue(TableDataManager.Instance.FindCharacterData(_listAdvThumbItems[selectNo].RefUName)?.uid ?? 0, out var result) ? result.Item1 : PsUnlockLV.HIDE;
            _containerRight.ShowOnlyPersonalStory(_listAdvThumbItems[selectNo].RefUName, stepCount);
        }
        else
        {
            bool isStranger = !RecordDataManager.Instance.HasVisitedInnForCollection(_listAdvThumbItems[selectNo].RefUName);
            _containerRight.Show(_listAdvThumbItems[selectNo].RefUName, isStranger);
        }

        // The fade-in tween is restarted from the beginning on each selection when the component
        // is present.
        var tweenAlpha = _containerRight.GetComponent<TweenAlpha>();

        if (tweenAlpha != null)
        {
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }

    }

    private void DeselectItem()
    {
        if (_curIndexNo >= 0)
            _listAdvThumbItems[_curIndexNo].SetFocused(false);
    }

    private void HideDetail()
    {
        _containerRight.gameObject.SetActive(false);
    }


    #region Public : OnClick Events
    /// <summary>
    /// Does nothing on the first page.
    /// </summary>
    public void OnClick_ShowPrevGroup()
    {
        if (_curPageNo == 1)
            return;

        _curPageNo--;
        ShowAdvThumbItems();
    }

    public void OnClick_ShowNextGroup()
    {
        // _maxPageNum comes from the last rebuild, so this stops at the last page.
        if (_curPageNo + 1 > _maxPageNum)
            return;

        _curPageNo++;
        ShowAdvThumbItems();
    }

    /// <summary>
    /// After the rebuild, the first encountered slot of the page is shown, if there is one.
    /// </summary>
    public void OnClick_ShowUniqueList()
    {
        _curGradeTab = CharacterGrade.UNIQUE;
        ShowAdvThumbItems();
        if (_curIndexNo != -1)
        {
            UpdateDetail(_curIndexNo);
        }
    }

    public void OnClick_ShowRareList()
    {
        _curGradeTab = CharacterGrade.RARE;
        ShowAdvThumbItems();
        if (_curIndexNo != -1)
        {
            UpdateDetail(_curIndexNo);
        }
    }

    private void OnChangeSubTab(InputAction.CallbackContext context)
    {
        float axis = context.ReadValue<float>();

        // Values between −0.1 and 0.1 are ignored; a positive axis selects the unique tab and a
        // negative axis the rare tab.
        if (axis > 0.1f)
        {
            OnClick_ShowUniqueList();
        }
        else if (axis < -0.1f)
        {
            OnClick_ShowRareList();
        }
    }
    #endregion
}
