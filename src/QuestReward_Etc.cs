/*
 * Calls the method named after "(s)" in value01 on this reward through reflection and ignores its
 * result. A value without "(s)" is logged and leaves the reward Ready.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// ETC_Heal용
/// </summary>
public class QuestReward_Etc : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready) return;

        if (!_value01.Contains("(s)")) { Debug.Log("Error - Invalid value for etc hpn."); return; }

        var funcName = _value01.Substring("(s)".Length);
        var method = this.GetType().GetMethod(funcName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        method.Invoke(this, null);

        _state = QuestRewardState.Done;
    }
}
