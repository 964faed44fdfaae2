/// <summary>
/// Base of the inn's counting events (simple, black market, rumor, local and anise events). Each
/// keeps a tick count that grows with what it counts; the UI subscribes to onCountChanged for the
/// text to show and to onCountReachedToMax for the moment the count fills up.
/// </summary>
public abstract class CountEventController
{
    protected DifficultyType _difficulty;
    protected int _tickCount;
    protected CountEventType _countEventType;

    // 카운트 변경시 UI에 보여줄 문자열을 넘긴다
    public System.Action<string> onCountChanged;
    // 카운트가 최대치에 도달했을 때
    public System.Action onCountReachedToMax;

    /// <summary>
    /// The count at which the event fires; each controller gives its own.
    /// </summary>
    public virtual int MAX_NUMBER { get { return 0; } }
    /// <summary>
    /// The least count at which the event may fire; 0 unless a controller needs one.
    /// </summary>
    public virtual int MIN_NUMBER { get { return 0; } }

    public int CurTickCount { get { return _tickCount; } }

    /// <summary>
    /// Sends the current count text to the subscribers again.
    /// </summary>
    public abstract void UpdateUI();
}
