/*
 * Holds the happening cards spawned under an NGUI grid, in creation order in _items. Each created
 * card gets a callback that removes it from _items and re-runs RepositionCardGrid. That method
 * lays out the grid and rebinds key navigation. It then starts a staggered draw animation and
 * resizes the skill card list for the phase. The other methods enable, update, hover or locate
 * cards by walking _items and mostly skip cards without a case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHappeningCardList : MonoBehaviour
{
    public GameObject _hpnCardObject;
    public UIGrid grid;

    [SerializeField] UITweener _twPos;

    public List<UIHappeningCard> Items => _items;
    private List<UIHappeningCard> _items = new List<UIHappeningCard>();

    /// <summary>
    /// Grid children that exist before any spawn are hidden; they are not added to _items.
    /// </summary>
    private void Awake()
    {
        var cnt = grid.transform.childCount;
        for (var i = 0; i < cnt; ++i)
        {
            grid.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The card starts at local y 200 until grid.Reposition places it.
    /// </summary>
    public GameObject CreateHpnCardObj()
    {
        Transform hpnCardTr = UILoader.Spawn(_hpnCardObject);
        hpnCardTr.transform.SetParent(grid.transform);
        hpnCardTr.transform.SetAsLastSibling();
        hpnCardTr.transform.localScale = Vector3.one;
        hpnCardTr.transform.localPosition = new Vector3(0f, 200f, 0f);
        hpnCardTr.transform.localRotation = Quaternion.identity;

        UIHappeningCard hpnCard = hpnCardTr.GetComponent<UIHappeningCard>();
        _items.Add(hpnCard);

        // The closure captures this card, so only that card is removed from _items when it fires.
        hpnCard.SetCallback(() => 
        {
            _items.Remove(hpnCard);
            this.RepositionCardGrid();
        });
        return hpnCardTr.gameObject;
    }

    public void RepositionCardGrid(PhaseType currentPhaseType = PhaseType.None)
    {
        grid.Reposition();
        this.SetButtonsKeyNavigation();
        // Each call starts a new coroutine; cards already marked WasPlayed are skipped.
        StartCoroutine(PlayCardDraw());

        StageView.Instance.skillCardListForMoveAndBattle.ResizeSkillsByPhase(currentPhaseType);
    }

    private IEnumerator PlayCardDraw()
    {
        // Iterates a copy because the removal callback can change _items during the waits.
        foreach (var card in new List<UIHappeningCard>(_items))
        {
            // A card cleared (and despawned) while this draw waits is no longer in _items.
            if (!card.WasPlayed && _items.Contains(card))
            {
                card.PlayCardDraw(true);
                // Cards draw 0.07 seconds apart, so five new cards take about 0.35 seconds.
                yield return new WaitForSeconds(0.07f);
            }
        }
    }

    public void EnableHpnCards(bool doEnable)
    {
        foreach (var card in _items)
        {
            if (card.RefHpnCase != null)
            {
                card.hpnCardButton.isEnabled = doEnable;
                card.ActivateCard(doEnable);
            }
        }
    }

    public void UpdateHpnCardsUIState()
    {
        foreach(var hpnCard in _items)
        {
            if(hpnCard.RefHpnCase != null)
            {
                hpnCard.UpdateCardUI();
            }
        }
    }

    // NOTE: this. loading logic was added exceptionally.
    public void ClearHpnCardsWhenQuickLoad()
    {
        // Runs backwards so that, if clearing a card removes it from _items, the remaining indices
        // stay valid.
        for (int i = _items.Count - 1; i >= 0; i--)
        {
            _items[i].ClearHpnCase();
        }
    }

    public void HoverHpnCardButton(HappeningCase hpnCase)
    {
        foreach (var card in _items)
        {
            // Cards without a case are skipped.
            if (card.RefHpnCase != null && card.RefHpnCase.UName == hpnCase.UName)
            {
                UICamera.hoveredObject = card.gameObject;
                break;
            }
        }
    }

    public void HoverHpnCardButtonByIndex(int targetIndex)
    {
        // Indexes at or beyond the count are ignored.
        if (targetIndex < _items.Count)
        {
            UICamera.hoveredObject = _items[targetIndex].gameObject;
        }
    }

    public void SetPositionByDecisionPopup(bool isOpen)
    {
    }

    private void SetButtonsKeyNavigation()
    {
        for (var i = 0; i < _items.Count; ++i)
        {
            // Every card gets the first move skill card as its navigation target, so the skill
            // list must hold at least one card.
            _items[i].SetKeyNavigation(_items[i].gameObject, StageView.Instance.skillCardListForMoveAndBattle.MoveSkillCards[0].gameObject);
        }
    }

    public GameObject GetFirstActivatedCardObj()
    {
        if (_items.Count == 0)
        {
            return null;
        }

        // NOTE: 맨 첫번째 카드는 숨겨져 있을 수 있기 때문에 첫번째로 보이는 카드를 가져온다.
        var firstIndex = 0;
        // If no card is NORMAL or RESERVED, index 0 is still returned.
        for (var j = 0; j < _items.Count; ++j)
        {
            if (_items[j].CurState == HpnCaseState.NORMAL
                || _items[j].CurState == HpnCaseState.RESERVED)
            {
                firstIndex = j;
                break;
            }
        }

        return _items[firstIndex].hpnCardButton.gameObject;
    }

    /// <summary>
    /// Counts cards whose case is neither expired nor coped, and excludes NORMAL cards whose object
    /// is inactive.
    /// </summary>
    private int GetActiveItemCounts()
    {
        var activeCount = 0;
        foreach (var item in _items)
        {
            HappeningCase hpnCase = item.RefHpnCase;
            if (hpnCase == null)
            {
                continue;
            }

            if (hpnCase.State == HpnCaseState.EXPIRED
                || hpnCase.State == HpnCaseState.COPED)
            {
                continue;
            }

            if (hpnCase.State == HpnCaseState.NORMAL && item.gameObject.activeSelf == false)
            {
                continue;
            }

            ++activeCount;
        }
        return activeCount;
    }

    public float GetListWidthByPhase(float hpnCardScale)
    {
        // childCount includes the hidden children from Awake. For example, 4 children, scale 0.8
        // and cellWidth 300 give 0.8 × 3 × 300 = 720.
        return hpnCardScale * (grid.transform.childCount - 1) * grid.cellWidth;
    }

    public void SetListScaleAndPos(float fScale, float posX)
    {
        float tweenTimeToDuration = 0.1f;
        // Scale and x position tween together over 0.1 seconds.
        TweenScale.Begin(grid.gameObject, tweenTimeToDuration, Vector3.one * fScale);
        TweenPosition.Begin(grid.gameObject, tweenTimeToDuration, new Vector3(posX, 0f, 0f));
    }

    /// <summary>
    /// Returns a world position, or the zero vector when no card matches, which cannot be told
    /// apart from a card at the origin.
    /// </summary>
    public Vector3 GetHpnCardPos(string hpnName)
    {
        Vector3 resultPos = new Vector3(0, 0, 0);
        foreach (var card in _items)
        {
            if (card == null)
            {
                continue;
            }
            if (card.RefHpnCase != null && card.RefHpnCase.UName == hpnName)
            {
                resultPos = card.transform.position; break;
            }
        }
        return resultPos;
    }
}
