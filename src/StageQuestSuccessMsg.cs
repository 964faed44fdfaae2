/*
 * Spawns quest-success banners on the popup layer and stacks them using a static list of live
 * banners: Show adds each new banner to the list, and OnFinished hides it, unregisters it and
 * despawns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageQuestSuccessMsg : UIMecanimEffect
{
	#region instance data member
	private static List<StageQuestSuccessMsg> _msgs = new List<StageQuestSuccessMsg>();
	#endregion

	#region public member
	[SerializeField]
	private UILabel msgLabel;

	private static float defaultPrintY = 480;
	private static float spaceY = -168;
	#endregion

	#region public method
	public static void Show(Quest quest) {
		Transform msg = UILoader.SpawnByPath("Prefabs/UI/InGame/StageQuestSuccessMsg");
		if(msg == null){ 
			return;
		}

		msg.SetParent(PopupLayer.Instance.transform);
		// The offset comes from the live count: with two banners showing, y = 480 + (-168 × 2) =
		// 144. Banners already placed keep their position when one leaves.
		msg.localPosition = new Vector3(0, defaultPrintY + (spaceY * _msgs.Count));		

		msg.localScale = Vector3.one;

		var successMsg = msg.GetComponent<StageQuestSuccessMsg>();
		_msgs.Add(successMsg);
		successMsg.SetContents(quest);


	}

	private void SetContents(Quest quest) {
		msgLabel.text = quest.L10N_Title + "!";
	}

	public override void OnFinished() {

		base.gameObject.SetActive(false);
		_msgs.Remove(this);
		UILoader.Despawn(this.transform);
	}
	#endregion
}
