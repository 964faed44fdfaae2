/*
 * Holds the selection state and event type of one timeline-cell event slot. Select, Reserve and
 * FirmUpUsing each record the event's type and then set a state through ChangeState: Select and
 * Reserve both give Disabled, and FirmUpUsing gives Using. SetState firms up Weather, HpnCase and
 * HpnItem events and leaves the item unchanged for any other type.
 */
using UnityEngine;

public class TimelineCellEventItem : MonoBehaviour {
	#region data member
	private CommonUIState _eventItemState;
	private TlcEventType _eventType;

	public CommonUIState EventItemState { get { return _eventItemState; } }
	public TlcEventType EventType { get { return _eventType; } }

	#endregion
	private void ChangeState(CommonUIState targetState, bool refreshUI) {
		_eventItemState = targetState;
	}

	public void Select(TlcEventInfo eventInfo, bool refreshUI) {
		_eventType = eventInfo.eventType;
		ChangeState(CommonUIState.Disabled, refreshUI);
	}

	public void Reserve(TlcEventInfo eventInfo, bool refreshUI) {
		_eventType = eventInfo.eventType;
		ChangeState(CommonUIState.Disabled, refreshUI);
	}

	public void FirmUpUsing(TlcEventInfo eventInfo, bool refreshUI) {
		_eventType = eventInfo.eventType;
		ChangeState(CommonUIState.Using, refreshUI);
	}

	public void SetState(TlcEventInfo eventInfo, bool refreshUI) {
		switch (eventInfo.eventType) {
		case TlcEventType.Weather:
			FirmUpUsing(eventInfo, refreshUI);
			break;
		case TlcEventType.HpnCase:
			FirmUpUsing(eventInfo, refreshUI);
			break;
		case TlcEventType.HpnItem:
			FirmUpUsing(eventInfo, refreshUI);
			break;
		}
	}
}
