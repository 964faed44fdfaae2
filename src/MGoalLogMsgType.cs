/// <summary>
/// Four log message kinds: SUCCESS 0, FAILED 1, SUCCESS_SOON 2, FAIL_SOON 3.
/// </summary>
public enum MGoalLogMsgType
{
    SUCCESS = 0,
    FAILED = 1,
    SUCCESS_SOON = 2,
    FAIL_SOON = 3,
}
