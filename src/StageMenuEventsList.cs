/*
 * Shows a count and a grid of list entries for quests or happening cases, reusing a pool of
 * entries that only grows. Each SetEventList call fills the first entries with the new data and
 * creates more from the template only when the pool is too small. It then hides the unused entries
 * and lays out the grid again. An empty input hides the whole list and leaves the entries
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMenuEventsList : MonoBehaviour
{
    private List<StageMenuEventsListItem> _listItems = new List<StageMenuEventsListItem>();
    public List<StageMenuEventsListItem> ListItems
    {
        get { return _listItems; }
    }

    [SerializeField]
    private UIGrid _listGrid;

    [SerializeField]
    private UILabel _numList;

    [SerializeField]
    private StageMenuEventsListItem _refListItem;

    void Awake()
    {
    }

    public void SetEventList(List<Quest> quests)
    {
        if (quests.Count == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < quests.Count; i++)
        {
            // True when i >= _listItems.Count, meaning the pool has no entry for this index yet; a
            // pool of 2 with 4 quests creates entries for indices 2 and 3.
            if (_listItems.Count - 1 < i)
            {
                StageMenuEventsListItem newItem = CreateListItem();
                _listItems.Add(newItem);

                newItem.SetEventItem(quests[i]);
            }
            else
            {
                _listItems[i].SetEventItem(quests[i]);
            }
        }

        //사용하지 않는 항목은 숨김 처리
        for (int i = 0; i < _listItems.Count; i++)
        {
            // A pool of 5 with 3 quests resets and hides entries 3 and 4; the pool itself never
            // shrinks.
            if (i > quests.Count - 1)
            {
                _listItems[i].ResetAndHide();
            }
        }

        this.gameObject.SetActive(true);

        _numList.text = quests.Count.ToString();
        _listGrid.Reposition();
    }

    public void SetEventList(List<HappeningCase> hpnCases)
    {
        if (hpnCases.Count == 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < hpnCases.Count; i++)
        {
            if (_listItems.Count - 1 < i)
            {
                StageMenuEventsListItem newItem = CreateListItem();
                _listItems.Add(newItem);

                newItem.SetEventItem(hpnCases[i]);
            }
            else
            {
                _listItems[i].SetEventItem(hpnCases[i]);
            }
        }

        //사용하지 않는 항목은 숨김 처리
        for (int i = 0; i < _listItems.Count; i++)
        {
            if (i > hpnCases.Count - 1)
            {
                _listItems[i].ResetAndHide();
            }
        }

        this.gameObject.SetActive(true);

        _numList.text = hpnCases.Count.ToString();
        _listGrid.Reposition();
    }

    private StageMenuEventsListItem CreateListItem()
    {
        StageMenuEventsListItem newListItem =
            Instantiate(_refListItem);
        newListItem.transform.SetParent(_listGrid.transform);
        // Added as the last child of the grid. SetParent keeps the world transform by default, so
        // the local scale, position and rotation are reset afterwards.
        newListItem.transform.SetAsLastSibling();
        newListItem.transform.transform.localScale = Vector3.one;
        newListItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        newListItem.transform.localRotation = Quaternion.identity;

        return newListItem;
    }

    public float GetHeightOfList()
    {
        // Multiplies the number of children GetChildList returns by the cell height and subtracts
        // a fixed 24; 4 children with cellHeight 100 give 376.
        return _listGrid.GetChildList().Count * _listGrid.cellHeight - 24f;
    }
}
