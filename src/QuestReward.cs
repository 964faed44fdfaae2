/*
 * Base quest reward. Init copies the table data, sets the state to Ready and resolves the target
 * camp from value02. Subclasses override ExecuteQuestReward to apply an effect; each checks for
 * Ready and then sets Done, so a reward applies only once. ConvertLowDataToValue lets a table
 * value name a method on the reward to call instead of holding a literal.
 */
using System;
using System.Reflection;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////////////////
/// QuestReward
/// 
public class QuestReward
{
    protected int _uid;
    protected string _uName;
    protected QuestRewardType _qRewardType;
    protected string _value01;
    protected string _value02;
    protected string _iconName;
    protected CampType _targetCamp;
    protected string _descForToolTip;
    protected int _resultParam;
    protected QuestRewardState _state;
    protected Quest _refQuest;

    public string IconName => _iconName;
    public string QuestResultParam => TextEffect.AddPlusSign(_resultParam);//위젯 띄우기 용 파라미터.
    public string L10N_DescForToolTip => Localization.Get(_descForToolTip);

    public virtual bool NeedShowValue => false;

    public virtual QuestReward Init(QuestRewardData baseData, Quest refQuest)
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
        // value02 may name a method through ConvertLowDataToValue. The result then maps "0", "1"
        // or "98" to a camp, and anything else to NONE.
        _targetCamp = ConvertForCamptype(ConvertLowDataToValue(_value02).convertedParam);
        InitResultValue();
        return this;
    }

	public virtual void FixQuestRewardInfos()
	{
        //보은 추격전(갈도-박해자) 퀘스트 보상 아이템 반영 위한 로직.
    }

    protected virtual void InitResultValue()
    {
        // A non-numeric value01 leaves _resultParam at 0.
        _ = int.TryParse(_value01, out _resultParam);
    }

    public virtual void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;//state 변환이 제대로 안되어있으면 보상을 받을 수 없다 !! 

        _state = QuestRewardState.Done;
    }

    public virtual void DefinesUndefinedCamp(CampType targetCamp)
    {
        _targetCamp = targetCamp;
        // Appends 'f' to the icon name for MOUNTAIN and 's' for any other camp. Calling this twice
        // appends twice.
        _iconName = _iconName + (targetCamp == CampType.MOUNTAIN ? 'f' : 's');
    }

    protected (string convertedParam, bool isConverted) ConvertLowDataToValue(string origin)
    {
        // Accepts only the reward's own value01 or value02 text; anything else returns (null,
        // false).
        if (origin != _value01 && origin != _value02) return (null, false);

        string tempValue = "";
        bool tempIsConverted = false;

        //양식: (s)"MethodName" //(s)호출

        if (origin.Contains("(s)"))
        {
            // Drops the first three characters, so "(s)" must be a prefix. The named instance
            // method, public or not, is called with no arguments and must return a string.
            var funcName = origin.Substring("(s)".Length);
            var method = this.GetType().GetMethod(funcName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            tempValue = (string)method.Invoke(this, null);
            tempIsConverted = true;
        }
        else
        {
            tempValue = origin;
        }

        return (tempValue, tempIsConverted);
    }

    protected CampType ConvertForCamptype(string origin)
    {
        switch (origin)
        {
            case "0": return CampType.MOUNTAIN;
            case "1": return CampType.SEASIDE;
            case "98": return CampType.ALL_OnlyForSpawn;
            default: return CampType.NONE;
        }
    }

    protected int CurTurn
    {
        //주: 자유모드에서는 주차 사용, 구모드에서는 Turn 사용.
        get
        {
            // Uses the turn count in the old mode and the week turn count in free mode.
            if (!StageView.Instance.IsFreeMode)
                return StageManager.Instance.TurnCount;
            else
                return FM_StageManager.Instance.TurnCountOnWeek;
        }
    }
}
