/*
 * Spawns quest cards into essential and optional NGUI tables, tracks them in _items, and lays them
 * out. Each card gets a callback that removes it from _items and relayouts when it clears itself.
 * RepositionCardGrid reveals cards not yet shown, hides the optional section when it is empty, and
 * sizes the two backgrounds to their tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuestCardList : MonoBehaviour
{
    public GameObject _questCardObject;
    public UITable tableAll;
    public UITable tableEssential;
    public UITable tableOptional;
    public GameObject optionalList;
    [SerializeField]
    private UISprite[] _questBgs;
    [SerializeField] TweenScale _tweenPointing;

    private List<UIQuestCard> _items = new List<UIQuestCard>();
    private List<Transform> _questCardObjs= new List<Transform>();

    public List<UIQuestCard> Items => _items;

    private void Awake()
    {
        // Hides any cards placed under the essential table in the scene, then the list itself
        // until ShowList.
        Transform parent = tableEssential.transform;
        for(int i = 0, childCount = parent.childCount; i < childCount; ++i)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public GameObject CreateQuestCardObj(Quest refQuest)
    {
        var questObj = UILoader.Spawn(_questCardObject);

        if (refQuest.IsEssential == true)
        {
            questObj.transform.SetParent(tableEssential.transform);
        }
        else
        {
            questObj.transform.SetParent(tableOptional.transform);
        }

        // Pooled objects may keep an old transform, so position, scale and rotation are reset
        // under the new parent.
        questObj.transform.SetAsLastSibling();
        questObj.transform.localScale = Vector3.one;
        questObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        questObj.transform.localRotation = Quaternion.identity;

        UIQuestCard item = questObj.GetComponent<UIQuestCard>();
        _items.Add(item);
        item.SetCallback(() =>
        {
            _items.Remove(item);
            RepositionCardGrid();
        });
        // The card stays hidden until RepositionCardGrid runs while the list is active.
        item.PlayCardDraw(false);


        return questObj.gameObject;
    }

    public void RepositionCardGrid()
    {
        // Hidden lists skip layout; ShowList activates first and then calls this.
        if (!gameObject.activeSelf) { return; }

        foreach(UIQuestCard item in _items)
        {
            if(item.IsAppeared == false)
            {
                item.PlayCardDraw(true);
            }
        }

        if (tableEssential.transform.childCount != 0)
        {
            tableEssential.Reposition();
        }

        if (tableOptional.transform.childCount != 0)
        {
            optionalList.SetActive(true);
            tableOptional.Reposition();
        }
        else
        {
            optionalList.SetActive(false);
        }

        // The outer table goes last because its sections take their size from the inner tables
        // just laid out.
        tableAll.Reposition();
        UpdateOnTableSetting();
    }

    void UpdateOnTableSetting()
    {
        // Pads each background to its table: a 300-pixel essential table gives a 364-pixel
        // background. Needs at least two entries in _questBgs.
        _questBgs[0].height = (int)tableEssential.tableHeight + 64;
        _questBgs[1].height = (int)tableOptional.tableHeight + 68;
    }

    public void ClearUIQuestCards()
    {
        // Runs backwards because each ClearQuestItem fires the callback that removes that card
        // from _items.
        for (int i = _items.Count - 1; i >= 0; --i)
        {
            _items[i].ClearQuestItem();
        }

        gameObject.SetActive(false);
    }

    public void EnableQuestCards(bool doEnable)
    {
        foreach(UIQuestCard item in _items)
        {
            if (item.RefQuestItem == null) { continue; }

            item.UpdateCardUI();
        }
    }

    public void ShowList()
    {
        gameObject.SetActive(true);
        RepositionCardGrid();
    }

    public void HideList()
    {
        gameObject.SetActive(false);
    }

    public void EmphasizeQuestCards()
    {
        _tweenPointing.ResetToBeginning();
        _tweenPointing.PlayForward();
    }

    private Transform GetSpareItem()
    {
        if(_questCardObjs.Count <= _items.Count)
        {
            return null;
        }

        return _questCardObjs[_items.Count];
    }
}
