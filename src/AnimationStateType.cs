/// <summary>
/// Names fourteen animation states, Idle 0 through Moribund 13, numbered without gaps.
/// </summary>
public enum AnimationStateType
{
    Idle = 0,
    Idle_front = 1,
    Idle_back = 2,
    Walk = 3,
    Walk_front = 4,
    Walk_back = 5,
    Run_front = 6,
    Run_back = 7,
    Run_onomap = 8,
    Jump_front = 9,
    Jump_back = 10,
    EnterHome = 11,
    EnterDungeon = 12,
    Moribund = 13,
}
