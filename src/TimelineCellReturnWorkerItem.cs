/*
 * Tracks one returning-worker item in a timeline cell and mirrors its state on a UI component on
 * the same object. Init must run first: it sets NORMAL and fetches the
 * UITimelineCellReturnWorkerItem that Select, Reserve, RefreshForNormal and Reset later tell to
 * redraw. Reset also clears eventName and sets NONE.
 */
using UnityEngine;

public class TimelineCellReturnWorkerItem : MonoBehaviour {
	public string eventName = "";

	private TlcWorkerState _tlcWispState;
	private UITimelineCellReturnWorkerItem _uiWispItem;

	public TlcWorkerState TlcWispState { get { return _tlcWispState; } }

	public void Init(WorkerType workerType) {
		_tlcWispState = TlcWorkerState.NORMAL;

		_uiWispItem = transform.GetComponent<UITimelineCellReturnWorkerItem>();
		_uiWispItem.Init(workerType);
	}

	public void Select() {
		_tlcWispState = TlcWorkerState.SELECTED;
		_uiWispItem.ReflectWispState();
	}

	public void Reserve() {
		_tlcWispState = TlcWorkerState.RESERVED;
		_uiWispItem.ReflectWispState();
	}

	public void RefreshForNormal() {
		_tlcWispState = TlcWorkerState.NORMAL;
		_uiWispItem.ReflectWispState();
	}

	public void Reset() {
		eventName = "";
		_tlcWispState = TlcWorkerState.NONE;
		_uiWispItem.ReflectWispState();
	}
}
