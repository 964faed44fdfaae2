/*
 * Displays a tooltip listing timeline events next to a screen point. The Instance getter creates
 * it from a Resources prefab on first use under the popup layer, and Awake builds a fixed pool of
 * rows in the grid. Show fills rows from slash-separated strings, hides unused rows, sizes the
 * background and positions the tooltip inside the screen edges.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TimelineToolTip : MonoBehaviour
{
    private static TimelineToolTip _instance;
    public static TimelineToolTip Instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = Instantiate(Resources.Load("Prefabs/UI/ToolTips/TimelineToolTip"), Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(PopupLayer.Instance.transform);
                obj.transform.localScale = Vector3.one;
                _instance = obj.GetComponent<TimelineToolTip>();
            }
            return _instance;
        }
    }

    public TimelineToolTipEventItem _refListItem;
    public UISprite _tooltipBg;
    [SerializeField] private UIGrid _grid;

    private List<TimelineToolTipEventItem> _eventLists = new List<TimelineToolTipEventItem>();
    /// <summary>
    /// Size of the row pool built in Awake; Show expects at most this many entries, since no rows
    /// are added later.
    /// </summary>
    private readonly int _maxItemNum = 5;

    private void Awake()
    {
        for(int i = 0; i < _maxItemNum; ++i)
        {
            AddEventItem();
        }
    }

    public void Show(List<string> list, Vector3 refPos)
    {
        for(int i = 0; i < list.Count; ++i)
        {
            // An entry is a name, optionally followed by a worker type number and, for the WISPIE
            // type, a cost: "Harvest/3" gives name Harvest and type 3. A non-numeric second part
            // makes Int32.Parse throw.
            string[] raw_data = list[i].Split('/');
            var eventName = raw_data[0];
            var iconName = "timeline_event_default";
            var wispCost = "";
            
            // 타입이 있는 경우
            if(raw_data.Length > 1)
            {
                var workerType = Int32.Parse(raw_data[1]);
                iconName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(workerType); 
                wispCost = (workerType == (int)WorkerType.WISPIE)? raw_data[2] : "";
            }

            _eventLists[i].Init(eventName, iconName, wispCost);
        }
        for(int i = list.Count; i < _maxItemNum; ++i)
        {
            _eventLists[i].gameObject.SetActive(false);
        }

        // Three entries with a cell height of 40 give a background 3 * 40 + 20 = 140 high.
        _tooltipBg.height = list.Count * (int)_grid.cellHeight + 20;
        this.gameObject.SetActive(true);
        this.gameObject.transform.localPosition = CalculateTooltipPosition(refPos);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    private Vector3 CalculateTooltipPosition(Vector3 refPos)
    {
        Vector3 calcPos;
        float offsetX = 0f;
        float offsetY = -40f;
        var uiRoot = FindObjectOfType<UIRoot>();
        if (uiRoot == null)
        {
            Debug.Log("Can't find UIRoot");
        }  

        // Half the UI root's manual width is the horizontal edge, e.g. 960 for 1920; 1280 is used
        // when no UIRoot is found.
        var rootPosX = uiRoot != null ? uiRoot.manualWidth / 2 : 1280;

        var tooltipInRootPos = this.transform.InverseTransformVector(refPos);
        // Near either edge the tooltip shifts a quarter of its width inward: with edge 960, width
        // 300 and x 800, 800 + 300 > 960, so offsetX is -300 / 4 = -75 (integer division).
        if ((tooltipInRootPos.x + _tooltipBg.width) > rootPosX)
        {
            offsetX = -_tooltipBg.width / 4;
        }
        else if ((tooltipInRootPos.x - _tooltipBg.width) < -rootPosX)
        {
            offsetX = _tooltipBg.width / 4;
        }

        // Points with y below 200 put the tooltip above the point instead of 40 below it.
        if (tooltipInRootPos.y < 200f)
        {
            offsetY =  _tooltipBg.height + 100f;
        }

        calcPos = new Vector3(tooltipInRootPos.x + offsetX, tooltipInRootPos.y + offsetY, 0);

        return calcPos;
    }

    private void AddEventItem()
    {
        var item = Instantiate<TimelineToolTipEventItem>(_refListItem);
        item.transform.SetParent(_grid.transform);
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0, -_grid.cellHeight * _eventLists.Count, 0);
        item.gameObject.SetActive(true);
        _eventLists.Add(item);
    }
}
