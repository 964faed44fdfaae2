/// <summary>
/// Saved as a number and compared by order: a quest moves from NOT_DRAW through IN_PROGRESS,
/// DONE_VISIT, RESULT and AFTER_RESULT to DONE; ERROR marks a failed quest.
/// </summary>
public enum QuestState
{
    NOT_DRAW = 0,
    IN_PROGRESS = 1,
    DONE_VISIT = 2,
    RESULT = 3,
    AFTER_RESULT = 4,
    DONE = 5,
    ERROR = 6,
}
