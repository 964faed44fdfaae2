/*
 * Grants tokens once. The camp comes from the reward type rather than value02, and the amount is
 * fixed when Init runs.
 */
using System;
using UnityEngine;

/// <summary>
/// TOKEN_MOU, TOKEN_SEA, TOKEN_ALL, TOKEN_FM용
/// </summary>
public class QuestReward_Tokens : QuestReward
{
    /// <summary>
    /// Replaces the base Init without calling it, so value02 and InitResultValue play no part here.
    /// </summary>
    public override QuestReward Init(QuestRewardData baseData, Quest refQuest)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _qRewardType = baseData.qRewardType;
        _value01 = baseData.value01;
        _value02 = baseData.value02;
        _iconName = baseData.icon;
        _descForToolTip = baseData.descForToolTip;

        //
        _state = QuestRewardState.Ready;
        _refQuest = refQuest;

        switch (_qRewardType)
        {
            case QuestRewardType.TOKEN_MOU: _targetCamp = CampType.MOUNTAIN; break;
            case QuestRewardType.TOKEN_SEA: _targetCamp = CampType.SEASIDE; break;
            case QuestRewardType.TOKEN_ALL: _targetCamp = CampType.INN; break;
            case QuestRewardType.TOKEN_FM:
            // TOKEN_FM and any unlisted type target ALL_OnlyForSpawn.
            default: _targetCamp = CampType.ALL_OnlyForSpawn; break;
        }

        SetRewardValue();
        
        return this;
    }

	private void SetRewardValue()
	{
        //가독성과 유지 보수를 위해 Token 형별로 분류.
		switch (_qRewardType)
		{
            case QuestRewardType.TOKEN_FM:
                // Outside free mode the amount stays 0.
                if (!StageView.Instance.IsFreeMode) { Debug.Log("Only Avaiable On Freemode"); return; }

                //난이도에 따라 분기 + 셋 파라미터를 쓰는 형태.
                var splittedValues = _value01.Split(DIConstants.SeparatorChar);
                // With several parts the amount depends on difficulty. With parts 10, 20 and 30,
                // EASY gets 10, NORMAL 20 and HARD 30; any unlisted difficulty uses the first
                // part.
                if (splittedValues.Length > 1)//3개 파라미터가 온 경우
				{
                    switch (FM_StageManager.Instance.Difficulty)
                    {
                        case DifficultyType.HARD:   int.TryParse(splittedValues[2], out _resultParam); break;
                        case DifficultyType.NORMAL: int.TryParse(splittedValues[1], out _resultParam); break;
                        case DifficultyType.EASY:
                        default:                    int.TryParse(splittedValues[0], out _resultParam); break;
                    }
				}
                else//1개 파라미터만 오는 경우(안정성)
				{
                    // A single part applies at every difficulty.
                    int.TryParse(splittedValues[0], out _resultParam);
                }
                break;
            default://구모드
                // Other token types take value01 whole; a non-numeric value gives 0.
                int.TryParse(_value01, out _resultParam);
                break;
        }
	}

	public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        // This is the same _resultParam that QuestResultParam shows.
        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(_resultParam, _targetCamp);

        _state = QuestRewardState.Done;
    }
}
