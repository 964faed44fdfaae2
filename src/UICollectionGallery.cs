/*
 * Paged gallery of illustrations. InitListItems loads the gallery table rows not marked unused,
 * sorted by index, and NavigatePage fills the fixed slot list for one page, showing unlocked
 * images and locking the rest. Clicking an unlocked slot opens the full image through
 * ShowImageDetail, and HideImageDetail fades it out and returns hover to the slot it came from.
 * Page changes come from the buttons, a Pan input and, with a joystick, a PanX axis, all ending in
 * ClickToNavigateNext or ClickToNavigatePrev, which keep the page between 1 and _maxPageNum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionGallery : TabMenuBase
{
    [SerializeField] private List<UICollectionGalleryItem> _listGalleryItems;
    [SerializeField] private UIDialogueImageLoader _eventCG;
    [SerializeField] private GameObject _descriptionPanel;
    [SerializeField] private UIButton[] _buttonPageNavigations;
    [SerializeField] private UILabel _labelPageNum;

    private int _currentPageNum = 1;
    private int _maxPageNum = 1;
    /// <summary>
    /// Slot index on the current page of the image being viewed, or -1.
    /// </summary>
    private short _currentIndex = -1;
    private List<CollectionGalleryData> _refAllCGDatas = new();
    /// <summary>
    /// True while the full image loads; HideImageDetail does nothing until it is false.
    /// </summary>
    private bool _isImgLoading;

    public bool IsImageViewing => _eventCG.gameObject.activeSelf;
    public void Init()
    {
    }

    public override void ShowTab()
    {
        InitListItems();
        base.gameObject.SetActive(true);
    }
    public override void HideTab()
    {
        base.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed += OnNavigatePage;
        // The PanX handler is added only if a joystick exists when the tab is enabled, and
        // OnDisable checks the same condition before removing it.
        if(Joystick.current != null)
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed += OnNavigatePageOnJoystick;
    }
    private void OnDisable()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").performed -= OnNavigatePage;
        if(Joystick.current != null)
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanX").performed -= OnNavigatePageOnJoystick;
    }

    private void InitListItems()
    {
        List<CollectionGalleryData> refDatas = TableDataManager.Instance.ColGalleryDatas.FindAll(x => !x.isNotUse).OrderBy(y => y.index).ToList();
        _currentPageNum = 1;
        // Page count rounded up: 25 images over 12 slots gives 24 / 12 + 1 = 3, and an empty table
        // gives 1.
        _maxPageNum = (refDatas.Count - 1) / _listGalleryItems.Count + 1;
        _refAllCGDatas = refDatas;
        NavigatePage(_currentPageNum);
    }

    private void NavigatePage(int pageNum)
    {
        int index = 0;
        // First data index of the page: page 2 with 12 slots covers indices 12 to 23.
        int longitude = (pageNum - 1) * _listGalleryItems.Count;
        for (int i = longitude; i < longitude + _listGalleryItems.Count; i++)
        {
            bool hasItem = false;
            // Slots past the end of the data look the same as locked images.
            if (i >= _refAllCGDatas.Count)
                hasItem = false;
            else
            {
                if (CommonMethods.IsCollectionView)
                {
                    if (Managers.Instance.CurTotalCollection.ColGalleryFlags.TryGetValue(_refAllCGDatas[i].uid, out var flags))
                        if (flags.isWatched)
                            hasItem = true;
                }
                else
                {
                   hasItem = RecordDataManager.Instance.HasUnlockedGallery(_refAllCGDatas[i].uid); 
                }
            }
            if (hasItem)
            {
                CollectionGalleryData refData = _refAllCGDatas[i];
                Action<int> actionClick = (x) => {
                    Debug.Log($"{x} 이미지를 실행");
                    ShowImageDetail(x);
                };
                _listGalleryItems[index].SetItem(refData.uid, refData.imgThumbnail, actionClick);
            }
            else
            {
                _listGalleryItems[index].SetItem(0, "", null);
                _listGalleryItems[index].SetDisabled();
            }
            index++;
        }
        // When all images fit on one page both buttons are hidden; otherwise Prev hides on page 1
        // and Next hides on the last page.
        if (_refAllCGDatas.Count <= _listGalleryItems.Count)
        {
            foreach (UIButton item in _buttonPageNavigations)
                item.gameObject.SetActive(false);
        }
        else
        {
            _buttonPageNavigations[0].gameObject.SetActive(pageNum == 1 ? false : true);
            _buttonPageNavigations[1].gameObject.SetActive(pageNum < _maxPageNum ? true : false);
        }
        _currentPageNum = pageNum;
        _labelPageNum.text = $"{_currentPageNum} / {_maxPageNum}";
        // Hover moves to the first slot on every page change.
        UICamera.hoveredObject = _listGalleryItems[0].gameObject;
    }

    private void ShowImageDetail(int refUID)
    {
        // Ignored while the collection popup animates (outside collection view) or while an image
        // is already open.
        if(!CommonMethods.IsCollectionView && UICollectionPopup.Instance.IsAnimating)
            return;
        if(IsImageViewing)
            return;
        CollectionGalleryData refData = TableDataManager.Instance.FindCGData(refUID);
        string strCopyright = $"{Localization.Get("STRSYS_UI_COLLECTION_ILLUSTRATOR")}" + Localization.Get(refData.strIllustrator);
        _isImgLoading = true;
        _eventCG.SetSpriteAndComment(refData.fileName, strCopyright, 0.15f, () => 
        {
            _descriptionPanel.SetActive(true);
            _isImgLoading = false;
            // Cancel is bound only once the image has finished loading, which matches the
            // _isImgLoading guard in HideImageDetail.
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancelImage;
        });
        // Remembers which slot holds the opened image; if no slot matches, _currentIndex stays as
        // it was.
        for (short i = 0; i < _listGalleryItems.Count; i++)
        {
            if (_listGalleryItems[i].RefItemUID == refUID)
            {
                _currentIndex = i;
                break;
            }
        }
    }

    public void HideImageDetail()
    {
        if(_isImgLoading)
        return;
        _descriptionPanel.SetActive(false);
        _eventCG.FadeOutAndHide(0.1f, () => {
            // Hover returns only if the slot index is still valid, and the index is then cleared
            // for the next image.
            if(_currentIndex != -1 && _currentIndex < _listGalleryItems.Count)
            UICamera.hoveredObject = _listGalleryItems[_currentIndex].gameObject;
            _currentIndex = -1;
        });
        // Removing the handler does nothing if it was never added.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancelImage;
    }

    public void ClickToNavigateNext()
    {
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
        // A 0.1 dead zone keeps small stick drift from flipping pages; the joystick handler uses
        // the same threshold on a single axis.
        if (refVal.x > 0.1f)
        {
            ClickToNavigateNext();
        }
        else if (refVal.x < -0.1f)
        {
            ClickToNavigatePrev();
        }
    }

    private void OnCancelImage(InputAction.CallbackContext context)
    {
        HideImageDetail();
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
}
