/*
 * Fills a text log for a quest or a happening case and shows its result effects once it is
 * finished. A completed quest gets its result text and rewards appended. A coped happening gets
 * its chosen item's title, plus that item's result text and effects when the item is done. The
 * table is repositioned after each update.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMenuEventDescLog : MonoBehaviour
{
    private List<StageMenuEventsListItem> _listItems = new List<StageMenuEventsListItem>();

    [SerializeField]
    private UITable _tableLogs;

    [SerializeField]
    private UILabel _textLog;

    [SerializeField]
    private UIHappeningEffectGroup _resultEffectGroup;

    void Awake()
    {
    }

    public void SetEventLog(Quest quest)
    {
        _textLog.text = quest.L10N_Desc;

        _resultEffectGroup.gameObject.SetActive(false);
        // For a DONE quest with description "A" and result "B", the log reads "A", a blank line,
        // then "> B".
        if (quest.State == QuestState.DONE)
        {
            string questState = quest.StrResultDesc;
            _textLog.text += $"\n\n> {questState}";

            _resultEffectGroup.gameObject.SetActive(true);
            _resultEffectGroup.SetQuestReward(quest);
        }

        _tableLogs.Reposition();
    }

    public void SetEventLog(HappeningCase hpnCase)
    {
        _textLog.text = hpnCase.L10N_DecisionDesc;

        _resultEffectGroup.gameObject.SetActive(false);
        if (hpnCase.State == HpnCaseState.COPED)
        {
            // A non-null item is still in progress, so only its title is shown, without result
            // text or effects.
            HappeningItem resultItem = hpnCase.CurProgressingItem;
            if (resultItem != null)
            {
                _textLog.text += $"\n\n> {resultItem.L10N_ButtonTitle}";
            }
            else
            {
                //마무리된 아이템 다시 받기
                resultItem = hpnCase.CurDoneCopedItem;
                _textLog.text += $"\n\n> {resultItem.L10N_ButtonTitle}";
                _textLog.text += $"\n\n> {resultItem.L10N_ResultDesc}";

                _resultEffectGroup.gameObject.SetActive(true);
                _resultEffectGroup.SetHappeningEffect(resultItem, true);
            }
        }

        // These markers are stripped only on the happening path; quest text keeps them.
        _textLog.text = _textLog.text.Replace("<d>", "");
        _textLog.text = _textLog.text.Replace("</>", "");

        _tableLogs.Reposition();
    }
}
