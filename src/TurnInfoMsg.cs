/// <summary>
/// The turn banner shown when a turn starts.
/// </summary>
public class TurnInfoMsg : NumberBannerMsg
{
}
