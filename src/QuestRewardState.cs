/// <summary>
/// Two reward states, Ready 0 and Done 1; the default is Ready.
/// </summary>
public enum QuestRewardState
{
    Ready = 0,
    Done = 1,
}
