/*
 * Shows the quest and happening cards drawn this turn as an animated popup of up to two pages.
 * ShowTurnNoticePopup resets the view, fills reusable card items from QuestManager and
 * HappeningCaseManager, and starts PlayCardDraw, which reveals the cards one by one and then shows
 * the close button. _listItemCount and _needToGoNext carry the page state: when both kinds were
 * drawn, the first CloseHpnNotice swaps to the happening page and only the second one closes the
 * popup. Scrolling is allowed only after the animation, and only on a page with more than three
 * cards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows the cards drawn this turn in up to two pages: quests first, then happenings.
/// _listItemCount holds how many cards each page uses, indexed by StageEventType.
/// </summary>
public class HappeningNoticePopup : FunctionPopupBase
{
    private static HappeningNoticePopup _instance;
    /// <summary>
    /// Lazily creates the popup from its prefab path on first access and then returns that same
    /// instance.
    /// </summary>
    public static HappeningNoticePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<HappeningNoticePopup>("Prefabs/UI/Popups/HappeningNoticePopup");
            }
            return _instance;
        }
    }

    [SerializeField] private UIGrid _grid_items;

    [SerializeField] private List<UIHappeningNoticeItem> _hpnNoticeItems;
    [SerializeField] private List<UIQuestNoticeItem> _questNoticeItems;

    [SerializeField] private UILabel closeText;

    [SerializeField] private GameObject closeButton;
    [SerializeField] UIScrollView _cardScrollView;

    /// <summary>
    /// True from ShowTurnNoticePopup until PlayCardDraw finishes; while it is set, Update ignores
    /// navigation input.
    /// </summary>
    private bool _isAnimating = false;
    /// <summary>
    /// Set only when both pages have cards, so the first close shows the happening page instead of
    /// closing.
    /// </summary>
    private bool _needToGoNext = false;
    /// <summary>
    /// Local scale that every cloned card receives; InitPopup reads it from the first happening
    /// item.
    /// </summary>
    private float _scale = 1f;
    /// <summary>
    /// Indexed by (int)StageEventType.QUEST and HAPPENING; PlayCardDraw uses these counts as its
    /// loop bounds, and the final close resets both to 0.
    /// </summary>
    private int[] _listItemCount = new int[2] { 0, 0 };

    /// <summary>
    /// Returns the local x position of card index among length cards, spaced one grid cell apart.
    /// </summary>
    private Vector3 GetTargetPosition(int index, int length)
    {
        float beginningPosX;
        // Temporay code - 해당 높이로 했을 때 가운데 정렬이 가능한 갯수는 3개까지 
        // 그 이하는 직접 배치가 필요
        if (length <= 3)
        {
            // positing with aligning center - OutToLeft
            beginningPosX = (1 - length) * 0.5f * _grid_items.cellWidth;
            // Up to three cards are centred on 0: with cellWidth 200, three cards start at -200
            // and sit at -200, 0, 200, and two cards sit at -100, 100.
            return new Vector3(_grid_items.cellWidth * index, 0, 0) + new Vector3(beginningPosX, 0, 0);
        }
        else
        {
            // positing with aligning right
            beginningPosX = -_grid_items.cellWidth;
            // Four or more cards start one cell left of centre and run to the right, e.g. five
            // cards of width 200 sit at -200, 0, 200, 400, 600, which is why SetCardScrollView
            // enables scrolling above three.
            return new Vector3(_grid_items.cellWidth * index, 0, 0) + new Vector3(beginningPosX, 0, 0);
        }
    }

    /// <summary>
    /// Hides the popup and every card item. Both item lists must hold at least one element, because
    /// index 0 is read here and later cloned.
    /// </summary>
    public void InitPopup()
    {
        gameObject.SetActive(false);
        foreach (var item in _questNoticeItems)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in _hpnNoticeItems)
        {
            item.gameObject.SetActive(false);
        }

        _scale = _hpnNoticeItems[0].transform.localScale.x;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called for the close button: with two pages pending, the first call only swaps to the
    /// happening page; the next call resets the counts and closes.
    /// </summary>
    public void CloseHpnNotice()
    {
        if (_needToGoNext)
        {
            ShowNextInfo();
            _needToGoNext = false;
            return;
        }
        _needToGoNext = false;

        _listItemCount[(int)StageEventType.QUEST] = 0;
        _listItemCount[(int)StageEventType.HAPPENING] = 0;
        Close();
    }

    public void ShowTurnNoticePopup(System.Action callback = null)
    {
        // Init Object
        Show(callback);
        // Hides last turn's cards and resets the scroll position before the item lists are
        // refilled and reused.
        ResetPopupUI();
        // Apply Information
        InitNoticeItemInfos();

        // Reset Close Button
        closeButton.SetActive(false);
        // PlayCardDraw has already run up to its first yield, so Update cannot see a cleared flag
        // before this line sets it.
        _isAnimating = true;
    }

    /// <summary> 전달받은 정보를 바탕으로 각 Item에 해당하는 정보로 갱신 </summary>
    private void InitNoticeItemInfos()
    {
        // Get Target Objects
        List<Quest> refQuests = QuestManager.Instance.JustDrawedQuests;
        // Only happening cases flagged UseNoticePopup get a card; the null-conditional leaves the
        // list null when the manager has none.
        List<HappeningCase> refHpnCases = HappeningCaseManager.Instance.JustDrawedHpnCases?.
            FindAll(x => x.UseNoticePopup == true);
        if (refQuests != null)
        {
            // Quests appear highest grade first; happenings appear fewest remaining turns first.
            refQuests = refQuests.OrderByDescending(x => x.QuestGrade).ToList();
        }    
        if (refHpnCases != null)
        {
            refHpnCases = refHpnCases.OrderBy(x => x.RemainedTurn).ToList();
        }

        // Update Quest Item State
        if (refQuests != null)
        {
            // 초과하는 만큼 추가로 생성
            int surplusNum = refQuests.Count - _questNoticeItems.Count;
            // Grows the pool by cloning item 0, e.g. five quests with three items adds two clones;
            // the pool never shrinks.
            if (surplusNum > 0)
            {
                for (int i = 0; i < surplusNum; i++)
                {
                    UIQuestNoticeItem newNoticeItem = Instantiate(_questNoticeItems[0]);
                    // SetParent keeps the world transform by default, so the local scale is set
                    // again on the next line to match the existing cards.
                    newNoticeItem.transform.SetParent(_grid_items.transform);
                    newNoticeItem.transform.localScale = Vector3.one * _scale;
                    _questNoticeItems.Add(newNoticeItem);
                }
            }

            // 계산 보정 후에 UI 정보 갱신 및 지정 연출 수행
            for (int i = 0; i < _questNoticeItems.Count; i++)
            {
                // 초과되는 부분은 잠금
                if (i >= refQuests.Count)
                {
                    // Pool items past the drawn count are renamed and hidden so that they stay out
                    // of the layout.
                    _questNoticeItems[i].name = $"1Q_99_notUse";
                    _questNoticeItems[i].gameObject.SetActive(false);
                }
                else
                {
                    // Name을 확인 쉽게 수정
                    _questNoticeItems[i].name = $"1Q_{i:D2}_{refQuests[i].UName}";
                    // Position Set
                    Vector3 tPos = GetTargetPosition(i, refQuests.Count);
                    // Apply Info
                    _questNoticeItems[i].ReflectQuestInfo(refQuests[i], tPos);
                }
            }
        }
        else
        {
            // Nothing was drawn for this kind, so no item of it may stay visible.
            foreach (var item in _questNoticeItems)
            {
                item.gameObject.SetActive(false);
            }
        }

        if (refHpnCases != null)
        {
            // 초과하는 만큼 추가로 생성
            int surplusNum = refHpnCases.Count - _hpnNoticeItems.Count;
            if (surplusNum > 0)
            {
                for (int i = 0; i < surplusNum; i++)
                {
                    UIHappeningNoticeItem newNoticeItem = Instantiate(_hpnNoticeItems[0]);
                    newNoticeItem.transform.SetParent(_grid_items.transform);
                    newNoticeItem.transform.localScale = Vector3.one * _scale;
                    _hpnNoticeItems.Add(newNoticeItem);
                }
            }

            // 계산 보정 후에 UI 정보 갱신 및 지정 연출 수행
            for (int i = 0; i < _hpnNoticeItems.Count; i++)
            {
                // 초과되는 부분은 잠금
                if (i >= refHpnCases.Count)
                {
                    _hpnNoticeItems[i].name = $"2H_99_notUse";
                    _hpnNoticeItems[i].gameObject.SetActive(false);
                }
                else
                {
                    // Name을 확인 쉽게 수정
                    _hpnNoticeItems[i].name = $"2H_{i:D2}_{refHpnCases[i].UName}";
                    // Position Setting
                    Vector3 tPos = GetTargetPosition(i, refHpnCases.Count);
                    _hpnNoticeItems[i].ReflectHpnCaseInfo(refHpnCases[i], tPos);
                }
            }
        }
        else
        {
            foreach (var item in _hpnNoticeItems)
            {
                item.gameObject.SetActive(false);
            }
        }

        // A null source list counts as zero cards.
        _listItemCount[(int)StageEventType.QUEST] = refQuests == null ? 0 : refQuests.Count;
        _listItemCount[(int)StageEventType.HAPPENING] = refHpnCases == null ? 0 : refHpnCases.Count;

        // With both kinds present the quest page plays first; otherwise the page that has cards
        // plays, and with no cards at all the happening page plays with zero items.
        if (_listItemCount[(int)StageEventType.QUEST] != 0 && _listItemCount[(int)StageEventType.HAPPENING] != 0)
        {
            _needToGoNext = true;
        }

        // Start
        StartCoroutine(PlayCardDraw(_listItemCount[(int)StageEventType.QUEST] != 0));
    }

    /// <summary>
    /// Second page: hides the quest cards and replays the reveal for the happening items already
    /// filled by InitNoticeItemInfos.
    /// </summary>
    private void ShowNextInfo()
    {
        foreach (var item in _questNoticeItems)
        {
            item.gameObject.SetActive(false);
        }

        StartCoroutine(PlayCardDraw(false));
    }

    /// <summary>
    /// Reveals the first _listItemCount cards of one page 0.1 s apart, then shows the close button
    /// 0.3 s later; e.g. four quests take 0.4 + 0.3 = 0.7 s.
    /// </summary>
    IEnumerator PlayCardDraw(bool isQuest)
    {
        // Disable OK Button
        closeButton.SetActive(false);
        // Disable Mouse Scrolling
        _cardScrollView.enabled = false;

        if (isQuest)
        {
            SoundManager.Instance.PlaySoundByName("sfx_window_questnotice");

            // Cards are activated in list order, so the sort order from InitNoticeItemInfos is
            // also the reveal order.
            for (int i = 0; i < _listItemCount[(int)StageEventType.QUEST]; i++)
            {
                _questNoticeItems[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            SoundManager.Instance.PlaySoundByName("sfx_window_hpnnotice");

            for (int i = 0; i < _listItemCount[(int)StageEventType.HAPPENING]; i++)
            {
                _hpnNoticeItems[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Show OK Button
        yield return new WaitForSeconds(0.3f);
        closeButton.SetActive(true);

        // Clearing this lets Update pass navigation input to the scroll view again.
        _isAnimating = false;

        // Handle Card Scroll View - When there are over 3 cards
        SetCardScrollView(isQuest ? _listItemCount[(int)StageEventType.QUEST] : _listItemCount[(int)StageEventType.HAPPENING]);
    }

    /// <summary>
    /// 생성된 카드 정보에 맞추어 카드 뷰 활성 및 비활성처리 
    /// </summary>
    private void SetCardScrollView(int cardCount)
    {
        // Three cards fit centred without scrolling, matching the threshold in GetTargetPosition.
        if (cardCount > 3)
        {
            _cardScrollView.enabled = true;
        }
        else
        {
            _cardScrollView.enabled = false;
        }
        // Resetting the clip offset and the panel position together returns the view to its first
        // card.
        _cardScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        _cardScrollView.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Turns off scrolling, rewinds the view and hides every pooled card before a new turn is
    /// shown.
    /// </summary>
    private void ResetPopupUI()
    {
        _cardScrollView.enabled = false;
        _cardScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        _cardScrollView.transform.localPosition = Vector3.zero;

        foreach (var item in _questNoticeItems)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in _hpnNoticeItems)
        {
            item.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Reads input only when the page allows scrolling and the reveal animation has ended.
        if (_cardScrollView.enabled == false || _isAnimating)
        {
            return;
        }

        Vector2 rightStickInputValue
            = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").ReadValue<Vector2>();
        if (rightStickInputValue.x != 0)
        {
            // Only the horizontal part of the UI Navigate vector is used, scaled by 0.1 as the
            // scroll amount.
            _cardScrollView.Scroll(rightStickInputValue.x * 0.1f);
        }
    }
}
