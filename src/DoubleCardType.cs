/// <summary>
/// Card kinds, passed as ints to pick where a tutorial pointer goes.
/// </summary>
public enum DoubleCardType
{
    MOVE = 0,
    BATTLE = 1,
    HAPPENING = 2,
    QUEST = 3,
}
