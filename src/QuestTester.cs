/*
 * A test screen that lists every quest with a non-empty title as a dropdown button and shows the
 * chosen quest in a card, a thumbnail and labels for its success and failure results. The
 * LoadDatas coroutine builds the buttons, shows the first quest and only then subscribes to
 * localization changes. _currentIndex is the shared cursor: ShowSelectedData sets it, and the left
 * and right methods, the tab inputs and the localization refresh read it. Navigation relies on
 * _questDataList, which stays null until LoadDatas has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class QuestTester : MonoBehaviour
{
    [SerializeField] private UIButtonCallbackController _refButton;
    [SerializeField] private UIGrid _gridList;
    [SerializeField] private GameObject _dropdownPanel;
    [SerializeField] private UILabel _labelCurrent;
    [SerializeField] private UIQuestCard _questcardThumb;
    [SerializeField] private UIQuestCardBase _questcard;
    [SerializeField] private UILabel _labelResult;

    /// <summary>
    /// Buttons are added in the same order as _questDataList, so index i in one list matches index
    /// i in the other. The highlight loop relies on this.
    /// </summary>
    private List<UIButtonCallbackController> _dropdownList = new List<UIButtonCallbackController>();
    private List<QuestData> _questDataList;
    /// <summary>
    /// This is a position in _questDataList, not a quest uid.
    /// </summary>
    private int _currentIndex = 0;

    private void Start()
    {
        // Tables are loaded synchronously before the coroutine reads AllQuestDatas.
        TableDataManager.Instance.LoadTableDatas();
        StartCoroutine(LoadDatas());
        // The tab handlers ignore input while this object is inactive, because ClickLeft and
        // ClickRight check activeSelf.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabLeft").performed += OnTabLeft;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabRight").performed += OnTabRight;
    }

    private IEnumerator LoadDatas()
    {
        _questDataList = TableDataManager.Instance.AllQuestDatas.FindAll(x => x.strTitle != "");
        foreach (var item in _questDataList)
        {
            var go = Instantiate(_refButton.gameObject, _gridList.transform);
            go.GetComponent<UILabel>().text = item.uName + " " + item.L10N_Title;
            var button = go.GetComponent<UIButtonCallbackController>();
            // The button's name carries the uid for the click closure. For example, uid 1203
            // becomes the name "1203", and a click calls SetDropdown(1203).
            go.name = item.uid.ToString();
            button.SetCallbackClick(() =>
            {
                SetDropdown(int.Parse(button.name));
            });
            go.SetActive(true);
            _dropdownList.Add(button);
        }
        yield return new WaitForSeconds(0.2f);
        _gridList.Reposition();

        // The first filtered quest is shown at start. An empty filtered list would make index 0
        // throw here.
        ShowSelectedData(TableDataManager.Instance.FindQuestData(_questDataList[0].uid));
        // Subscribing only after the first display means RefreshContainer never runs before the
        // list exists.
        Localization.onLocalize += RefreshContainer;
    }

    public void ToggleDropdown()
    {
        _dropdownPanel.SetActive(!_dropdownPanel.activeSelf);
    }

    public void SetDropdown(int nUID)
    {
        ToggleDropdown();
        ShowSelectedData(TableDataManager.Instance.FindQuestData(nUID));
    }

    private void ShowSelectedData(QuestData questData)
    {
        _labelCurrent.text = questData.uName + " " + questData.L10N_Title;
        _questcard.SetQuestInfo(questData);
        _questcardThumb.Init(questData);
        _labelResult.text = Localization.Get(questData.strResultDesc_Success);
        _labelResult.text += "\n" + Localization.Get(questData.strResultDesc_Failed);


        // FindIndex gives -1 when the uid is not in the filtered list. In that case no row is
        // highlighted, and ClickRight moves to index 0.
        _currentIndex = _questDataList.FindIndex(x => x.uid == questData.uid);
        for (int i = 0; i < _dropdownList.Count; i++)
        {
            var label = _dropdownList[i].GetComponent<UILabel>();
            if (label != null)
            {
                if (i == _currentIndex)
                {
                    label.color = UIColor.Yellow;
                }
                else
                {
                    label.color = UIColor.White;
                }
            }
        }
    }

    private void RefreshContainer()
    {
        // This guards against a cursor that has moved past the end of the list.
        if (_questDataList.Count <= _currentIndex)
            return;

        ShowSelectedData(TableDataManager.Instance.FindQuestData(_questDataList[_currentIndex].uid));
    }

    private void OnTabLeft(InputAction.CallbackContext context)
    {
        ClickLeft();
    }

    private void OnTabRight(InputAction.CallbackContext context)
    {
        ClickRight();
    }

    public void ClickLeft()
    {
        if (!gameObject.activeSelf)
            return;
        // Navigation stops at the ends and does not wrap: left stops at index 0 and right stops at
        // Count - 1.
        if (_currentIndex - 1 >= 0)
        {
            ShowSelectedData(TableDataManager.Instance.FindQuestData(_questDataList[_currentIndex - 1].uid));
        }
    }

    public void ClickRight()
    {
        if (!gameObject.activeSelf)
            return;
        if (_currentIndex + 1 < _questDataList.Count)
        {
            ShowSelectedData(TableDataManager.Instance.FindQuestData(_questDataList[_currentIndex + 1].uid));
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
