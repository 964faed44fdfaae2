/*
 * Spawns an on-screen log message for a monthly goal result and stacks each new message one row
 * below the ones still showing. Show loads the prefab under the popup layer and places it using
 * the count of live messages in the static list. It then registers the message and fills its
 * labels. SetContents picks a localized heading and, for the two success kinds only, a sound.
 * OnFinished runs when the effect ends: it hides the object, removes it from the list and despawns
 * it, so later messages start higher again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGoalLogMsg : UIMecanimEffect
{
    /// <summary>
    /// Shared by every instance, this list holds the messages currently on screen, and its count
    /// picks the vertical slot for the next one.
    /// </summary>
    static List <MGoalLogMsg> _msgs = new List<MGoalLogMsg>();
    static float defaultPrintX = -1280f;
    static float defaultPrintY = 400f;
    static float spaceY = -100f;

    [SerializeField] UILabel _msgType;
    [SerializeField] UILabel _msgLabel;


    public static void Show(MGoalLogMsgType msgType, string refMonGoal)
	{
		var prefab = UILoader.SpawnByPath("Prefabs/UI/InGame/MGoalLogMsg");
		if (prefab == null) return;

		prefab.SetParent(PopupLayer.Instance.transform);
		// The slot is taken from the live count. With two messages showing, y = 400 + (-100 * 2) =
		// 200, at x -1280.
		prefab.localPosition = new Vector3(defaultPrintX, defaultPrintY + (spaceY * _msgs.Count), 0);
		prefab.localScale = Vector3.one;

        MGoalLogMsg uiMsg = prefab.GetComponent<MGoalLogMsg>();
        _msgs.Add(uiMsg);
		uiMsg.SetContents(msgType, refMonGoal);
	}

    void SetContents(MGoalLogMsgType msgType, string refMonGoal)
	{
        string typeStr = "";
        string soundName = "";

		// A type with no case leaves both strings empty, so the heading is blank and no sound
		// plays.
		switch (msgType)
		{
			case MGoalLogMsgType.SUCCESS:
                typeStr = Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS");
                soundName = "sfx_weeklyresult_quest_success";
				break;

			case MGoalLogMsgType.FAILED:
                typeStr = Localization.Get("STRSYS_UI_MGOAL_LOG_FAILED");
				break;

            case MGoalLogMsgType.SUCCESS_SOON:
                typeStr = Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS_SOON");
                soundName = "sfx_weeklyresult_quest_success";
                break;
            
            case MGoalLogMsgType.FAIL_SOON:
                typeStr = Localization.Get("STRSYS_UI_MGOAL_LOG_FAIL_SOON");
                break;

			default:
				break;
		}

        _msgType.text = typeStr;
        // The goal text is shown as given, with "!" appended.
        _msgLabel.text = refMonGoal + "!";

        // Only SUCCESS and SUCCESS_SOON set a sound name, so failure messages are silent.
        if (soundName != "")
            SoundManager.Instance.PlaySoundByName(soundName);
	}

    public override void OnFinished()
	{
		this.gameObject.SetActive(false);

        // Removing here keeps the count that Show reads equal to the number of messages still
        // visible.
        _msgs.Remove(this);

		UILoader.Despawn(this.transform);
		
	}
    
}
