/// <summary>
/// The day banner shown when a new day starts.
/// </summary>
public class DayInfoMsg : NumberBannerMsg
{
    DayInfoMsg() { _playTime = 1.2f; }
}
