/*
 * Shows the save and load slot list. OnLoad picks save or load mode from the current scene name,
 * and in the monthly result scene also from paramKeyInt. SetAndShowSlots then rebuilds every slot
 * from the keys in the ES3 save file. Slot widgets are collected once in Awake from the grid's
 * children, in child order. Cancel and Execute handlers live between OnEnter and OnQuit, and
 * _isLoading blocks repeated back navigation. A background clock is rotated from the system time
 * on each FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System.Linq;
using System;
using UnityEngine.InputSystem;

/// <summary>
/// SaveLoadView popup
/// </summary>
public class SaveLoadView : ViewBase
{
    private static SaveLoadView _instance;

    // system label
    [SerializeField] private UILabel _label_Title;
    [SerializeField] private UILabel _label_Desc;

    // system button
    [SerializeField] private UIButton _btn_newGame;

    // SaveSlot parent
    private List<UISaveSlot> _allSaveSlots = new List<UISaveSlot>();

    [SerializeField] private GameObject _clockHand_big;
    [SerializeField] private GameObject _clockHand_small;
    [SerializeField] private GameObject _uiSaveLoad;
    [SerializeField] private UIGrid _gridSavePoints;
    [SerializeField] private UIInput _inputfield;

    private bool _isLoading;
    private bool _isForSave;
    private bool _isForMidSaveClearData;
    private bool _isForStoryClearData;

    /// <summary>
    /// Count of main-data keys in the save file, excluding keys that contain the stage-only slot
    /// number. It is recomputed on every SetAndShowSlots call.
    /// </summary>
    private int _savedSlotCount;
    #region Properties
    public static SaveLoadView Instance => _instance;

    public override ViewType ViewType => ViewType.SaveLoadView;

    /// <summary>
    /// for SAVE Setting -> return true, for LOAD Setting -> return false
    /// </summary>
    public bool IsForSave => _isForSave;
    public bool IsForMidSaveClearData => _isForMidSaveClearData; 
    public bool IsForStoryClearData => _isForStoryClearData; 

    public int SavedSlotCount => _savedSlotCount; 

    public bool IsFullSavedSlot
    {
        // True once the stored count reaches the number of slot widgets. With 6 widgets, 6 saves
        // returns true and 5 returns false.
        get
        {
            if (_savedSlotCount > _allSaveSlots.Count - 1)
            {
                //만석임
                return true;
            }
            else
            {
                //빈슬롯 존재
                return false;
            }

        }
    }
    #endregion

    #region LifeCycle
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        GetAllSaveSlotList();
        // The panel stays hidden until OnEnter, and the number field read by ClickNewGame starts
        // hidden.
        _uiSaveLoad.SetActive(false);
        _inputfield.gameObject.SetActive(false);
    }

    /// <summary>
    /// 최초 로드
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        // init - setting callback
        _isForMidSaveClearData = false;
        // Both flags are cleared first, so only the monthly result case can leave one of them set.
        _isForStoryClearData = false;

        switch (SceneLoader.CurrentSceneName)
        {
            case "InnLobby":
                // In the inn lobby, the mode follows InnLobbyView's flag.
                if(InnLobbyView.Instance.IsSaveLoadViewSave == true)
                {
                    InitUIs(true);
                }
                else
                {
                    InitUIs(false);
                }
                
                break;
            case "MonthlyResult":

                // The monthly result scene always opens in save mode. paramKeyInt 10 marks a
                // story-clear save, and any other value marks a mid-save.
                if(paramKeyInt == 10)
                {
                    // 중간저장 플래그 끄기
                    _isForMidSaveClearData = false;
                    // 엔딩 저장 플래그 켜기
                    _isForStoryClearData = true;
                }
                else
                {
                    // 중간저장 플래그 켜기
                    _isForMidSaveClearData = true;
                    // 엔딩 저장 플래그 끄기
                    _isForStoryClearData = false;
                }
                InitUIs(true);
                break;
            default:
                InitUIs(false);
                break;
        }
        // InitUIs fills the slots while the panel is hidden, and OnEnter then shows it.
        _uiSaveLoad.SetActive(false);
    }

    /// <summary>
    /// 새로진입했을때
    /// </summary>
    public override void OnEnter()
    {
        // _isLoading is cleared on every entry, so GoToBack works again after returning to this
        // view.
        _isLoading = false;
        _uiSaveLoad.SetActive(true);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnExecute;
    }

    /// <summary>
    /// unload
    /// </summary>
    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnExecute;
    }
    #endregion

    #region 버튼 액션 처리
    /// <summary>
    /// keyboard input - cancel
    /// </summary>
    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        GoToBack();
    }
    
    /// <summary>
    /// 입력키 처리 - 확정 키 - 새로하기
    /// </summary>
    private void OnExecute(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        // The new game button is only active in load mode on the title scene, so Execute does
        // nothing elsewhere.
        if (_btn_newGame.gameObject.activeSelf)
        {
            ClickNewGame();
        }
    }

    /// <summary>
    /// 이전 뷰로 돌아가기
    /// </summary>
    public void GoToBack()
    {
        if (_isLoading)
        {
            return;
        }

        ViewLoader.Instance.LoadPrevView();
        // Set after requesting the previous view, so later Cancel presses are ignored until
        // OnEnter runs again.
        _isLoading = true;
    }

    /// <summary>
    /// 타이틀화면에서만 나오는 버튼, 새로하기 선택 클릭 시, 스토리 처음으로
    /// </summary>
    public void ClickNewGame()
    {
        if (_isLoading)
        {
            return;
        }

        CommonMethods.StartNewGame(int.Parse(_inputfield.value));
    }
    #endregion
    #region 시계 조정
    /// <summary>
    /// 시계 조정
    /// </summary>
    private void FixedUpdate()
    {
        // Runs at the fixed timestep, so the hands follow the system clock for as long as the
        // component is active.
        SetClockOnBg();
    }
    #endregion

    #region UI 공통 설정
    /// <summary>
    /// 세이브/로드 화면 관련 UI 설정하기
    /// </summary>
    /// <param name="isForSave"></param>
    public void InitUIs(bool isForSave)
    {
        _isForSave = isForSave;

        // 세이브 화면
        if (isForSave)
        {
            SetPopupUIForSave();
        }
        // 로드 화면
        else
        {
            SetPopupUIForLoad();
        }
    }

    /// <summary>
    /// 저장 슬롯 오브젝트 가져오기
    /// </summary>
    private void GetAllSaveSlotList()
    {
        // Slot order follows the grid's child list, and SetAndShowSlots addresses slots by these
        // indices.
        List<Transform> childLists = _gridSavePoints.GetChildList();
        for (byte i = 0; i < childLists.Count; i++)
        {
            _allSaveSlots.Add(childLists[i].GetComponent<UISaveSlot>());
        }
    }

    /// <summary>
    /// UI 설정하기 - 불러오기
    /// </summary>
    private void SetPopupUIForLoad()
    {
        _label_Title.text = Localization.Get("STRSYS_UI_COMMON_LOAD_TITLE");
        _label_Desc.text = Localization.Get("STRSYS_UI_COMMON_LOAD_DESC");

        SetAndShowSlots();

        if (SceneLoader.CurrentSceneName == "Title")
        {
            _btn_newGame.gameObject.SetActive(true); 
        }
        else
        {
            _btn_newGame.gameObject.SetActive(false);
        }

        _gridSavePoints.Reposition();
    }

    /// <summary>
    /// UI 설정하기 - 저장하기
    /// </summary>
    private void SetPopupUIForSave()
    {
        _label_Title.text = Localization.Get("STRSYS_UI_COMMON_SAVE_TITLE");
        _label_Desc.text = Localization.Get("STRSYS_UI_COMMON_SAVE_DESC");
        _btn_newGame.gameObject.SetActive(false);

        SetAndShowSlots();
        _gridSavePoints.Reposition();
    }

    /// <summary>
    /// 변수 값, UI 표시 할당하기
    /// </summary>
    private void SetAndShowSlots()
    {
        byte heightIndexOffset = 1;
        byte arrayIndexOffset = 0;
        
        bool isAutoSave;
        bool isStageSave;

        // Without a file there is no autosave, stage save or stored slot, so every widget below is
        // set empty or hidden.
        if (!ES3.FileExists(DIConstants.SaveFilePath))
        {
            //세이브(ES3.Save)로 한번도 파일을 만든적이 없음
            isAutoSave = false;
            isStageSave = false;
            _savedSlotCount = 0;
        }
        else
        {
            string[] keys = ES3.GetKeys(DIConstants.SaveFilePath);
            // Slot 00 is the autosave. When a stage save also exists, its info decides whether the
            // load tab lists it: week 1 outside free mode gives offset 1, which leaves it out, and
            // anything else gives 2.
            isAutoSave = ES3.KeyExists(DIConstants.SaveKeyPrefix_mainData + "00", DIConstants.SaveFilePath);
            if (isAutoSave)
            {
                SaveSlotInfo saveSlotInfo = ES3.Load<SaveSlotInfo>(DIConstants.SaveKeyPrefix_slotInfo + "00", DIConstants.SaveFilePath);
                heightIndexOffset =
                    saveSlotInfo.curWeek == 1 && !saveSlotInfo.isFreeMode
                    ? (byte)1
                    : (byte)2;
            }
            else
            {
                heightIndexOffset = 1;
            }
            // 평범하게 하면 세이브파일의 ''메인데이터'' + OnlyStage까지 다 세버림
            isStageSave = CommonMethods.HasContinuableStage;
            // Counts every main-data key except those naming the stage-only slot, so the autosave
            // key is included here and subtracted again in heightIndexMax.
            _savedSlotCount = Array.FindAll(keys, x => x.Contains(DIConstants.SaveKeyPrefix_mainData) && !x.Contains(DIConstants.OnlyStageSaveSlotNumber.ToString()))?.Length ?? 0;
        }

        // Number of manual saves. Three main-data keys, one of them the autosave, give 2.
        int heightIndexMax = _savedSlotCount - (isAutoSave ? 1 : 0);
        int heightIndexOrg = 1;
        arrayIndexOffset = 0;

        #region SaveTab
        // SAVE탭
        if (_isForSave)
        {
            // 열려있는 슬롯 개수 추가하기
            if (heightIndexMax < DIConstants.SaveSlotCountMAX)
            {
                // While a manual slot is still free, the first widget offers a new save under the
                // next number, heightIndexMax + 1 flagged true, and the other widgets shift down
                // by one.
                _allSaveSlots[0].SetSlot(this, heightIndexMax + 1, true);
                arrayIndexOffset = 1;
            }

            // The remaining widgets show saves 1 to heightIndexMax, then empty slots up to
            // SaveSlotCountMAX, then are hidden. With SaveSlotCountMAX 5 and two saves, widget 0
            // offers slot 3, widgets 1-2 show saves 1-2, widgets 3-5 are empty and later ones are
            // hidden.
            for (int i = arrayIndexOffset; i < _allSaveSlots.Count; i++)
            {
                if (heightIndexOrg <= heightIndexMax)
                {
                    _allSaveSlots[i].SetSlot(this, heightIndexOrg, false);
                }
                else if (heightIndexOrg <= DIConstants.SaveSlotCountMAX)
                {
                    _allSaveSlots[i].SetSlotEmpty();
                }
                else
                {
                    _allSaveSlots[i].Hide();
                }
                heightIndexOrg++;
            }
            return;
        }
        #endregion

        #region LoadTab
        // LOAD탭
        if (isAutoSave && isStageSave)
        {
            // 00: 스테이지, 01: (1평일 경우 건너뛰고 스타트) 자동저장, 나머진 기존 저장 파일
            _allSaveSlots[0].SetSlot(this, DIConstants.OnlyStageSaveSlotNumber, false);
            if (heightIndexOffset == 1)
            {
                arrayIndexOffset = 1;
            }
            else
            {
                _allSaveSlots[1].SetSlot(this, 0, false);
                arrayIndexOffset = 2;
            }
        }
        else if (isAutoSave)
        {
            // With an autosave but no continuable stage, the autosave takes widget 0. A stage save
            // without an autosave gets no widget at all.
            _allSaveSlots[0].SetSlot(this, 0, false);
            arrayIndexOffset = 1;
        }
        else
        {
            arrayIndexOffset = 0;
        }

        // Manual saves fill the remaining widgets exactly as in the save tab, numbered from 1.
        for (int i = arrayIndexOffset; i < _allSaveSlots.Count; i++)
        {
            if (heightIndexOrg <= heightIndexMax)
            {
                _allSaveSlots[i].SetSlot(this, heightIndexOrg, false);
            }
            else if (heightIndexOrg <= DIConstants.SaveSlotCountMAX)
            {
                _allSaveSlots[i].SetSlotEmpty();
            }
            else
            {
                _allSaveSlots[i].Hide();
            }
            heightIndexOrg++;
        }
        #endregion
    }

    /// <summary>
    /// 저장하기 탭 선택하기
    /// </summary>
    public void ClickSaveTabForSetSlots()
    {
        // Switching tabs only changes the mode and rebuilds the slots. The mid-save and
        // story-clear flags set in OnLoad are kept.
        _isForSave = true;

        SetPopupUIForSave();
    }

    /// <summary>
    /// 불러오기 탭 선택하기
    /// </summary>
    public void ClickLoadTabForSetSlots()
    {
        _isForSave = false;

        SetPopupUIForLoad();
    }

    #endregion


    /// <summary>
    /// 뒷 배경 시계 틱틱 거리기
    /// </summary>
    private void SetClockOnBg()
    {
        DateTime time = DateTime.Now;
        // The hour angle adds the minute's share of a 30° hour sector. At 3:30, 3/12 × 360 = 90
        // plus 30/60 × 30 = 15 gives 105°, and the minute angle is 30/60 × 360 = 180°.
        float fHour = ((float)(time.Hour % 12) / 12.0f) * 360f + ((float)time.Minute / 60.0f) * 30f;
        float fMin = ((float)time.Minute / 60.0f) * 360f;

        // Angles are negated because a positive z rotation turns counterclockwise, so negating
        // makes the hands move clockwise. The big hand gets the hour angle and the small hand the
        // minute angle.
        _clockHand_big.transform.localRotation = Quaternion.Euler(0, 0, -fHour);
        _clockHand_small.transform.localRotation = Quaternion.Euler(0, 0, -fMin);
    }

}
