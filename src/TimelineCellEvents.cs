/*
 * Keeps the list of event infos attached to one timeline cell. AddTlcEvent appends and then calls
 * SortTlcEventInfos, RemoveTlcEvent drops one equal entry only if present, and ResetTlcEvents
 * empties the list. The getter hands out the live list, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimelineCellEvents : MonoBehaviour {
	#region public data member
	public List<TlcEventInfo> TlcEventInfos { get { return _tlcEventInfos; } }
	#endregion

	#region private data member
	// this list is used for TLCellEvent Calculation
	private List<TlcEventInfo> _tlcEventInfos = new List<TlcEventInfo>();
	#endregion

	private void Awake() {
	}

	public void AddTlcEvent(TlcEventInfo eventInfo) {
		_tlcEventInfos.Add(eventInfo);
		SortTlcEventInfos();
	}

	public void RemoveTlcEvent(TlcEventInfo eventInfo) {
		if (_tlcEventInfos.Contains(eventInfo)) {
			_tlcEventInfos.Remove(eventInfo);
		}
	}

	public void ResetTlcEvents() {
		_tlcEventInfos.Clear();
	}

	public void SortTlcEventInfos() {
	}
}
