/*
 * Keeps the list of returning-worker infos for one timeline cell. Adding appends and then calls
 * SortTlcWispInfos, removing drops one equal entry if present, and reset clears them all. Callers
 * get the live list, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimelineCellReturnWorkers : MonoBehaviour {
	#region public data member
	public List<TlcWorkerInfo> TlcWispInfos { get { return _tlcWispInfos; } }
	#endregion

	#region private data member
	// this list is used for cell calculation
	private List<TlcWorkerInfo> _tlcWispInfos = new List<TlcWorkerInfo>();
	#endregion

	private void Awake() {
	}

	public void AddTlcReturnWisp(TlcWorkerInfo eventInfo) {
		_tlcWispInfos.Add(eventInfo);
		SortTlcWispInfos();
	}

	public void RemoveTlcReturnWisp(TlcWorkerInfo eventInfo) {
		if (_tlcWispInfos.Contains(eventInfo)) {
			_tlcWispInfos.Remove(eventInfo);
		}
	}

	public void ResetTlcReturnWisps() {
		_tlcWispInfos.Clear();
	}

	public void SortTlcWispInfos() {
	}
}
