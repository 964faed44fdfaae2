/*
 * Fills a quest notice through the base's SetQuestInfo, then slides it in from local x 1800 to the
 * given position with its position tween.
 */
using UnityEngine;

public class UIQuestNoticeItem : UIQuestCardBase
{
    [SerializeField] TweenPosition _twPos;

    public void ReflectQuestInfo(Quest refQuest, Vector3 targetPos)
    {
        SetQuestInfo(refQuest);

        transform.localPosition = new Vector3(1800f, 0f, 0f);
        _twPos.from = transform.localPosition;
        _twPos.to = targetPos;
        _twPos.ResetToBeginning();
        _twPos.PlayForward();
    }
}
