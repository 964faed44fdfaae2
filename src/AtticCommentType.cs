/// <summary>
/// Names eight attic comment kinds, TEXT_TALK 0 through DOTDOTDOT 7.
/// </summary>
public enum AtticCommentType
{
    TEXT_TALK = 0,
    TEXT_THINK = 1,
    EXCLAMATION = 2,
    CURIOUS = 3,
    EXCITED = 4,
    DISPLEASED = 5,
    ABSURD = 6,
    DOTDOTDOT = 7,
}
