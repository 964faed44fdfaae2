/*
 * Debug browser for happening cases. Start loads the tables, hooks the TabLeft/TabRight UI actions
 * and runs LoadDatas, which builds one dropdown row per case with a non-empty title and then shows
 * the first case. ShowSelectedData fills the card, thumbnail, decision options and result texts
 * for one case and records its position in _currentIndex. ClickLeft, ClickRight and
 * RefreshContainer use that index to step or redraw. Row clicks go through SetDropdown, which also
 * toggles the dropdown panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class HappeningTester : MonoBehaviour
{
    [SerializeField]
    private UIButtonCallbackController _refButton;

    [SerializeField]
    private UIGrid _gridList;

    [SerializeField]
    private GameObject _dropdownPanel;

    [SerializeField]
    private UILabel _labelCurrent;

    [SerializeField]
    private UIHappeningCardInLobby _hpncardThumb;

    [SerializeField]
    private UIHappeningCardBase _hpncard;

    [SerializeField]
    private UIHpnDescisionOption[] _decisionOptions;
    [SerializeField]
    private UIHpnDescTable[] _resultDescs;

    [SerializeField]
    private UITable _resultDescTable;

    /// <summary>
    /// Cases with a title, in table order; _currentIndex and _dropdownList both follow this order.
    /// </summary>
    private List<HappeningCaseData> _hpnCaseDataList;
    private int _currentIndex;
    private List<UIButtonCallbackController> _dropdownList = new List<UIButtonCallbackController>();
    private void Start()
    {
        TableDataManager.Instance.LoadTableDatas();
        StartCoroutine(LoadDatas());
        var inputAction = Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabLeft");
        inputAction.performed += OnTabLeft;
        inputAction = Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabRight");
        inputAction.performed += OnTabRight;
    }
    IEnumerator LoadDatas()
    {
        _hpnCaseDataList = TableDataManager.Instance.HpnCaseData.
                           FindAll(x => x.strTitle != "");

        foreach (var data in _hpnCaseDataList)
        {
            GameObject container = GameObject.Instantiate(_refButton.gameObject, _gridList.transform);

            container.GetComponent<UILabel>().text = data.uName + " " + data.L10N_Title;


            UIButtonCallbackController button = container.GetComponent<UIButtonCallbackController>();
            // The row's GameObject name holds the uid. The button component sits on that same
            // object, so the click handler parses the uid back from button.name.
            container.name = data.uid.ToString();
            button.SetCallbackClick(() => 
            {
                SetDropdown(int.Parse(button.name));
            });
            container.SetActive(true);
            _dropdownList.Add(button);
        }

        // The grid is laid out after the wait, once all rows have been added and activated.
        yield return new WaitForSeconds(0.2f);
        _gridList.Reposition();

        // Needs at least one titled case, since the first list entry is read unconditionally.
        ShowSelectedData(TableDataManager.Instance.FindHappeningCaseData(_hpnCaseDataList[0].uid));

        // Subscribed only after the list is filled, because RefreshContainer reads
        // _hpnCaseDataList.
        Localization.onLocalize += RefreshContainer;
    }

    public void ToggleDropdown()
    {
       
        _dropdownPanel.SetActive(!(_dropdownPanel.activeSelf));
    }
    /// <summary>
    /// Row click handler: toggles the panel and shows the case with the given uid.
    /// </summary>
    public void SetDropdown(int nUID)
    {
        ToggleDropdown();

        ShowSelectedData(TableDataManager.Instance.FindHappeningCaseData(nUID));
    }
   
    void ShowSelectedData(HappeningCaseData caseData)
    {
        foreach (UIHpnDescTable desc in _resultDescs)
            desc.gameObject.SetActive(false);

        _labelCurrent.text = caseData.uName + " " + caseData.L10N_Title;

        // The camp type stays INN unless every listed item is MOUNTAIN or every one is SEASIDE.
        // For example, [MOUNTAIN, MOUNTAIN] gives MOUNTAIN, while [MOUNTAIN, SEASIDE] or no items
        // at all give INN.
        CampType campType = CampType.INN;
        if (string.IsNullOrEmpty(caseData.copeItems))
        {
            campType = CampType.INN;
        }
        if (caseData.copeNum == 0)
        {
            campType = CampType.INN;
        }
        int copeNum = Mathf.Min(caseData.copeNum, 3);

        // copeItems holds item keys joined by DIConstants.SeparatorChar; an empty value means no
        // options.
        string[] parsedString = string.IsNullOrEmpty(caseData.copeItems) ? new string[0] : caseData.copeItems.Split(DIConstants.SeparatorChar);
        List<HappeningItemData> itemData = new List<HappeningItemData>();
        for (int i = 0; i < parsedString.Length; i++)
        {
            HappeningItemData item = TableDataManager.Instance.FindHappeningItemData(parsedString[i]);
            itemData.Add(item);
        }

       
        List<string> resultOptionLacks = new List<string>();
        // Option slot i shows item i, and slots beyond the item count are hidden. Each shown item
        // adds its result text A, plus B after a separator line when B is not empty.
        for (int i = 0; i < _decisionOptions.Length; i++)
        {
            if (i < itemData.Count)
            {
                _decisionOptions[i].SetOptionForCoped(itemData[i]);
                _decisionOptions[i].gameObject.SetActive(true);

                string str = Localization.Get(itemData[i].strResultA);
                if (itemData[i].strResultB != "")
                {
                    str += "\n-------------------- < B > --------------------\n" + Localization.Get(itemData[i].strResultB);
                }
                resultOptionLacks.Add(str);
            }
            else
                _decisionOptions[i].gameObject.SetActive(false);
        }

        // _resultDescs needs at least as many entries as there are shown options; the others stay
        // hidden from the reset at the top.
        for (int i = 0; i < resultOptionLacks.Count; i++)
        {
            _resultDescs[i].SetDescriptionWithQuote(resultOptionLacks[i]);
            _resultDescs[i].gameObject.SetActive(true);
        }

        int cntMountain = itemData.FindAll(x => x.campType == CampType.MOUNTAIN).Count;
        int cntSeaside = itemData.FindAll(x => x.campType == CampType.SEASIDE).Count;

        if (itemData.Count > 0 && cntMountain == itemData.Count)
            campType = CampType.MOUNTAIN;

        if (itemData.Count > 0 && cntSeaside == itemData.Count)
            campType = CampType.SEASIDE;

        _hpncard.SetHpnCaseInfo(caseData, campType);

        _hpncardThumb.Init(caseData, 0, campType);
        // For a uid outside the titled list this gives -1, so no row is highlighted.
        _currentIndex = _hpnCaseDataList.FindIndex(x => x.uid == caseData.uid);
        // 새로 선택된 행의 색 변경
        for (int i = 0; i < _dropdownList.Count; i++)
        {
            UILabel label = _dropdownList[i].GetComponent<UILabel>();

            if (label != null)
            {
                if (i == _currentIndex)
                    label.color = UIColor.Yellow;
                else
                    label.color = UIColor.White;
            }
        }

       
        // The result table is repositioned a moment later, after the descriptions above have been
        // set and activated.
        Invoke("RepositionResultDesc", 0.01f);
    }

    void RefreshContainer()
    {
        // Skips the redraw when the stored index is past the end of the list.
        if (_hpnCaseDataList.Count <= _currentIndex)
            return;
        else
            ShowSelectedData(TableDataManager.Instance.FindHappeningCaseData(_hpnCaseDataList[_currentIndex].uid));
    }
    void RepositionResultDesc()
    {
        _resultDescTable.Reposition();
    }
    private void OnTabLeft(InputAction.CallbackContext context)
    {
        ClickLeft();
    }
    private void OnTabRight(InputAction.CallbackContext context)
    {
        ClickRight();
    }
    /// <summary>
    /// Steps to the previous case and does nothing at the first one.
    /// </summary>
    public void ClickLeft()
    {
        if (_currentIndex - 1 >= 0)
            ShowSelectedData(TableDataManager.Instance.FindHappeningCaseData(_hpnCaseDataList[_currentIndex - 1].uid));
    }
    /// <summary>
    /// Steps to the next case and does nothing at the last one.
    /// </summary>
    public void ClickRight()
    {
        if (_currentIndex + 1 < _hpnCaseDataList.Count)
            ShowSelectedData(TableDataManager.Instance.FindHappeningCaseData( _hpnCaseDataList[_currentIndex + 1].uid));
    }


    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
