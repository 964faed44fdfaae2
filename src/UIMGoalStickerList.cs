/*
 * Lays out reward stickers grouped by goal state and places the rank threshold markers.
 * InitMGoalStickers totals the reward counts per state and fills stickers left to right in enum
 * order, hiding the rest. InitRankLines places each rank marker at the boundary after the number
 * of stickers that rank requires, and it writes the tooltips. Other code can then reveal stickers
 * one at a time through HideAllStickers and SetStickerActiveByIndex.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMGoalStickerList : MonoBehaviour
{
    [SerializeField] UIGrid _grid;
    [SerializeField] GameObject[] _objLineRanks;
    [SerializeField] UIShowToolip[] _rankTooltips;

    [SerializeField] List<UIMGoalSticker> _mGoalStickers;
    public List<UIMGoalSticker> MGoalStickers { get {return _mGoalStickers;} }

    

    public void InitMGoalStickerList()
    {
        InitMGoalStickers();
        InitRankLines();
    }

    // InitMGoalStickers
    private void InitMGoalStickers()
    {
        List<MonthlyGoal> monGoalLists = IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo.CurMonGoals : RecordDataManager.Instance.CurThemeInfo.CurMonGoals;

        // Bucket i holds the total RewardNum of goals whose state value is i+1. For example, two
        // goals of state 2 with rewards 1 and 2 put 3 into bucket 1.
        int[] countOfMGoalEachState = new int[8];
        for (int i = 0; i < countOfMGoalEachState.Length; ++i)
        {
            countOfMGoalEachState[i] = monGoalLists.FindAll((x) => (int)x.CurUImGoalState == i + 1)?.Sum(y => y.RewardNum) ?? 0;
        }

        // index에 맞게끔 ACTIVE 활성화(GenericIcon 순서대로 왼쪽부터 0) 
        // 0은 hide니 1부터 탐색하여 스티커 출력
        
        int index = 0;
        for (int i = 0; i < countOfMGoalEachState.Length; ++i)
        {
            // 스티커를 찍을게 없으면 Continue
            if (countOfMGoalEachState[i] == 0)
                continue;

            for (int j = 0; j < countOfMGoalEachState[i]; ++j)
            {
                // Stickers fill sequentially from a running index, so the reward total must not
                // exceed the sticker count. With bucket 0 = 2 and bucket 1 = 3, slots 0-1 get
                // state 1, slots 2-4 get state 2, and the index ends at 5.
                _mGoalStickers[j + index].InitSticker((UIMgState)(i + 1));
            }

            index += countOfMGoalEachState[i];
        }

        // 나머지는 hide 처리
        if (index < _mGoalStickers.Count)
        {
            for (int i = index; i < _mGoalStickers.Count; ++i)
            {
                _mGoalStickers[i].InitSticker(UIMgState.HIDE);
            }
        }

        // The grid lays out again after the sprite and visibility changes.
        _grid.Reposition();
    }

    public void HideAllStickers()
	{
        foreach (UIMGoalSticker sticker in _mGoalStickers)
        {
		    sticker.Set(false);
        }
	}

    /// <summary>
    /// The index must fall within the sticker list, and the call returns that sticker's stored
    /// state.
    /// </summary>
    public UIMgState SetStickerActiveByIndex(int nIndex, bool isActive, bool mTween = false)
	{
        return _mGoalStickers[nIndex].Set(isActive, mTween);
	}

    private void InitRankLines()
    {
        // The ranks array must hold an entry for each marker and at least three for the tooltips,
        // which read index 0 as B, 1 as A and 2 as S.
        int[] ranks = IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo.CritRanks : RecordDataManager.Instance.CurThemeInfo.CritRanks;

        // 각 선별 아이콘 포지션 선정
        for (int i = 0; i < _objLineRanks.Length; ++i)
        {
            (float, float) tuplePosOfMGRank = CalculatePositionForRankLies(ranks[i]);
            _objLineRanks[i].transform.localPosition = new Vector3(tuplePosOfMGRank.Item1, tuplePosOfMGRank.Item2, 0f);
        }

        // 각 선별 툴팁 기준 텍스트 입력
        _rankTooltips[0].tooltipDesc = UITextReplacer.ReplaceToRichText(string.Format("{0}: {1}", Localization.Get("tooltip_mGoalNumRankB"), ranks[0]), false);
        _rankTooltips[1].tooltipDesc = UITextReplacer.ReplaceToRichText(string.Format("{0}: {1}", Localization.Get("tooltip_mGoalNumRankA"), ranks[1]), false);
        _rankTooltips[2].tooltipDesc = UITextReplacer.ReplaceToRichText(string.Format("{0}: {1}", Localization.Get("tooltip_mGoalNumRankS"), ranks[2]), false);
    }

    /// <summary>
    /// Markers sit on sticker cell edges and wrap after 10 onto a second row one cell height lower.
    /// If the first sticker is at x 30 with a cell width of 40, the start is 10. A count of 7 then
    /// gives (290, 0), and a count of 12 gives (90, -cellHeight).
    /// </summary>
    private (float, float) CalculatePositionForRankLies(int count)
    {
        float cellWidth = _grid.cellWidth;
        float cellHeight = _grid.cellHeight;

        float startPosX = _mGoalStickers[0].gameObject.transform.localPosition.x - cellWidth * 0.5f;

        if (count < 10)
        {
            // x = 첫 스티커 x + cellWidth * count, y = cellHeight * 0
            return (startPosX + cellWidth * count, 0);
        }

        return (startPosX + cellWidth * (count - 10), -cellHeight);
    }

    private bool IsFreeMode 
    { 
        get 
        {
            ViewType curType = ViewLoader.Instance.CurrentViewType;
            switch (curType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    return true;
                default:
                    return false;
            }
        }
    }
}
