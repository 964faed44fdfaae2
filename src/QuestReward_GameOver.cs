using UnityEngine;

/// <summary>
/// FAILED_GameOver용
/// </summary>
public class QuestReward_GameOver : QuestReward
{
    public override void ExecuteQuestReward()
	{
        //사라짐 퀘스트가 안 넘어감 - 퀘스트 결과/ 게임 오버가 중첩되어 보이는 부분 바림 : 게임 오버 켜지도록 수정
        if (_state != QuestRewardState.Ready) return;

        // Marked Done before the popup opens so the popup cannot trigger it a second time.
        _state = QuestRewardState.Done;

        UnityEngine.Debug.Log("#게임오버 팝업: 퀘스트 실패 게임 오버 - QuestReward GameOver");
        GameOverPopup.Instance.ShowWhenQuestFails(_refQuest);
    }
}
