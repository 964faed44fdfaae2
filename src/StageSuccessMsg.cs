/// <summary>
/// The stage-clear message with the week number.
/// </summary>
public class StageSuccessMsg : NumberBannerMsg
{
    StageSuccessMsg() { _playTime = 2f; }
}
