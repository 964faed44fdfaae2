/*
 * Spawns toast messages under the popup layer and places each one by how many are live. The static
 * list is shared by all toasts: Show adds each new toast, and OnFinished removes and despawns it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Toast messages stacked downward from y 400, 140 units apart.
/// </summary>
public class CommonToastMsg : UIMecanimEffect
{
	#region Property
	public TMP_Text msgLabel;
	#endregion

	#region Public
	private static List<CommonToastMsg> _msgs = new List<CommonToastMsg>();
	private static readonly int defaultPrintY = 400;
	private static readonly int spaceY = -140;

	public static void Show(ToastMsgType type, string msg)
	{
		// Once more than 10 toasts are showing, new ones are dropped silently.
		if (_msgs.Count > 10)
			return;

		var instanceObj = UILoader.SpawnByPath("Prefabs/UI/ToolTips/CommonToastMsg");

		if (instanceObj == null)
			return;

		instanceObj.SetParent(PopupLayer.Instance.transform);
		// For example, with two toasts live the new one goes to y 400 + (-140 × 2) = 120. Live
		// toasts never move, so a toast can land on one still showing.
		instanceObj.localPosition = new Vector3(0, defaultPrintY + spaceY * _msgs.Count, 0);
		instanceObj.localScale = Vector3.one;

		CommonToastMsg instanceComponent = instanceObj.GetComponent<CommonToastMsg>();
		_msgs.Add(instanceComponent);

		instanceComponent.SetContents(type, msg);
	}

	private void SetContents(ToastMsgType type, string descText)
	{
		msgLabel.text = descText;

		if (type == ToastMsgType.Default)
		{
			SoundManager.Instance.PlaySoundByName("sfx_toast_default");
		}
	}

	public override void OnFinished()
	{
		gameObject.SetActive(false);
		// This frees a slot, so the next toast is placed one step higher.
		_msgs.Remove(this);
		UILoader.Despawn(transform);
	}
	#endregion
}
