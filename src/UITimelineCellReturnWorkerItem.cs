using UnityEngine;

/// <summary>
/// The picture of a worker returning on a timeline cell. Its sprite is the worker's timeline
/// sprite with the state as suffix (_normal, _selected, _reserved, _using); with no state (NONE)
/// it is hidden.
/// </summary>
public class UITimelineCellReturnWorkerItem : MonoBehaviour
{
    [SerializeField] private UISprite _imgWorker;

    private TimelineCellReturnWorkerItem _item;
    private string _spritePrefix = "";

    public void Init(WorkerType workerType)
    {
        _item = GetComponent<TimelineCellReturnWorkerItem>();
        _spritePrefix = DICommonResourceNames.GetSpriteTimelineNamePrefix_WorkerType((int)workerType);
        ReflectWispState();
    }

    public void ReflectWispState()
    {
        TlcWorkerState state = _item != null ? _item.TlcWispState : TlcWorkerState.NONE;
        if (_imgWorker == null)
            return;

        switch (state)
        {
            case TlcWorkerState.NORMAL:
                _imgWorker.spriteName = _spritePrefix + "_normal";
                break;
            case TlcWorkerState.SELECTED:
                _imgWorker.spriteName = _spritePrefix + "_selected";
                break;
            case TlcWorkerState.RESERVED:
                _imgWorker.spriteName = _spritePrefix + "_reserved";
                break;
            case TlcWorkerState.USING:
                _imgWorker.spriteName = _spritePrefix + "_using";
                break;
        }

        _imgWorker.gameObject.SetActive(state != TlcWorkerState.NONE && _spritePrefix != "");
    }
}
