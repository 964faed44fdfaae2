using System.Collections.Generic;
using UnityEngine;

public class StageEventManager : MonoBehaviour
{// The class for manage stage events.
    //1. Happening item can be drawn in the time which is designated.

    //1. Happening item can be drawn in the time which is designated.
    private Dictionary<int, List<HappeningCaseData>> _hpnItemDrawnTable;

    public StageEventManager()
    {
        _hpnItemDrawnTable = new Dictionary<int, List<HappeningCaseData>>();
    }


    static StageEventManager _instance;
    public static StageEventManager Instance
    {
        get
        {
            // Creates a new host object when no instance is set yet, so the first caller owns its
            // creation.
            if (_instance == null)
            {
                GameObject obj = new GameObject("~StageEventManager");
                _instance = obj.AddComponent<StageEventManager>();
            }
            return _instance;
        }
    }



    #region Public Methods

    public void InitStageEventsOnStage(string stageCode)
    {
        // maxTurn is passed on, but the table builder does not check turns against it.
        int maxTurn = StageManager.Instance.WholeTurnLength;

        MakeHpnItemDrawnTable(stageCode, maxTurn);
    }

    #endregion
    #region Private Methods

    //1. Hpn Item On Stage ===========================================================================================//

    /// <summary>
    /// Make hpn item pool on stage, with certain stage's information.
    /// </summary>
    /// <param name="stageCode"></param>
    private void MakeHpnItemDrawnTable(string stageCode, int maxTurn)
    {
        if (stageCode == "t1-s1")
        {
            string s;
            s = "hpnI_supportGuildS_02,hpnI_blackMarketS_01,hpnI_maintenanceF_01";
            AddHpnItemToDrawnTable(s, 1);
            s = "hpnI_bribeF_01_warn";
            AddHpnItemToDrawnTable(s, 5);
        }
    }

    public void AddHpnItemToDrawnTable(HappeningCaseData targetData, int targetTurn)
    {
        if (targetData == null)
        {
            Debug.Log("Error - Invalid HpnItemData");
            return;
        }

        List<HappeningCaseData> _ListDatas = new List<HappeningCaseData>();
        // TryGetValue overwrites the list created on the line above, so a missing turn leaves it
        // null and the else branch builds the list instead.
        if (_hpnItemDrawnTable.TryGetValue(targetTurn, out _ListDatas))
        {// Found list on key.
            _ListDatas.Add(targetData);
            // The found list is already the one stored under this turn, so this store keeps the
            // same reference; the Add above is what changes the table.
            _hpnItemDrawnTable[targetTurn] = _ListDatas;
        }
        else
        {// Not found list, make new to add.
            List<HappeningCaseData> newListDatas = new List<HappeningCaseData>();
            newListDatas.Add(targetData);
            _hpnItemDrawnTable[targetTurn] = newListDatas;
        }
    }

    public void AddHpnItemToDrawnTable(string hpnItemUNames, int targetTurn)
    {
        if (hpnItemUNames == null)
        {
            Debug.Log("Error - Invalid HpnItemInfo");
            return;
        }

        string[] names = new string[0];
        // No trimming is done, so "a, b" looks up " b" with its space and, if nothing matches,
        // drops it without a log.
        names = hpnItemUNames.Split(',');
        for (int i = 0; i < names.Length; i++)
        {
            HappeningCaseData _data = TableDataManager.Instance.FindHappeningCaseData(names[i]);
            // Names the table lookup returns null for are skipped, so an unknown code never
            // reaches the null log of the other overload.
            if (_data != null)
            {
                AddHpnItemToDrawnTable(_data, targetTurn);
            }
        }
    }

    #endregion
}
