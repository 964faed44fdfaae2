/*
 * Fills a row of effect icons for a happening item, a quest, or their table-data forms. In the
 * decision view it also fills up to three cost slots and a work-duration readout. Each public Set
 * method resets _effectIconInfos and isNoIcon, then calls an Init helper that turns effects or
 * rewards into four-string entries keyed 0, 1, 2 in order. Entry j goes to icon slot j, and slots
 * without an entry are hidden. When _isInResultPopup is set, the filled icons stay hidden and
 * OnEnable reveals them one at a time; otherwise they are activated at once. Every path ends by
 * repositioning the NGUI grids or tables, and the effect table is shrunk when it grows too wide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHappeningEffectGroup : MonoBehaviour
{
    /// <summary>
    /// Written into the second cost grid's cellWidth when fewer than three cost slots are visible;
    /// for example, two visible costs give a cell width of -12.
    /// </summary>
    [SerializeField]
    private int _costInfoPaddingX = -12;
    /// <summary>
    /// Replaces _costInfoPaddingX when all three cost slots are visible, so three costs give a cell
    /// width of -20.
    /// </summary>
    [SerializeField]
    private int _costInfoPaddingXNarrow = -20;
    /// <summary>
    /// Width threshold for the effect table: above it, RepositionDirectly scales the effect grid to
    /// 0.9, otherwise back to 1.
    /// </summary>
    [SerializeField]
    private int _maxEffectTableWidth = 480;

    public UIWidgetContainer _costGrid;
    public UIWidgetContainer _costGrid2;
    public GameObject _wisp;
    public UILabel _costWisp;
    public GameObject _gold;
    public UILabel _costGold;
    public UISprite _imgRightaway;
    public UIWidgetContainer _effectGrid;
    /// <summary>
    /// Indexed 0 to 2 by the cost loops, so CostImgs and CostLabels each need at least three
    /// elements, paired by index.
    /// </summary>
    public UISprite[] CostImgs;
    public UILabel[] CostLabels;
    public UILabel _workDuration;
    /// <summary>
    /// Fixed pool of icon slots. Its length also caps how many effects or rewards the Init helpers
    /// read, and slot j shows entry j of _effectIconInfos.
    /// </summary>
    public UIHappeningEffectIcon[] _refEffectIcon;
    /// <summary>
    /// Decides between a staggered reveal from OnEnable and immediate activation plus reposition
    /// inside the Set methods.
    /// </summary>
    public bool _isInResultPopup; // 결과화면에서 사용되는 UI 모드

    /// <summary>
    /// Set by the happening-effect helpers when an effect's icon name is "notUse". It stops them
    /// from adding the fallback solved icon when no other entry exists.
    /// </summary>
    private bool isNoIcon;
    /// <summary>
    /// Each entry holds four strings: sprite name, value text, turn-duration text parsed as an int,
    /// and tooltip text. Keys are always the count at insertion time, so they run 0 to Count-1 with
    /// no gaps even when effects are skipped.
    /// </summary>
    private Dictionary<int, string[]> _effectIconInfos;

    // 의뢰 결정 화면에서 사용되는 결과보상 비용 표기 인터페이스
    public void SetHappeningEffectForDecision(HappeningItem refHpnItem)
    {
        // The dictionary and the flag are rebuilt on every call, so a previous item's icons never
        // carry into this one; this reset must happen before the Init helper adds entries.
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        // 비용 계산
        bool isHaveCost = refHpnItem.HasCost;
        // Duration is converted from its string form. A value of 0 means the work is immediate,
        // which is shown by _imgRightaway instead of a number.
        int hpnDuration = CommonMethods.ConvertStrTurnInfoToInt(refHpnItem.StrDuration);
        int validStageCount = 0;

        if (isHaveCost)
        {
            _workDuration.text = hpnDuration.ToString();
            _imgRightaway.gameObject.SetActive(hpnDuration == 0);
            _workDuration.gameObject.SetActive(hpnDuration != 0);

            // 상속여행은 특수 케이스이다
            if (refHpnItem.UName == "hpnS_t06w4_vacation_choice1")
            {
                // For this one item only slot 0 is used. It shows the gold icon with its label
                // hidden, while the label text still receives cost 1's value. validStageCount ends
                // at 1, so the wider cell width is applied.
                for (int i = 1; i < 3; i++)
                {
                    CostImgs[i].gameObject.SetActive(false);
                }
                CostImgs[0].gameObject.SetActive(true);
                CostImgs[0].spriteName = DICommonResourceNames.GetSpriteHpnCostIconName_CostType((int)CostType.GOLD);
                CostLabels[0].gameObject.SetActive(false);
                CostLabels[0].text = refHpnItem.SelectCostTypeAndValue(1).Item2.ToString();
                validStageCount++;
            }
            else
            {
                // Slot i shows cost i+1, and a slot is hidden when its type is NONE or its value
                // is 0. Staff-worker costs keep the icon but hide the number. Example: costs
                // (GOLD, 50), (NONE, 0), (GOLD, 0) show only slot 0 and give validStageCount 1.
                for (int i = 0; i < 3; i++)
                {
                    (CostType costType, int costValue) = refHpnItem.SelectCostTypeAndValue(i + 1);

                    if (costType == CostType.NONE || costValue == 0)
                    {
                        CostImgs[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        CostImgs[i].gameObject.SetActive(true);
                        CostImgs[i].spriteName = DICommonResourceNames.GetSpriteHpnCostIconName_CostType((int)costType);
                        CostLabels[i].gameObject.SetActive(!CommonMethods.IsStaffWorker(costType));
                        CostLabels[i].text = costValue.ToString();
                        validStageCount++;
                    }
                }
            }
        }
        else
        {
            // Without any cost, all three slots are hidden and only the immediate marker shows, so
            // validStageCount stays 0.
            for (int i = 0; i < 3; i++)
            {
                CostImgs[i].gameObject.SetActive(false);
            }
            _workDuration.gameObject.SetActive(false);
            _imgRightaway.gameObject.SetActive(true);
        }

        // 결과 봐우상
        InitEffectIconInfosFromHpnEffect(refHpnItem, false);
        // The first pass fills every slot that has an entry while all slots are inactive; the
        // second pass activates them. This way no icon becomes visible before its data is set.
        for (int j = 0; j < _refEffectIcon.Length; j++)
        {
            _refEffectIcon[j].gameObject.SetActive(false); // 비활성화 처리 후 보조효과를 단계적으로 호출해서 collider가 유효한 상태로 연출한다

            string[] iconInfos;
            // Because keys are contiguous from 0, the Count bound already implies the key exists.
            // Slots at or past Count keep whatever they showed before but stay hidden.
            if (j < _effectIconInfos.Count && _effectIconInfos.TryGetValue(j, out iconInfos))
            {
                _refEffectIcon[j].SetHappeningEffectIcon(iconInfos);
            }
        }
        for (int j = 0; j < _refEffectIcon.Length; j++)
        {
            if (j < _effectIconInfos.Count)
            {
                _refEffectIcon[j].gameObject.SetActive(true);
            }
        }

        // 비용의 개수에 따라서 그리드의 padding을 조절한다
        if (_costGrid2 != null)
        {
            // Fewer than three visible costs use the wider setting and three use the narrow one.
            // The value replaces the grid's cellWidth, and the grid repositions at once.
            if (validStageCount < 3)
            {
                RepositionCostGrid(_costInfoPaddingX);
            }
            else
            {
                RepositionCostGrid(_costInfoPaddingXNarrow);
            }
        }

        // The name-based Invoke defers the full reposition by 0.01 s so it runs after this call's
        // activations. Renaming RepositionDirectly breaks it without a compile error.
        Invoke("RepositionDirectly", 0.01f);
    }

    // 발생할 이벤트의 결과 효과(False) 혹은 결과(True)를 보여줌
    public void SetHappeningEffect(HappeningItem refHpnItem, bool isShowResult = false)
    {
        // 효과 연출 횟수 스텝을 수량 비례로 0~2회 생성해서 딕셔너리로 만든다
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        // isShowResult picks IconOnResult over IconOnDecision and is passed to each effect's
        // result-parameter call.
        InitEffectIconInfosFromHpnEffect(refHpnItem, isShowResult);
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false); // 비활성화 처리 후 보조효과를 단계적으로 호출해서 collider가 유효한 상태로 연출한다

            string[] iconInfos;
            if (i < _effectIconInfos.Count && _effectIconInfos.TryGetValue(i, out iconInfos))
            {
                _refEffectIcon[i].SetHappeningEffectIcon(iconInfos);
                // In the result popup the icons are filled but left inactive; OnEnable's coroutine
                // activates them later.
                if (!_isInResultPopup)
                {
                    _refEffectIcon[i].gameObject.SetActive(true);
                }
            }
        }
        
        if (!_isInResultPopup)
        {
            // 결과 팝업이 아닌 경우는 이용시점에 Reposition을 처리함
            RepositionDirectly();
        }
    }

    // 의뢰 보상에 대한 아이콘 표시
    public void SetQuestReward(Quest refQuest)
    {
        // 효과 연출 횟수 스텝을 수량 비례로 0~2회 생성해서 딕셔너리로 만든다
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;
        
        // In result-popup mode rewards come from RewardsOnResult, otherwise from the success
        // rewards. No fallback icon is added here, so a quest without rewards shows no icons.
        InitEffectIconInfosFromQuest(refQuest);
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false); // 비활성화 처리 후 보조효과를 단계적으로 호출해서 collider가 유효한 상태로 연출한다

            string[] iconInfos;
            if (i < _effectIconInfos.Count && _effectIconInfos.TryGetValue(i, out iconInfos))
            {
                _refEffectIcon[i].SetHappeningEffectIcon(iconInfos);
                if (!_isInResultPopup)
                {
                    _refEffectIcon[i].gameObject.SetActive(true);
                }
            }
        }

        if (!_isInResultPopup)
        {
            RepositionDirectly();
        }
    }

    /// <summary>
    /// Unity calls this on every activation, so re-enabling the group replays the staggered reveal
    /// in result-popup mode. That reveal only reads _effectIconInfos, so a Set method has to run
    /// before the object is enabled for any icons to appear.
    /// </summary>
    private void OnEnable()
    {
        if (_isInResultPopup)
        {
            // 결과 팝업에서 사용시 opening time + delay를 주어서
            // 실제 빚 -> 전투력 보상 순으로 문제 해결 보상이 지급되는 게 유저가 인지해 있음. 이에 효과 아이콘을 throtteling으로 뒤늦게 표시함
            StartCoroutine(PlayEffectIconAppear(0.15f));
        }
        else
        {
            // 순차 처리 없이 바로 Repositioning 처리해둠
            RepositionDirectly();
        }
    }

    /// <summary>
    /// Activates one entry per delay step (0.15 s from OnEnable) and repositions the effect layout
    /// after each, so the row grows icon by icon. While _effectIconInfos is null, the
    /// null-conditional comparison is false for every slot and nothing is shown. Example: 2 entries
    /// and 4 slots show slot 0, wait, show slot 1, wait, then finish.
    /// </summary>
    private IEnumerator PlayEffectIconAppear(float delayTime)
    {
        // 순차적으로 아이콘 표기
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (i < _effectIconInfos?.Count)
            {
                _refEffectIcon[i].gameObject.SetActive(true);

                UIGrid grid = _effectGrid.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
                UITable table = _effectGrid.GetComponent<UITable>();
                if (table != null)
                {
                    table.Reposition();
                }

                yield return new WaitForSeconds(delayTime);
            }
        }
        yield break;
    }

    /// <summary>
    /// Repositions the second cost grid, then the first, then the effect layout. Each container may
    /// carry a UIGrid, a UITable or both, and whichever is present is repositioned; unassigned
    /// fields are skipped.
    /// </summary>
    private void RepositionDirectly()
    {
        if (_costGrid2 != null)
        {
            UIGrid grid = _costGrid2.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UITable table = _costGrid2.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
        }
        if (_costGrid != null)
        {
            UIGrid grid = _costGrid.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UITable table = _costGrid.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
        }

        if (_effectGrid != null)
        {
            UIGrid grid = _effectGrid.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UITable table = _effectGrid.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();

                // Scaling applies only when the effect container has a UITable. For example, a
                // table width of 520 exceeds 480 and gives scale 0.9, while exactly 480 keeps
                // scale 1.
                if (table.tableWidth > _maxEffectTableWidth)
                {
                    _effectGrid.transform.localScale = Vector3.one * 0.90f;
                }
                else
                {
                    _effectGrid.transform.localScale = Vector3.one;
                }
            }
        }
    }

    private void RepositionCostGrid(int width)
    {
        // Callers check _costGrid2 for null first. The parameter becomes the cell width directly,
        // and nothing changes when no UIGrid is attached.
        UIGrid grid = _costGrid2.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.cellWidth = width;
            grid.Reposition();
        }
    }

    private void InitEffectIconInfosFromQuest(Quest refQuest)
    {
        QuestReward[] questRewards;
        // Null rewards are filtered out before indexing, so reward i is the i-th non-null reward,
        // and a reward with an empty icon name is skipped without a key gap. Example: 3 slots and
        // rewards [A, null, B, C] give entries A, B, C.
        if (_isInResultPopup)
        {
            if (refQuest?.RewardsOnResult == null)
            {
                return;
            }
            questRewards = Array.FindAll(refQuest.RewardsOnResult, x => x != null);
            if (questRewards == null)
            {
                return;
            }
        }
        else
        {
            if (refQuest?.GetRewardsInfo(QuestDoneType.SUCCESS) == null)
            {
                return;
            }
            questRewards = Array.FindAll(refQuest.GetRewardsInfo(QuestDoneType.SUCCESS), x => x != null);
            if (questRewards == null)
            {
                return;
            }
        }

        string icon_01 = "";
        string icon_01_param01 = "";
        string icon_01_param02 = "";
        string icon_01_helptext 
            = "";

        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (questRewards.Length > i && questRewards[i] != null)
            {
                icon_01 = questRewards[i].IconName;
                if (!string.IsNullOrEmpty(icon_01))
                {
                    // Value text appears only when the reward asks for it. The empty third string
                    // parses to no turn count in the icon.
                    if (questRewards[i].NeedShowValue)
                    {
                        icon_01_param01 = questRewards[i].QuestResultParam;
                    }
                    else
                    {
                        icon_01_param01 = "";
                    }
                    icon_01_param02 = "";
                    icon_01_helptext = questRewards[i].L10N_DescForToolTip;
                }
                else
                {
                    if (icon_01 == "notUse")
                    {
                        isNoIcon = true;
                        continue;
                    }
                    continue;
                }

                string[] iconInfo = new string[] { icon_01, icon_01_param01, icon_01_param02, icon_01_helptext };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
            }
        }
    }

    /// <summary>
    /// 발생할 이벤트의 결과 효과(False) or 결과(True)를 연출시키기 위한 스텝 정보
    /// </summary>
    private void InitEffectIconInfosFromHpnEffect(HappeningItem refHpnItem, bool isForResultState)
    {
        // A null item leaves the dictionary empty, and no fallback icon is added in that case.
        if (refHpnItem == null)
        {
            return;
        }
        // 이벤트 결과 케이스에 따라 의뢰 결과 메시지를 처리한다
        // 레거시 시스템 리팩토링 및 로컬라이징 테이블 폐지 배경으로 인해 공용 처리는 불가능하여 코드 하드 코팅함
        {
            // When the item has a second result and this is the decision view, a single
            // placeholder icon with the solved tooltip replaces the whole effect list.
            if (refHpnItem.HasResultB && !isForResultState)
            {
                // 하드코딩이라 reference 문서 없음. 해당 조건 예외 처리시 에러 발생함
                Debug.Log("HappeningEffect의 두 케이스를 보여줘야 하는 경우이다");
                // "사건을 해결함", "Happening solved!"
                string[] iconInfo = new string[] { "h_hpn_unknown", "", "0", Localization.Get("tooltip_hpnSolved") };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
                return;
            }
        }

        // Regular effects come first with nulls dropped, and the receptible bonus effect, if any,
        // is appended last. That makes it the first one cut when there are more effects than
        // slots.
        HappeningEffect[] normalHappeningEffect = refHpnItem.HpnEffects;
        HappeningEffect bonusHappeningEffect = refHpnItem.ReceptibleBonusEffect;

        List<HappeningEffect> effectList = new List<HappeningEffect>();
        if (normalHappeningEffect != null)
        {
            foreach (var item in normalHappeningEffect)
            {
                if (item != null)
                {
                    effectList.Add(item);
                }
            }
        }
        // The bonus effect is added only when there is one.
        if (bonusHappeningEffect != null)
        {
            effectList.Add(bonusHappeningEffect);
        }

        // An empty list returns before the fallback check, so an item with no effects shows no
        // icon at all, unlike an item whose effects all lack icons.
        if (effectList.Count == 0)
        {
            return;
        }

        string icon_01 = "";
        string icon_01_param01 = "";
        string icon_01_param02 = "";
        string icon_01_helptext
            = "";

        // Index i walks slots and effects together, so a skipped effect still uses up one pass of
        // the loop. With 3 slots and effects [no icon, A, B, C], only A and B are added.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (effectList.Count > i && effectList[i] != null)
            {
                // The decision view reads IconOnDecision and the result view reads IconOnResult. A
                // null, the literal "null" or "notUse" skips the effect, and "notUse" also sets
                // isNoIcon.
                icon_01 = isForResultState == false ? effectList[i].IconOnDecision 
                    : effectList[i].IconOnResult;
                if (icon_01 != null && icon_01 != "null" && icon_01 != "notUse")
                {
                    if (effectList[i].NeedShowValue)
                    {
                        icon_01_param01 = effectList[i].HpnEffectResultParam(isForResultState);
                    }
                    else
                    {
                        icon_01_param01 = "";
                    }
                    // "0" makes the icon hide its turn counter.
                    icon_01_param02 = "0";
                    icon_01_helptext = effectList[i].L10N_DescForToolTip;
                }
                else
                {
                    if (icon_01 == "notUse")
                    {
                        isNoIcon = true;
                        continue;
                    }
                    continue;
                }

                string[] iconInfo = new string[] { icon_01, icon_01_param01, icon_01_param02, icon_01_helptext };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
            }
        }

        // The fallback solved icon appears only when nothing was added and no effect opted out
        // with "notUse". For example, two effects with icon "null" give one solved icon, while one
        // "notUse" among them gives none.
        if (_effectIconInfos.Count == 0 && isNoIcon == false)
        {
            Debug.Log("문제수습 전용 보조효과 만들어서 사용하게 고칠 것");
            // "사건을 해결함", "Happening solved!"
            string[] iconInfo = new string[] { "h_hpn_solved", "", "0", Localization.Get("tooltip_hpnSolved") };
            _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
        }
    }

    /// <summary>
    /// Only deactivates the slots. Cached entries stay, so re-enabling the group in result-popup
    /// mode reveals them again.
    /// </summary>
    public void HideAllEffectIcons()
    {
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false);
        }
    }

    //SetHappeningEffectForDecision의 매개변수가 HappeningItemData타입일 때의 오버로딩
    public void SetHappeningEffectForDecision(HappeningItemData refHpnItemData)
    {
        // Table-data version of the decision view. It uses the same cost and icon layout, but has
        // no single-item gold case and shows the duration text as stored.
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        // 비용 계산
        bool isHaveCost = refHpnItemData.costValue1 != 0 || refHpnItemData.costValue2 != 0 ||
            refHpnItemData.costValue3 != 0 || refHpnItemData.costValue4 != 0;
        int validStageCount = 0;

        if (isHaveCost)
        {
            _workDuration.text = refHpnItemData.duration;
            _imgRightaway.gameObject.SetActive(CommonMethods.ConvertStrTurnInfoToInt(refHpnItemData.duration) == 0);
            _workDuration.gameObject.SetActive(CommonMethods.ConvertStrTurnInfoToInt(refHpnItemData.duration) != 0);
            for (int i = 0; i < 3; i++)
            {
                CostType costType;
                int costValue;
                switch (i + 1)
                {
                    case 1:
                        costType = refHpnItemData.costType1;
                        costValue = refHpnItemData.costValue1;
                        break;
                    case 2:
                        costType = refHpnItemData.costType2;
                        costValue = refHpnItemData.costValue2;
                        break;
                    case 3:
                        costType = refHpnItemData.costType3;
                        costValue = refHpnItemData.costValue3;
                        break;
                    case 4:
                        costType = refHpnItemData.costType4;
                        costValue = refHpnItemData.costValue4;
                        break;
                    default:
                        costType = CostType.NONE;
                        costValue = 0;
                        break;
                }

                if (costType == CostType.NONE || costValue == 0)
                {
                    CostImgs[i].gameObject.SetActive(false);
                }
                else
                {
                    CostImgs[i].gameObject.SetActive(true);
                    CostImgs[i].spriteName = DICommonResourceNames.GetSpriteHpnCostIconName_CostType((int)costType);
                    CostLabels[i].gameObject.SetActive(!CommonMethods.IsStaffWorker(costType));
                    CostLabels[i].text = costValue.ToString();
                    validStageCount++;
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                CostImgs[i].gameObject.SetActive(false);
            }
            _workDuration.gameObject.SetActive(false);
            _imgRightaway.gameObject.SetActive(true);
        }

        // 결과 봐우상
        InitEffectIconInfosFromHpnEffectData(refHpnItemData);
        // Unlike the other Set methods, slots with an entry are activated here even in
        // result-popup mode, in the same pass that fills them.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false); // 비활성화 되어 있지 않으면 패딩 처리가 되지 않아서 업데이트가 되지 않는 에러가 있음
            if (i < _effectIconInfos.Count)
            {
                string[] iconInfos;
                if (_effectIconInfos.TryGetValue(i, out iconInfos))
                {
                    _refEffectIcon[i].SetHappeningEffectIcon(iconInfos);
                }
                _refEffectIcon[i].gameObject.SetActive(true);
            }
        }

        // 비용의 개수에 따라서 그리드의 padding을 조절한다
        if (_costGrid2 != null)
        {
            if (validStageCount < 3)
            {
                RepositionCostGrid(_costInfoPaddingX);
            }
            else
            {
                RepositionCostGrid(_costInfoPaddingXNarrow);
            }
        }

        Invoke("RepositionDirectly", 0.01f);
    }

    /// <summary>
    /// Each id in hpnEffects is looked up in the effect table. An id with no match adds null, which
    /// keeps its position in the list and is then skipped in the slot loop.
    /// </summary>
    private void InitEffectIconInfosFromHpnEffectData(HappeningItemData refHpnItemData)
    {
        if (refHpnItemData == null)
        {
            return;
        }
        // 이벤트 결과 케이스에 따라 의뢰 결과 메시지를 처리한다
        // 레거시 시스템 리팩토링 및 로컬라이징 테이블 폐지 배경으로 인해 공용 처리는 불가능하여 코드 하드 코팅함
        {
            // Any resultEventB other than an empty string short-circuits to the single placeholder
            // icon, as in the item version.
            if (refHpnItemData.resultEventB != "")
            {
                // 하드코딩이라 reference 문서 없음. 해당 조건 예외 처리시 에러 발생함
                Debug.Log("HappeningEffect의 두 케이스를 보여줘야 하는 경우이다");
                // "사건을 해결함", "Happening solved!"
                string[] iconInfo = new string[] { "h_hpn_unknown", "", "0", Localization.Get("tooltip_hpnSolved") };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
                return;
            }
        }

        List<HappeningEffectData> normalHappeningEffect = new List<HappeningEffectData>();
        string[] effectId = refHpnItemData.hpnEffects.Split(DIConstants.SeparatorChar);
        for (int i = 0; i < effectId.Length; i++)
        {
            HappeningEffectData hpnEffect = TableDataManager.Instance.FindHappeningEffectData(effectId[i]);
            normalHappeningEffect.Add(hpnEffect);
        }

        if (normalHappeningEffect.Count == 0)
        {
            return;
        }

        string icon_01 = "";
        string icon_01_param01 = "";
        string icon_01_param02 = "";
        string icon_01_helptext
            = "";

        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (normalHappeningEffect.Count > i && normalHappeningEffect[i] != null)
            {
                // Only iconOnDecision is used and param1 is always shown. The tooltip key is
                // localized here rather than read already localized.
                icon_01 = normalHappeningEffect[i].iconOnDecision;
                if (icon_01 != null && icon_01 != "null" && icon_01 != "notUse")
                {
                    icon_01_param01 = normalHappeningEffect[i].param1;
                    icon_01_param02 = "0";
                    icon_01_helptext = Localization.Get(normalHappeningEffect[i].descForToolTip);
                }
                else
                {
                    if (icon_01 == "notUse")
                    {
                        isNoIcon = true;
                        continue;
                    }
                    continue;
                }

                string[] iconInfo = new string[] { icon_01, icon_01_param01, icon_01_param02, icon_01_helptext };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
            }
        }

        // Same fallback rule as the item version: a solved icon only when nothing was added and no
        // "notUse" was seen.
        if (_effectIconInfos.Count == 0 && isNoIcon == false)
        {
            Debug.Log("문제수습 전용 보조효과 만들어서 사용하게 고칠 것");
            // "사건을 해결함", "Happening solved!"
            string[] iconInfo = new string[] { "h_hpn_solved", "", "0", Localization.Get("tooltip_hpnSolved") };
            _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
        }
    }

    /// <summary>
    /// Rebuilds entries from quest table data. Repositioning happens even in result-popup mode,
    /// where the icons are still left inactive for OnEnable.
    /// </summary>
    public void SetQuestReward(QuestData refQuest)
    {
        // 효과 연출 횟수 스텝을 수량 비례로 0~2회 생성해서 딕셔너리로 만든다
        _effectIconInfos = new Dictionary<int, string[]>();
        isNoIcon = false;

        InitEffectIconInfosFromQuestData(refQuest);
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            _refEffectIcon[i].gameObject.SetActive(false); // 비활성화 되어 있지 않으면 패딩 처리가 되지 않아서 업데이트가 되지 않는 에러가 있음
            string[] iconInfos;
            if (i < _effectIconInfos.Count && _effectIconInfos.TryGetValue(i, out iconInfos))
            {
                _refEffectIcon[i].SetHappeningEffectIcon(iconInfos);
                if (!_isInResultPopup)
                {
                    _refEffectIcon[i].gameObject.SetActive(true);
                }
            }
        }
        RepositionDirectly();
    }

    private void InitEffectIconInfosFromQuestData(QuestData refQuest)
    {
        // Only the first three ids of the separated success-result string are used. Missing ids
        // are passed to the lookup as null, and a failed lookup leaves that position null.
        string questResultsString = refQuest.qResults_Success_Normal;
        QuestRewardData[] quest_splitResultsData = new QuestRewardData[3];

        string[] splitResultsString = questResultsString.Split(DIConstants.SeparatorChar);

        for (int i = 0; i < 3; i++)
        {
            string quest_rewardID = (i < splitResultsString.Length) ? (splitResultsString[i]) : (null);
            QuestRewardData quest_rewardData = TableDataManager.Instance.FindQuestRewardData(quest_rewardID);
            if (quest_rewardData == null)
            {
                quest_splitResultsData[i] = null;
            }
            else
            {
                quest_splitResultsData[i] = quest_rewardData;
            }
            quest_splitResultsData[i] = quest_rewardData;
        }

        string icon_01 = "";
        string icon_01_param01 = "";
        string icon_01_param02 = "";
        string icon_01_helptext
            = "";

        // Slots past the third never receive an entry because the array has only three positions.
        // Rewards with an empty icon name are skipped without a key gap.
        for (int i = 0; i < _refEffectIcon.Length; i++)
        {
            if (quest_splitResultsData.Length > i && quest_splitResultsData[i] != null)
            {
                icon_01 = quest_splitResultsData[i].icon;
                if (!string.IsNullOrEmpty(icon_01))
                {
                    icon_01_param01 = quest_splitResultsData[i].value01;
                    icon_01_param02 = "";
                    icon_01_helptext = Localization.Get(quest_splitResultsData[i].descForToolTip);
                }
                else
                {
                    if (icon_01 == "notUse")
                    {
                        isNoIcon = true;
                        continue;
                    }
                    continue;
                }

                string[] iconInfo = new string[] { icon_01, icon_01_param01, icon_01_param02, icon_01_helptext };
                _effectIconInfos.Add(_effectIconInfos.Count, iconInfo);
            }
        }
    }
}
