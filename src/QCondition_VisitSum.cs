/*
 * Counts visits to the quest's camp, or to any camp for INN quests, and succeeds once the count
 * reaches the fixed target taken from the success parameter. Only the count is saved, and an
 * unfinished quest fails at judgement.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////////////////
/// QCondition_VisitSum
/// 
public class QCondition_VisitSum : QuestCondition
{
    private string _paramSforDesc = "";
    private int _criterion;
    private int _curVisitorNum;

    //// Override /////////////////////////////////////////////////////////////////////////////////
    public override string ParamSforDesc => _paramSforDesc;
    public override string RefProgressInfo => $"{_curVisitorNum}/{_criterion}";
    public override string ParamForCheck => _curVisitorNum.ToString();

	public override void Init(Quest refQuest)
	{
        base.Init(refQuest);
        _paramSforDesc = _orgParam_success;

        // A target that does not parse becomes 0, which the first counted visitor meets.
        int.TryParse(_orgParam_success, out _criterion);
        _curVisitorNum = 0;
    }

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
        // Init re-reads the target and sets the count to 0, and the saved count then overwrites
        // it.
        Init(refQuest);
        int.TryParse(saveInfo.paramForCheck, out _curVisitorNum);
    }

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        //### 1. 참여자 조건 체크
        //
        if (refObjParam.GetType() != typeof(CharacterInStage)) return QuestDoneType.NOT_YET;
        //
        CharacterInStage curChar = (CharacterInStage)refObjParam;

        // Characters with the WANNA_BUY_AE stay type are skipped. The event name is not checked at
        // all.
        if (curChar.NoStayType == NoStayType.WANNA_BUY_AE) return QuestDoneType.NOT_YET;//활력소: 가공식품 스테이지에서 방문퀘스트 안 넘어가게 제외시킴 

        //### 2. 진행도 조건 체크
        //
        if (_refQuest.Camp == CampType.INN)
        {
            _curVisitorNum++;
        }
        else if (_refQuest.Camp == curChar.Camp)
        {
            _curVisitorNum++;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }

        //### 3. 결과 체크
        //
        if (_criterion <= _curVisitorNum) return QuestDoneType.SUCCESS;
        else return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET) return QuestDoneType.FAILED;//여유가 없으면 바로 실패 ! 

        else return curDoneType;
    }
}
