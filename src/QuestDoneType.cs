/// <summary>
/// Saved as a number with the quest; FAILED is 0 (the default), as the stage's save summary and the
/// courier's delayed failure read it, and SUCCESS is 2.
/// </summary>
public enum QuestDoneType
{
    FAILED = 0,
    NOT_YET = 1,
    SUCCESS = 2,
    GREAT_SUCCESS = 3,
}
