/*
 * A lazily created help popup with two tabs: an overview image chosen by localization language,
 * and a list of unlocked tutorials whose entries fill a detail panel. Awake gathers the tab
 * buttons. OnEnable opens the overview and subscribes the Tab and Cancel input handlers, and
 * OnDisable removes them. Choosing the tutorial tab rebuilds pooled list buttons from
 * GetCurUnlockedTutorialLists and shows the first entry. _currentTab and _currentListIndex
 * remember the open tab and the tutorial last shown, so pressing the same entry again does not
 * reload its content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIRulebook : FunctionPopupBase
{
    // 게임 도움말 팝업
    private static UIRulebook _instance;
    /// <summary>
    /// The popup is created from the prefab on first access, and later accesses return the stored
    /// instance.
    /// </summary>
    public static UIRulebook Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<UIRulebook>("Prefabs/UI/Popups/Rulebook");
            }

            return _instance;
        }
    }

    [SerializeField] private Sprite _spriteKR;
    [SerializeField] private Sprite _spriteEN;
    [SerializeField] private Sprite _spriteJP;
    [SerializeField] private Sprite _spriteCHS;
    [SerializeField] private Sprite _spriteCHT;
    [SerializeField] private Sprite _spriteFR;
    [SerializeField] private UI2DSprite _imageRulbook;
    [SerializeField] private UI2DSprite _imageRulbookEmpty;
    [SerializeField] private UISubTabButton _refTutorialItem;
    // 튜토리얼 리스트 뷰
    [SerializeField] private UIGrid _gridTutorial;
    [SerializeField] private UIScrollView _scrollView;

    // 튜토리얼 컨텐츠 뷰
    [SerializeField] private DialogueTutorialPanel _tutorialDetail;

    [SerializeField] private UIGrid _tabButtonGrid;

    private List<UISubTabButton> _tutorialItems = new List<UISubTabButton>();
    private List<UITabButtonOnCollection> _tabButtons = new List<UITabButtonOnCollection>();

    public void Init()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        // Only grid children carrying UITabButtonOnCollection become tabs. Their order is the
        // index SelectTabButton uses: 0 is the overview and 1 is the tutorial list.
        List<Transform> tabButtons = _tabButtonGrid.GetChildList();

        for (int i = 0; i < tabButtons.Count; i++)
        {
            UITabButtonOnCollection tabButton = tabButtons[i].GetComponent<UITabButtonOnCollection>();

            if (tabButton != null)
            {
                _tabButtons.Add(tabButton);
            }
        }

        gameObject.SetActive(false);
    }

    public void ClickOverviewButton()
    {
        SelectTabButton(0);
    }

    public void ClickTutoListButton()
    {
        SelectTabButton(1);
    }

    private void SelectTabButton(int nIndex)
    {
        // The index is clamped so stepping with Tab stops at the ends. With two tabs, 2 becomes 1
        // and -1 becomes 0.
        if (nIndex >= _tabButtons.Count)
        {
            nIndex = _tabButtons.Count - 1;
        }
        else if (nIndex < 0)
        {
            nIndex = 0;
        }

        switch (nIndex)
        {
            case 0:
                // The overview tab shows the language image. The tutorial tab swaps it for the
                // empty background behind the list.
                _imageRulbook.gameObject.SetActive(true);
                _imageRulbookEmpty.gameObject.SetActive(false);
                break;

            case 1:
                _imageRulbook.gameObject.SetActive(false);
                _imageRulbookEmpty.gameObject.SetActive(true);

                List<TutorialData> addedList = GetCurUnlockedTutorialLists;

                // The list is rebuilt and the first tutorial shown only when at least one is
                // unlocked. This also satisfies RefereshTutoListItems, which indexes the first and
                // last entries.
                if (addedList.Count != 0)
                {
                    RefereshTutoListItems();
                    UpdateTutorialDetail(addedList[0].uName);
                }

                // The list scroll returns to the start every time this tab is chosen.
                _scrollView.SetDragAmount(0.0f, 0.0f, false);
                break;
        }

        for (int i = 0; i < _tabButtons.Count; i++)
        {
            if (i == nIndex)
            {
                _tabButtons[i].SetFocus(true);
            }
            else
            {
                _tabButtons[i].SetFocus(false);
            }
        }

        // The clamped index is stored so that OnTab steps from the tab actually shown.
        _currentTab = nIndex;
    }

    /// <summary>
    /// Reuses pooled buttons. If there are at least as many items as unlocked tutorials, the
    /// surplus items are hidden and disabled. Otherwise existing items are refilled and new ones
    /// are spawned for the remainder. Every shown item gets its tutorial's uName, its title key and
    /// a callback that opens the detail.
    /// </summary>
    private void RefereshTutoListItems()
    {
        int itemCount = _tutorialItems.Count;
        List<TutorialData> addedList = GetCurUnlockedTutorialLists;

        if (itemCount >= addedList.Count)
        {
            for (int i = 0; i < itemCount; i++)
            {
                if (i >= addedList.Count)
                {
                    _tutorialItems[i].gameObject.SetActive(false);
                    _tutorialItems[i].SetDisabled();
                }
                else
                {
                    // The callback receives the item's uName, which UpdateTutorialDetail turns
                    // back into a list index.
                    Action<string> action = x =>
                    {
                        Debug.Log(x + " 튜토리얼을 실행");
                        UpdateTutorialDetail(x);
                    };

                    _tutorialItems[i].SetListItem(addedList[i].uName, addedList[i].strTitle, action);
                    _tutorialItems[i].nIndex = i;
                    _tutorialItems[i].gameObject.SetActive(true);
                }
            }

            // Up on the first item and down on the last both point to themselves, so key
            // navigation stops at the list ends.
            UIKeyNavigationToClick first = _tutorialItems[0].GetComponent<UIKeyNavigationToClick>();
            if (first != null)
            {
                first.onUp = _tutorialItems[0].gameObject;
            }

            UIKeyNavigationToClick last = _tutorialItems[addedList.Count - 1].GetComponent<UIKeyNavigationToClick>();
            if (last != null)
            {
                last.onDown = _tutorialItems[addedList.Count - 1].gameObject;
            }
        }
        else
        {
            for (int i = 0; i < addedList.Count; i++)
            {
                if (i >= itemCount)
                {
                    // Items are appended in order, so the new item is at index i when
                    // _tutorialItems[i] is read below.
                    UISubTabButton created = CreateListItem().GetComponent<UISubTabButton>();

                    if (created != null)
                    {
                        _tutorialItems.Add(created);
                    }
                    
                    Action<string> action = x =>
                    {
                        Debug.Log(x + " 튜토리얼을 실행");
                        UpdateTutorialDetail(x);
                    };

                    _tutorialItems[i].SetListItem(addedList[i].uName, addedList[i].strTitle, action);
                    _tutorialItems[i].nIndex = i;
                    created.gameObject.SetActive(true);
                }
                else
                {
                    Action<string> action = x =>
                    {
                        Debug.Log(x + " 튜토리얼을 실행");
                        UpdateTutorialDetail(x);
                    };

                    _tutorialItems[i].SetListItem(addedList[i].uName, addedList[i].strTitle, action);
                    _tutorialItems[i].nIndex = i;
                    _tutorialItems[i].gameObject.SetActive(true);
                }
            }

            UIKeyNavigationToClick first = _tutorialItems[0].GetComponent<UIKeyNavigationToClick>();
            if (first != null)
            {
                first.onUp = _tutorialItems[0].gameObject;
            }

            UIKeyNavigationToClick last = _tutorialItems[addedList.Count - 1].GetComponent<UIKeyNavigationToClick>();
            if (last != null)
            {
                last.onDown = _tutorialItems[addedList.Count - 1].gameObject;
            }
        }

        // The grid is laid out again after item activation has changed.
        _gridTutorial.Reposition();
    }

    /// <summary>
    /// Spawns a copy of the template item as the last child of the tutorial grid at unit scale.
    /// </summary>
    private Transform CreateListItem()
    {
        Transform obj = UILoader.Spawn(_refTutorialItem.gameObject);
        obj.transform.SetParent(_gridTutorial.transform);
        obj.transform.SetAsLastSibling();
        obj.transform.localScale = Vector3.one;

        return obj;
    }

    /// <summary>
    /// Focus is cleared on every item, then the chosen one is focused and made NGUI's hovered and
    /// selected object so that keys continue from it. An index at or beyond the count leaves
    /// nothing focused.
    /// </summary>
    private void SelectListItem(int nIndex)
    {
        foreach (UISubTabButton btn in _tutorialItems)
        {
            btn.SetFocused(false);
        }

        if (nIndex < _tutorialItems.Count)
        {
            _tutorialItems[nIndex].SetFocused(true);

            UICamera.hoveredObject = _tutorialItems[nIndex].gameObject;
            UICamera.selectedObject = _tutorialItems[nIndex].gameObject;
        }
    }

    private void UpdateTutorialDetail(string uName)
    {
        // This index matches the item index because items are filled in the same order from the
        // same sorted list.
        int nIndex = GetCurUnlockedTutorialLists.FindIndex(x => x.uName == uName);
        SelectListItem(nIndex);

        // On a repeat of the entry already shown, only the focus is refreshed and the detail panel
        // is not reloaded.
        if (_currentListIndex == nIndex)
        {
            return;
        }

        TutorialData tutorialContent = TableDataManager.Instance.FindTutorialData(uName);

        if (tutorialContent != null)
        {
            // The title and description keys are localized before the detail panel receives them.
            _tutorialDetail.SetTutorial((int)tutorialContent.fileFormat, tutorialContent.fileName, tutorialContent.fileName, Localization.Get(tutorialContent.strTitle), Localization.Get(tutorialContent.strDesc), true);
        }

        _currentListIndex = nIndex;
    }

    /// <summary>
    /// Every read re-queries and sorts the table by index, and entries with index -1 are always
    /// excluded. In the stage view, free mode lists everything. Otherwise a tutorial's reference
    /// event must have occurred in the record or the current stage. In the inn lobby only the
    /// record counts. Any other view returns null.
    /// </summary>
    private List<TutorialData> GetCurUnlockedTutorialLists
    {
        get
        {
            List<TutorialData> sortedList = TableDataManager.Instance.TutorialDatas
                .OrderBy(x => x.index)
                .ToList();

            if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
            {
                if (StageView.Instance.IsFreeMode)
                {
                    return sortedList.FindAll(x => x.index != -1);
                }
                else
                {
                    return sortedList.FindAll(x =>
                        x.index != -1 && (RecordDataManager.Instance.IsOccuredEvent(x.refEventUName) ||
                                          StageManager.Instance.IsOccuredEvent(x.refEventUName)));
                }
            }
            else if (ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView)
            {
                return sortedList.FindAll(x =>
                    x.index != -1 && RecordDataManager.Instance.IsOccuredEvent(x.refEventUName));
            }

            return null;
        }
    }

    private int _currentTab = 0;
    private int _currentListIndex = -1;

    private void OnEnable()
    {
        // Each time the popup is shown, it opens on the overview tab.
        ClickOverviewButton();

        // 튜토리얼 컨텐츠 설정
        if (Localization.language == "한국어")
        {
            _imageRulbook.sprite2D = _spriteKR;
        }
        else if (Localization.language == "日本語")
        {
            _imageRulbook.sprite2D = _spriteJP;
        }
        else if (Localization.language == "简体中文")
        {
            _imageRulbook.sprite2D = _spriteCHS;
        }
        else if (Localization.language == "繁体中文")
        {
            _imageRulbook.sprite2D = _spriteCHT;
        }
        else if (Localization.language == "Français")
        {
            _imageRulbook.sprite2D = _spriteFR;
        }
        else
        {
            // Any language not matched above falls back to the English image.
            _imageRulbook.sprite2D = _spriteEN;
        }

        // Handlers are added here and removed in OnDisable, so repeated showing does not stack
        // duplicate subscriptions.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed += OnTab;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed -= OnTab;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;

        // Resetting this makes the next opening load the detail even for the same tutorial.
        _currentListIndex = -1;
    }

    public void ResetListScrollview()
    {
        _scrollView.SetDragAmount(0.0f, 0.0f, false);
    }

    private void OnTab(InputAction.CallbackContext context)
    {
        // Tab and Cancel act only when Popups is empty and the portrait dialogue has ended.
        if (!(Popups.Count > 0))
        {
            if (!DialoguePortraitPopup.Instance.isEnd)
            {
                return;
            }

            // A positive axis value steps to the next tab and a negative one to the previous tab.
            // Zero does nothing.
            if (context.ReadValue<float>() > 0)
            {
                SelectTabButton(_currentTab + 1);
            }
            else if (context.ReadValue<float>() < 0)
            {
                SelectTabButton(_currentTab - 1);
            }
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        if (!(Popups.Count > 0))
        {
            if (!DialoguePortraitPopup.Instance.isEnd)
            {
                return;
            }

            // Cancel closes this popup through the base class.
            Close();
        }
    }
}
