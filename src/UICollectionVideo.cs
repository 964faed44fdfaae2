/*
 * Fills the video tab of the collection with a fixed set of item slots and plays a chosen video as
 * a cutscene. ShowTab decides how each slot is unlocked and then activates the tab: either by the
 * player's current theme number, or by per-video flags from the total collection. Unlocked slots
 * get an action that forwards to PlayVideo. PlayVideo loads the cutscene view, hides this tab or
 * closes the popup, and arranges for them to come back when the view's callback runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class UICollectionVideo : TabMenuBase
{
    #region Inspector Properties

    [SerializeField] private List<UICollectionGalleryItem> _listVideoItems;

    [Header("컷신")]
    [SerializeField] private UIDialogueImageLoader _eventCG;

    [Header("설명부 UI")]
    [SerializeField] private GameObject _descriptionPanel;
    #endregion Inspector Properties

    /// <summary>
    /// True while the cutscene loader's object is active.
    /// </summary>
    public bool IsVideoPlaying { get { return _eventCG.gameObject.activeSelf; } }
    
    public void Init()
    {
        // tab is always set up for TotalCollectionView. do not initialize for safety.
    }

    // Tab Popup 메소드 오버라이드
    public override void ShowTab()
    {
        // 추억 수집 현황에서 불러온 화면인 경우 갤러리 데이터 불러오기
        if (CommonMethods.IsCollectionView)
        {
            InitListItemsOnTotalCollection();
        }
        else
        {
            InitListItems();
        }
        gameObject.SetActive(true);
    }

    // Tab Popup 메소드 오버라이드
    public override void HideTab()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// VPS 수집기능에서 사용하지 않는 테마별 조회로 사용할 때 쓰이는 메소드
    /// </summary>
    private void InitListItems()
    {
		// Only table rows not marked isNotUse are listed, in table order, and slot i maps to row
		// i.
		List<CollectionVideoData> listVideoData = TableDataManager.Instance.ColVideoDatas
            .FindAll(x => x.isNotUse == false);
		Debug.Log("video count : " + listVideoData.Count);

        bool isLocked = false;
        for (int i = 0; i < _listVideoItems.Count; i++) {
            // Slots beyond the number of rows are always disabled.
            if (i >= listVideoData.Count)
            {
                isLocked = false;
			}
            else
            {
                // A slot opens once the current theme number exceeds its index: with CurThemeNum
                // 2, slots 0 and 1 open and the rest are disabled.
                isLocked = RecordDataManager.Instance.CurThemeNum > i;
			}

            if (isLocked)
            {
                //테마 기록이 충족되었을 경우
                CollectionVideoData tempData = listVideoData[i];
                // The action logs and forwards the number it receives to PlayVideo, which looks it
                // up as a video uid.
                System.Action<int> actionClick = (int x) =>
                {
                    Debug.Log($"{x} video를 실행");
                    PlayVideo(x);
                };
                _listVideoItems[i].SetItem(tempData.uid, tempData.imgThumbnail, actionClick);
            }
            else
            {
				//테마 기록이 충족되지 않았을 경우 접근 불가
				_listVideoItems[i].SetItem(0, "", null);
				_listVideoItems[i].SetDisabled();
            }
		}
    }


    /// <summary>
    /// VPS 수집기능에서 사용하는 테마별 조회로 사용할 때 쓰이는 메소드 
    /// </summary>
    private void InitListItemsOnTotalCollection()
    {
        List<CollectionVideoData> listVideoData = TableDataManager.Instance.ColVideoDatas
            .FindAll(x => x.isNotUse == false);
        Debug.Log("video count : " + listVideoData.Count);

        bool isLocked = false;
        for (int i = 0; i < _listVideoItems.Count; i++)
        {
            if (i >= listVideoData.Count)
            {
                isLocked = false;
            }
            else
            {
                //현재 테마 데이터가 충족되지 않는 경우가 있음
                if (Managers.Instance.CurTotalCollection.ColVideoFlags.TryGetValue(listVideoData[i].uid, out var flag) && flag.Item1)
                {
                    // A row opens only when its uid has an entry in ColVideoFlags whose first
                    // tuple item is true; a missing entry leaves the slot disabled.
                    isLocked = true;
                }
                else
                {
                    isLocked = false;
                }
            }

            if (isLocked)
            {
                //테마 기록이 충족되었을 경우
                CollectionVideoData tempData = listVideoData[i];
                System.Action<int> actionClick = (int x) =>
                {
                    Debug.Log($"{x} video를 실행");
                    PlayVideo(x);
                };
                _listVideoItems[i].SetItem(tempData.uid, tempData.imgThumbnail, actionClick);
            }
            else
            {
                //테마 기록이 충족되지 않았을 경우 접근 불가
                _listVideoItems[i].SetItem(0, "", null);
                _listVideoItems[i].SetDisabled();
            }
        }
    }

    private void PlayVideo(int refUID)
    {
        // Outside collection view, clicks are ignored while the popup is still animating in.
        if (!CommonMethods.IsCollectionView && 
            UICollectionPopup.Instance.IsAnimating)
        {
            return;
        }
        CollectionVideoData cutsceneData = TableDataManager.Instance.FindCVData(refUID);
        // The callback restores what is hidden below: this tab in collection view, or otherwise
        // the collection popup reopened through the attic manager.
        System.Action callback = () =>
        {
            //view type 각각 cutscene 호출
            if (CommonMethods.IsCollectionView)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                InnAtticManager.Instance.OpenCollectionPopup();
            }
        };

        // The view is requested before the tab or popup is hidden, and the background music is
        // stopped last.
        ViewLoader.Instance.LoadViewOnSameScene(cutsceneData.viewType, callback);

        if (CommonMethods.IsCollectionView)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            UICollectionPopup.Instance.Close();
        }
        SoundManager.Instance.StopBGM();
    }
}
