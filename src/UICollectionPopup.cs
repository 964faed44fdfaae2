/*
 * Runs the collection popup: a lazily created singleton that hosts five content tabs and switches
 * among them through tab buttons or the Tab input. Init must run once before use; it wires every
 * tab button to SetMenuTab and leaves the popup inactive. Show opens it and restores the last
 * selected tab. SetMenuTab is the single path that toggles button highlights and shows one content
 * tab while hiding the rest. While enabled, the popup listens to the UI Tab action, and to Cancel
 * outside collection view, with shared guards against open popups, unfinished portrait dialogue
 * and gallery image viewing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionPopup : FunctionPopupBase
{
    #region Properties

    private static UICollectionPopup _instance;

    public static UICollectionPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The popup is built on first access from a Resources prefab and parented under
                // the popup layer; later reads return the cached component.
                var tempPopup = Instantiate(Resources.Load("Prefabs/UI/Popups/CollectionPopup"), Vector3.zero, Quaternion.identity) as GameObject;
                tempPopup.transform.SetParent(PopupLayer.Instance.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one to match the layer's scale.
                tempPopup.transform.localScale = Vector3.one;
                _instance = tempPopup.GetComponent<UICollectionPopup>();
            }

            return _instance;
        }
    }
    public bool IsAnimating
    {
        // Reads whether the appear tween component is enabled; OnCancel and PlayVideo use it to
        // ignore input while the popup slides in.
        get { return _twAppear.enabled; }
    }
    #endregion

    #region Inner Component Properties
    public UICollectionAdventurers tabAdventurers;
    public UICollectionDialogues tabDialogues;
    public UICollectionGallery tabGallery;
    public UICollectionVideo tabVideo;
    public UICollectionMementos tabMementos;
    [SerializeField] private UIGrid _tabButtonGrid;
    [SerializeField] private List<UITabButtonOnMenu> _tabButtons;
    [SerializeField] private TweenPosition _twAppear;
    #endregion

    #region Local Variables

    private int _currentTab = 0;
    private bool _isAlreadyInitiated;

    #endregion

    public override void Show(System.Action callback = null)
    {
        SoundManager.Instance.PlaySoundByName("sfx_window_open");
        base.Show(callback);

        // Reopening shows the tab that was selected when the popup last closed, since _currentTab
        // keeps its value between shows.
        SetMenuTab(_currentTab);
    }

    public void Init()
    {
        // Repeat calls return here, so the tabs and buttons are set up only once per popup
        // instance.
        if (_isAlreadyInitiated)
        {
            return;
        }

        //UI 컴포넌트 각각 초기화
        tabAdventurers.Init();
        tabDialogues.Init();
        tabGallery.Init();
        tabVideo.Init();
        tabMementos.Init();

        // CollectionPopup에 직속으로 있는 탭 버튼 초기화
        for (int tabIndex = 0; tabIndex < _tabButtons.Count; tabIndex++)
        {
            // The button is copied into a variable declared inside the loop, so each delegate
            // captures its own button rather than one shared loop variable.
            UITabButtonOnMenu tempBtn = _tabButtons[tabIndex];
            tempBtn.Init(tabIndex, delegate
            {
                SetMenuTab(tempBtn.TabIndex);
            });
            _tabButtons[tabIndex].Set(false);
        }
        // The popup stays hidden after setup until it is shown.
        gameObject.SetActive(false);

        _isAlreadyInitiated = true;
    }

    public void InitCollectionData()
    {
        tabMementos.InitMementosData();
    }

    public void SetMenuTab(int targetTab)
    {
        // Out-of-range indices wrap around: with six buttons, -1 becomes 5 and 6 becomes 0, which
        // is how MoveTabToLeft and MoveTabToRight cycle past the ends. Any negative value maps to
        // the last tab and any larger value to the first.
        if (targetTab < 0)
        {
            targetTab = _tabButtons.Count - 1;
        }
        else if (targetTab > _tabButtons.Count - 1)
        {
            targetTab = 0;
        }

        // The previous button is switched off before the new one is switched on, so the target
        // still ends highlighted when targetTab equals _currentTab.
        _tabButtons[_currentTab].Set(false);
        _tabButtons[targetTab].Set(true);

        //탭 변경에 따른 팝업 On/Off
        switch (targetTab)
        {
            // Tabs 0 and 1 share the adventurers view and differ only in the camp passed to it.
            case 0:
                tabAdventurers.ShowTab(CampType.SEASIDE);
                tabDialogues.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                tabMementos.HideTab();
                break;
            case 1:
                tabAdventurers.ShowTab(CampType.MOUNTAIN);
                tabDialogues.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                tabMementos.HideTab();
                break;
            case 2: //대화 상자
                tabDialogues.ShowTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                tabMementos.HideTab();
                break;
            case 3: //이미지 보기
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.ShowTab();
                tabVideo.HideTab();
                tabMementos.HideTab();
                break;
            case 4://영상 보기
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.ShowTab();
                tabMementos.HideTab();
                break;
            // The mementos tab is shown here and hidden in the other cases.
            case 5://회상
                tabDialogues.HideTab();
                tabAdventurers.HideTab();
                tabGallery.HideTab();
                tabVideo.HideTab();
                tabMementos.ShowTab();
                break;
        }

        // Stored after the switch so the next call switches off this tab's button.
        _currentTab = targetTab;

        SoundManager.Instance.PlaySoundByName("sfx_window_open");
    }

    public void MoveTabToLeft()
    {
        SetMenuTab(_currentTab - 1);
    }
    public void MoveTabToRight()
    {
        SetMenuTab(_currentTab + 1);
    }


    private void OnEnable()
    {
        // Tab is always listened to, while Cancel is bound only outside collection view. OnDisable
        // checks the same flag, so the flag must not change while the popup is enabled or the
        // Cancel subscription and removal would not pair up.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed += OnTab;
        if (CommonMethods.IsCollectionView == false)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        }
    }

    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed -= OnTab;
        if (CommonMethods.IsCollectionView == false)
        {
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        }
    }

    private void OnTab(InputAction.CallbackContext context)
    {
        // Tab switching is ignored while another popup is open, while the portrait dialogue has
        // not ended, and while a gallery image is being viewed.
        if (PopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
        {
            return;
        }

        if(tabGallery.IsImageViewing)
        {
            // tab is locked.
            return;
        }

        // The action's value acts as a direction: positive moves right, negative moves left, and
        // zero does nothing.
        if (context.ReadValue<float>() > 0)
        {
            MoveTabToRight();
        }
        else if (context.ReadValue<float>() < 0)
        {
            MoveTabToLeft();
        }
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        // Collection View에서는 뒤로 가기 하지 않는다
        if (IsAnimating)
            return;

        if (PopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
        {
            return;
        }

        // Cancel first backs out of an open gallery image; only a later Cancel with no image shown
        // closes the popup.
        if (tabGallery.IsImageViewing)
        {
            tabGallery.HideImageDetail();
            return;
        }
        
        Close();
    }
}
