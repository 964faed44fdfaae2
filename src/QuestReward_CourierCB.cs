using System;
using UnityEngine;

public class QuestReward_CourierCB : QuestReward
{
    private int _rewardNumber;
    private bool _needShowValue;
    public override bool NeedShowValue => _needShowValue;

    /// <summary>
    /// value02 1 or 3 means courier A and pays the full stock; other types start from a random
    /// 61–75% of it.
    /// </summary>
    protected override void InitResultValue()
    {
        base.InitResultValue();

        if (IsForCourierA) _rewardNumber = DefalutStockCount;
        else _rewardNumber = RefelctDelayed(DefalutStockCount);

        _resultParam = _rewardNumber;
        _needShowValue = true;
    }

	public override void ExecuteQuestReward()
	{//주: SORULUSSYS_RESULT_SUCCESS/ SORULUSSYS_RESULT_FAILED를 각 퀘스트 별 스크립트 끼워넣어 개별 내용 반영 처리. #TableData

        if (_state != QuestRewardState.Ready) return;

        // value02 1 or 2 means success; 3 or 4 means failure.
        if (IsForSuccess) ExecuteSuccess();
        else ExecuteFailed(IsForCourierA);

        _state = QuestRewardState.Done;
    }

    /// <summary>
    /// SUCCESS : 기본 보상 적용
    /// </summary>
    private void ExecuteSuccess()
    {
        FixResultParamAndAddStock(_rewardNumber);
    }

    /// <summary>
    /// FAILED : 조건부 보상 적용
    /// 단, CourierA에 한해서 보상 문구/ 보상 조건 변호가 있다.
    /// </summary>
    /// <param name="isForCourierA"></param>
    private void ExecuteFailed(bool isForCourierA)
    {
        // The quest's check action must be a QCondition_CourierCB, or this cast throws.
        var temp_Condition = (QCondition_CourierCB)_refQuest.CheckAction;

        if (isForCourierA)
        {
            if (temp_Condition.IsFailedByBattleAlive)
            {
                FixResultParamAndAddStock(_rewardNumber);
            }
            else if (temp_Condition.IsFailedByDelayed)
            {
                // A delayed courier A failure pays no stock and hands the failure back to the
                // condition instead.
                temp_Condition.ExecuteToFailedFirstQuestByDelayed();
            }
            else if (temp_Condition.IsFailedByDead) { }//pass
        }
        else
        {
            //B에는 문구/ 조건에 대한 변화가 없다.
            if (temp_Condition.IsFailedByBattleAlive)
            {
                FixResultParamAndAddStock(_rewardNumber);
            }
        }
    }

	/// <summary>
	/// Must run after the quest result is set, since courier A picks its amount and result text
	/// from QDoneType.
	/// </summary>
	public override void FixQuestRewardInfos()
	{
        var temp_Condition = (QCondition_CourierCB)_refQuest.CheckAction;
        var defalutReward_cached = DefalutStockCount;

        if (IsForCourierA)
        {
            if (_refQuest.QDoneType == QuestDoneType.SUCCESS) _rewardNumber = defalutReward_cached;
            else if (_refQuest.QDoneType == QuestDoneType.FAILED)
            {
                if (temp_Condition.IsFailedByBattleAlive)
                {
                    //사라짐 방지를 위해 추가한 로직: 

                    _refQuest.ChangedResultDesc_Failed("quest_courierA-chap_ResultFailedA");
                    // Example: base 10 at 76–80% gives 7 or 8, truncated.
                    _rewardNumber = ReflectBattleAlive(defalutReward_cached);
                    _needShowValue = true;
                }
                else if (temp_Condition.IsFailedByDelayed)
                {
                    //사라짐 방지를 위해 추가한 로직

                    _refQuest.ChangedResultDesc_Failed("quest_courierA-chap_ResultFailedB");
                    _needShowValue = false;
                }
                else if (temp_Condition.IsFailedByDead)
                {
                    _refQuest.ChangedResultDesc_Failed("quest_courierB-chap_ResultFailed");
                    _needShowValue = false;
                }
                else
                {
                    _needShowValue = false;
                }
            }
        }
        else
        {
            if (temp_Condition.IsFailedByBattleAlive)//배달부 <B> 기본 실패(지연, 사망) : 징수액 없음 // 전사 생존 시에만 징수액 (CourierA와 일치).
            {
                // For courier B this scales the already reduced amount again, e.g. 10 then 70%
                // then 80% gives 5.
                _rewardNumber = ReflectBattleAlive(_rewardNumber);
            }
        }
    }

    private void FixResultParamAndAddStock(int resultValue)
    {
        _resultParam = resultValue;
        InnManagerOnStage.Instance.AniseEventCon.StockUpContraband(resultValue);
    }

    private int ReflectBattleAlive(int baseRewardNum)
    {
        //guide: 정의 ~80%의 징수액이 반영, 최대치는 기본 ~80%

        int randomness = UnityEngine.Random.Range(76, 81);
        return (int)(baseRewardNum * randomness * 0.01f);
    }

    private int RefelctDelayed(int baseRewardNum)
    {
        //guide: 정의 ~75%의 징수액이 반영, 최대치는 기본가 ~75%

        int randomness = UnityEngine.Random.Range(61, 76);
        return (int)(baseRewardNum * randomness * 0.01f);
    }

    private bool IsForCourierA => ClearType == 1 || ClearType == 3;
    private bool IsForSuccess => ClearType == 1 || ClearType == 2;
    private int ClearType
    {//주: SmuggledMD의 성공/ 실패 여부를 성공- A, B 실패- C, D로 변환(인자)
        get
        {
            int.TryParse(_value02, out int param);
            if (param < 1 || param > 4)
            {
                Debug.Log("Invalid Value For QuestReward_CourierCB (value02)");
                // Bad values fall back to 1, which is courier A success.
                return 1;//임시로 1을 배포.
            }
            else return param;
        }
    }

    private int DefalutStockCount
    {//주: 기본 징수액 = 항목 등급 값
        get
        {
            // The stock count is the numeric value of the AniseOrderType grade; an invalid name
            // falls back to S and rewrites value01.
            if (!Enum.TryParse(_value01, out AniseOrderType tempGrade))
            {
                Debug.Log("Not Valid Parameter(value01) at " + _uName);
                tempGrade = AniseOrderType.S;
                _value01 = "S";
            }
            return (int)tempGrade;
        }
    }
}
