/// <summary>
/// Saved as a number with the quest; NOT_YET is 0, so a fresh quest reads as not yet done.
/// </summary>
public enum QuestDoneType
{
    NOT_YET = 0,
    SUCCESS = 1,
    GREAT_SUCCESS = 2,
    FAILED = 3,
}
